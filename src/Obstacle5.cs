/*
 * Spins a half disk by rotateTo, added in local axes, over rotateDuration at linear speed, again
 * and again. The first turn starts after a random delay of up to 1.5 seconds. Each later turn is
 * scheduled rotateDuration + delay after the previous one starts, which leaves a pause of delay
 * between turns.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Obstacle5 : GenericObstacle
{
    [SerializeField]
    Transform halfDisk;
    [SerializeField]
    Vector3 rotateTo;
    [SerializeField]
    float rotateDuration = 1f;
    [SerializeField]
    float delay = 0.2f;

    protected override ObstacleConfig ApplyConfig()
    {
        var conf = base.ApplyConfig();
        if (conf != null)
        {
            rotateDuration = conf.A;
            delay = conf.B;
        }
        return conf;
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        StartCoroutine(StartWorkingWithDelay(Random.Range(0f, 1.5f)));
    }

    void RotateWithDelay()
    {
        StartCoroutine(StartWorkingWithDelay(rotateDuration + delay));
    }

    IEnumerator StartWorkingWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        halfDisk.DOLocalRotate(rotateTo, rotateDuration, RotateMode.LocalAxisAdd).SetEase(Ease.Linear)
            .SetAutoKill();
        RotateWithDelay();
    }
}
