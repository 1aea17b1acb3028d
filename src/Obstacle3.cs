/*
 * Places the sectors out from the centre and then keeps turning a root transform in quarter steps.
 * After a random delay of up to half a second, each sector i is set at retractedPos[i] scaled by
 * maxDistance on the horizontal plane. Each cycle then waits a random time plus timeToRetract and
 * rotates the root a further 90 degrees about Y over rotationTime.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Obstacle3 : GenericObstacle
{
    [SerializeField]
    private List<Transform> sectors;
    [SerializeField]
    private Transform rootHandler;
    [SerializeField] private List<Vector2> retractedPos;

    private float currentRootAngle = 0;

    [SerializeField] private float maxDistance = 0.75f;
    [SerializeField] private float timeWaitMin = 1.5f;
    [SerializeField] private float timeWaitMax = 3f;
    [SerializeField] private float timeToCollapse = 0.5f;
    [SerializeField] private float timeToRetract = 1f;
    [SerializeField] private float rotationTime = 0.25f;

    protected override ObstacleConfig ApplyConfig()
    {
        var conf = base.ApplyConfig();
        if (conf != null)
        {
            maxDistance = conf.A;
            timeWaitMin = conf.B;
            timeWaitMax = conf.C;
            timeToCollapse = conf.D;
            timeToRetract = conf.E;
            rotationTime = conf.F;
        }
        return conf;
    }
    
    private void OnEnable()
    {
        StartCoroutine(PlayLogic());
    }

    private IEnumerator PlayLogic()
    {
        yield return new WaitForSeconds(Random.Range(0, .5f));
        // retractedPos needs at least as many entries as sectors, because both lists are read with
        // the same index.
        for (var i = 0; i < sectors.Count; i++)
        {
            sectors[i].localPosition =
                new Vector3(retractedPos[i].x, 0, retractedPos[i].y) * maxDistance;
        }

        while (true)
        {
            yield return new WaitForSeconds(Random.Range(timeWaitMin, timeWaitMax));
            yield return new WaitForSeconds(timeToRetract);
            currentRootAngle += 90f;
            // Keeps the angle below 360; for example, 270 + 90 wraps to 0.
            currentRootAngle %= 360;
            rootHandler.DOLocalRotate(new Vector3(0, currentRootAngle, 0), rotationTime).SetEase(Ease.InOutSine);
            yield return new WaitForSeconds(rotationTime);
        }
    }
}
