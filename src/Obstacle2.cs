/*
 * Moves a row of blocks up and down as a travelling cosine wave. Each frame, block i gets the
 * height minHeight + clamp01(cos(i·waveMult − phase))·(maxHeight − minHeight), with the phase
 * advancing with time at phaseShiftSpeed. A random start offset of up to 6 seconds keeps copies
 * out of step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Obstacle2 : GenericObstacle
{
    [SerializeField]
    List<Transform> blocks;
    [SerializeField]
    float minHeight = -0.5f;
    [SerializeField]
    float maxHeight = 0.5f;
    [SerializeField]
    float waveMult = 5f;
    [SerializeField]
    float phaseShiftSpeed = 1f;

    protected override ObstacleConfig ApplyConfig()
    {
        var conf = base.ApplyConfig();
        if (conf != null)
        {
            minHeight = conf.A;
            maxHeight = conf.B;
            waveMult = conf.C;
            phaseShiftSpeed = conf.D;
        }
        return conf;
    }

    private void OnEnable()
    {
        SetAllLevels(minHeight);
        StartCoroutine(UpdateBlocks());
    }

    private void Update()
    {
    }

    void SetPosY(Transform t, float newY)
    {
        var pos = t.localPosition;
        pos.y = newY;
        t.localPosition = pos;
    }

    void SetAllLevels(float newLevel)
    {
        blocks.ForEach(a => SetPosY(a, newLevel));
    }

    private IEnumerator UpdateBlocks()
    {
        float startTime = Random.Range(0f, 6f);
        
        float phase = (Time.time + startTime) * phaseShiftSpeed;
        
        while (true)
        {
            int count = blocks.Count;
            for (var i = 0; i < count; i++)
            {
                // A negative cosine is clamped to 0, so blocks rest at minHeight for half of the
                // wave; with the defaults, a cosine of 0.5 gives −0.5 + 0.5·1 = 0.
                float y = Mathf.Clamp01(Mathf.Cos(i * waveMult - phase)) * (maxHeight - minHeight) + minHeight;

                SetPosY(blocks[i], y);
            }

            phase = (Time.time + startTime) * phaseShiftSpeed;

            yield return null; 
        }
    }
}
