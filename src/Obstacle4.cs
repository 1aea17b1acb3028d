/*
 * Runs an animator-driven obstacle. The config's first value sets the AnimationSpeed parameter,
 * and on enable the isWork flag is switched on after a random delay of up to one second.
 */
using System.Collections;
using UnityEngine;

public class Obstacle4 : GenericObstacle
{
    [SerializeField]
    Animator animator;

    protected override ObstacleConfig ApplyConfig()
    {
        var conf = base.ApplyConfig();
        if (conf != null)
        {
            animator.SetFloat("AnimationSpeed", conf.A);
        }
        return conf;
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        StartCoroutine(StartWorkingWithDelay(Random.Range(0f, 1f))); 
    }

    private IEnumerator StartWorkingWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.SetBool("isWork", true);
    }
}
