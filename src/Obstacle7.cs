/*
 * Obstacle whose three panels drop and rise one after another in an endless loop. Timings can be
 * replaced by a config entry's A, B and C values, and each enable starts the cycle after a random
 * delay of up to 1.5 seconds, staggering separate instances.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Obstacle7 : GenericObstacle
{
    [SerializeField] private Transform panel1, panel2, panel3;
    /// <summary>
    /// Seconds per panel move, the gap between starting consecutive panels, and the extra wait at
    /// the bottom before rising.
    /// </summary>
    [SerializeField] private float durationMovePanel = 0.3f, delaybetweenMovePanel = 0.3f, delayDown = 0.27f;

    protected override ObstacleConfig ApplyConfig()
    {
        var obstacle = base.ApplyConfig();
        if(obstacle != null)
        {
            durationMovePanel = obstacle.A;
            delaybetweenMovePanel = obstacle.B;
            delayDown = obstacle.C;
        }
        return obstacle;
    }

    void OnEnable()
    {
        StartCoroutine(StartWorkingWithDelay(Random.Range(0f, 1.5f)));
    }

    IEnumerator StartWorkingWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        StartCoroutine(MoveDown());
    }

    IEnumerator MoveDown()
    {
        panel1.DOLocalMoveY(-0.51f, durationMovePanel).SetLoops(0, LoopType.Yoyo).SetEase(Ease.OutQuad).SetAutoKill(true);
        yield return new WaitForSeconds(delaybetweenMovePanel);
        panel2.DOLocalMoveY(-0.51f, durationMovePanel).SetLoops(0, LoopType.Yoyo).SetEase(Ease.OutQuad).SetAutoKill(true);
        yield return new WaitForSeconds(delaybetweenMovePanel);
        panel3.DOLocalMoveY(-0.51f, durationMovePanel).SetLoops(0, LoopType.Yoyo).SetEase(Ease.OutQuad).SetAutoKill(true);
        StartCoroutine(MoveUp());
    }

    IEnumerator MoveUp()
    {
        // With the defaults panel3 starts dropping at 0.6 s and lands at 0.9 s, and panel1 starts
        // rising at 1.17 s, leaving delayDown at the bottom.
        yield return new WaitForSeconds(durationMovePanel + delayDown);
        panel1.DOLocalMoveY(0f, durationMovePanel).SetLoops(0, LoopType.Yoyo).SetEase(Ease.OutQuad).SetAutoKill(true);
        yield return new WaitForSeconds(delaybetweenMovePanel);
        panel2.DOLocalMoveY(0f, durationMovePanel).SetLoops(0, LoopType.Yoyo).SetEase(Ease.OutQuad).SetAutoKill(true);
        yield return new WaitForSeconds(delaybetweenMovePanel);
        panel3.DOLocalMoveY(0f, durationMovePanel).SetLoops(0, LoopType.Yoyo).SetEase(Ease.OutQuad).SetAutoKill(true);
        // A fixed 0.4 s pause after panel3 starts rising, then the drop begins again, so the cycle
        // runs while the object stays active.
        yield return new WaitForSeconds(0.4f);
        StartCoroutine(MoveDown());
    }
}
