/*
 * Single scene sound manager that plays one-shot effects from the audio settings asset and mutes
 * the music or effects source. Mute state is saved to GameData as on/off flags, and the saved
 * effects setting is reapplied at Start.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField] AudioSource sfxAudioSource;
    [SerializeField] AudioSource musicAudioSource;
    [SerializeField] AudioSettings audioSettings;

    public static SoundManager Instance { get; private set; }
    /// <summary>
    /// Read from the saved setting rather than the source, so it holds before Start runs.
    /// </summary>
    public bool IsSfxMute
    {
        get
        {
            return !GameData.Instance.GetSfxIsOn();
        }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        SfxMute(!GameData.Instance.GetSfxIsOn());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void MisicMute(bool isMute)
    {
        // Saves the inverse, since storage records whether music is on.
        GameData.Instance.SaveMusicIsOn(!isMute);
        musicAudioSource.mute = isMute;
    }

    public void SfxMute(bool isMute)
    {
        GameData.Instance.SaveSfxIsOn(!isMute);
        sfxAudioSource.mute = isMute;
    }

    public void PlaySfx(ESfxType sfxType)
    {
        var sfxData = audioSettings.GetSfxData(sfxType);
        // Clip and volume both come from the asset entry for this effect type.
        Play(sfxAudioSource, sfxData.sfxAudioClip, sfxData.volume);
    }

    void Play(AudioSource audioSource, AudioClip audioClip, float volume = 1.0f)
    {
        audioSource.clip = audioClip;
        audioSource.volume = volume;
        audioSource.pitch = 1;
        audioSource.loop = false;
        // PlayOneShot lets overlapping effects play together on one source, scaled by the source
        // volume set above.
        audioSource.PlayOneShot(audioClip);
    }
}
