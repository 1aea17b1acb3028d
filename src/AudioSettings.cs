/*
 * Editor-created asset mapping each sound effect type to a clip and volume, with lookups by type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AudioSettings", menuName = "Create audio settings")]
public class AudioSettings : ScriptableObject
{
    [Serializable]
    public class SfxData
    {
        public ESfxType sfxType;
        public AudioClip sfxAudioClip;
        public float volume;
    }

    [SerializeField] List<SfxData> sfxList;

    public AudioClip GetSfxClip(ESfxType sfxType)
    {
        // List.Find returns the first match, so if two entries share a type only the earlier one
        // is used; null when none match.
        var sfx = sfxList.Find(x => x.sfxType == sfxType);

        if (sfx != null)
        {
            return sfx.sfxAudioClip;
        }

        return null;
    }

    public SfxData GetSfxData(ESfxType sfxType)
    {
        return sfxList.Find(x => x.sfxType == sfxType);
    }
}
