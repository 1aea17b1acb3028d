/*
 * Base behaviour for the obstacle types. On Start it runs the virtual ApplyConfig, which looks up
 * settings by the object's name, and removes any leftover explosion. DestroyObstacle can spawn an
 * explosion tinted from the current style, together with a sound.
 */
using DG.Tweening;
using UnityEngine;

public class GenericObstacle : MonoBehaviour
{
    private GameObject smallBalls;
    private GameObject explosion;

    [SerializeField] private GameObject smallBallsPrefab;
    [SerializeField] private GameObject explosionPrefab;

    protected void Start()
    {
        OnStart();
    }

    void OnDisable()
    {
        // Stops the working-cycle coroutines, which subclasses start again in OnEnable, so a
        // re-enabled obstacle runs only one loop.
        StopAllCoroutines();
    }

    internal virtual void DestroyObstacle(bool isShow)
    {
        if (isShow)
        {
            // Only one explosion is kept per obstacle; an earlier one is destroyed first.
            if (explosion != null)
            {
                Destroy(explosion);
                explosion = null;
            }

            Vector3 pos = this.transform.position;
            // The explosion height is fixed at 0.3, whatever the obstacle's own height.
            pos.y = 0.3f;
            Quaternion rot = Quaternion.Euler(Vector3.up);

            explosion = Instantiate(explosionPrefab, pos, rot);
            var controller = explosion.GetComponent<ExplosionController>();
            controller.particlesMaterial.CopyPropertiesFromMaterial(StyleManager.Instance.CurrentStyle.obstaclesMaterial);
            
            SoundManager.Instance.PlaySfx(ESfxType.sfx_Destruction);
        }
        else if (explosion != null)
        {
            Destroy(explosion);
            explosion = null;
        }
    }

    protected virtual void OnStart()
    {
        ApplyConfig();
        DestroyObstacle(false);
    }

    protected virtual ObstacleConfig ApplyConfig()
    {
        // The key is the name up to the first '(', e.g. "Obstacle1(Clone)" looks up "Obstacle1".
        var conf = ObstaclesConfig.Get(name.Split('(')[0]);
        if (conf == null)
        {
            Debug.LogWarning("No config for " + name);
        }
        return conf;
    }

    internal virtual void RemoveDebris()
    {
        if (smallBalls)
        {
            Destroy(smallBalls);
        }
    }
}
