/*
 * Animates two parts that close toward the obstacle's centre and open again in an endless loop. On
 * enable both parts are set retractedDistance apart on opposite sides. After a random start delay
 * of up to 1.5 seconds, each cycle waits a random time between waitMin and waitMax, tweens both
 * parts to the centre with a bouncing ease, holds for timeToWait and tweens them back out. When a
 * config entry exists, ApplyConfig overwrites all six distance and timing fields from it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Obstacle1 : GenericObstacle
{
    [SerializeField]
    private Transform pt1;
    [SerializeField]
    private Transform pt2;
    [SerializeField]
    private float retractedDistance;
    [SerializeField]
    private float timeToSqueze;
    [SerializeField]
    private float timeToRetract;
    [SerializeField]
    private float timeToWait;
    [SerializeField]
    private float waitMin = 2f;
    [SerializeField]
    private float waitMax = 4f;

    private void OnEnable()
    {
        StartCoroutine(WorkingCycle()); 
    }

    private IEnumerator WorkingCycle()
    {
        pt1.localPosition = Vector3.right * retractedDistance;
        pt2.localPosition = Vector3.left * retractedDistance;
        
        yield return new WaitForSeconds(Random.Range(0f, 1.5f));
        
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(waitMin, waitMax));
            pt1.DOLocalMove(Vector3.zero, timeToSqueze).SetEase(Ease.OutBounce);
            pt2.DOLocalMove(Vector3.zero, timeToSqueze).SetEase(Ease.OutBounce);
            // Waiting out the squeeze time makes the hold start only once the tween has ended.
            yield return new WaitForSeconds(timeToSqueze);
            yield return new WaitForSeconds(timeToWait); 
            pt1.DOLocalMove(Vector3.right * retractedDistance, timeToRetract);
            pt2.DOLocalMove(Vector3.left * retractedDistance, timeToRetract);
            yield return new WaitForSeconds(timeToRetract);
        }
    }

    protected override ObstacleConfig ApplyConfig()
    {
        var conf = base.ApplyConfig();
        if (conf != null)
        {
            retractedDistance = conf.A;
            timeToSqueze = conf.B;
            timeToRetract = conf.C;
            timeToWait = conf.D;
            waitMin = conf.E;
            waitMax = conf.F;
            pt1.localPosition = Vector3.right * retractedDistance;
            pt2.localPosition = Vector3.left * retractedDistance;
        }
        return conf;
    }
}
