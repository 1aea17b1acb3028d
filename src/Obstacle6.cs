/*
 * Slides three panels sideways and back in an endless staggered loop. After a random start delay
 * of up to 1.5 seconds, MoveSide moves panel1 and panel3 right and panel2 left by
 * retractedDistance, one panel every delaybetweenMovePanel seconds. MoveBack then returns them in
 * the same order and starts MoveSide again, each step as a new coroutine.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Obstacle6 : GenericObstacle
{
    [SerializeField]
    Transform panel1;
    [SerializeField]
    Transform panel2;
    [SerializeField]
    Transform panel3;
    [SerializeField]
    float durationMovePanel = 0.6f;
    [SerializeField]
    float delaybetweenMovePanel = 0.2f;
    [SerializeField]
    float retractedDistance = 1f;

    protected override ObstacleConfig ApplyConfig()
    {
        var conf = base.ApplyConfig();
        if (conf != null)
        {
            durationMovePanel = conf.A;
            delaybetweenMovePanel = conf.B;
            retractedDistance = conf.C;
        }
        return conf;
    }
    private void OnEnable()
    {
        StartCoroutine(StartWorkingWithDelay(Random.Range(0f, 1.5f)));
    }

    IEnumerator StartWorkingWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        StartCoroutine(MoveSide()); 
    }

    IEnumerator MoveSide()
    {
        // The outer panels keep a z of −0.3 and 0.3 both on the way out and on the way back, so
        // only their x changes.
        panel1.DOLocalMove(Vector3.right * retractedDistance + new Vector3(0, 0,-0.3f), durationMovePanel).SetEase(Ease.OutQuad)
            .SetAutoKill();
        yield return new WaitForSeconds(delaybetweenMovePanel);
        
        panel2.DOLocalMove(Vector3.left * retractedDistance, durationMovePanel).SetEase(Ease.OutQuad)
            .SetAutoKill();
        yield return new WaitForSeconds(delaybetweenMovePanel);

        panel3.DOLocalMove(Vector3.right * retractedDistance + new Vector3(0, 0,  0.3f), durationMovePanel).SetEase(Ease.OutQuad)
            .SetAutoKill();
        yield return new WaitForSeconds(delaybetweenMovePanel);
        StartCoroutine(MoveBack()); 
    }

    IEnumerator MoveBack()
    {
        // Waiting a full move time first ensures the last outward slide has finished before the
        // panels head back.
        yield return new WaitForSeconds(durationMovePanel);
        panel1.DOLocalMove(new Vector3(0,0,-0.3f), durationMovePanel).SetEase(Ease.OutQuad)
            .SetAutoKill();
        yield return new WaitForSeconds(delaybetweenMovePanel);

        panel2.DOLocalMove(Vector3.zero, durationMovePanel).SetEase(Ease.OutQuad)
            .SetAutoKill();
        yield return new WaitForSeconds(delaybetweenMovePanel);

        panel3.DOLocalMove(new Vector3(0, 0,  0.3f), durationMovePanel).SetEase(Ease.OutQuad)
            .SetAutoKill();
        yield return new WaitForSeconds(durationMovePanel);
        // With the defaults, one full loop lasts 0.6 seconds out plus 2.0 seconds back, 2.6
        // seconds in all.
        yield return new WaitForSeconds(0.4f);
        StartCoroutine(MoveSide()); 
    }
}
