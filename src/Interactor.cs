/*
 * Passes the GenericObstacle on or above any entering Obstacle-tagged collider to onInteract, when
 * a listener is set.
 */
using System;
using UnityEngine;

public class Interactor : MonoBehaviour
{ 
    public Action<GenericObstacle> onInteract; 
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Obstacle")
        {
            if (onInteract != null)
                onInteract(other.gameObject.GetComponentInParent<GenericObstacle>());
        }
    }
}
