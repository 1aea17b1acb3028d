using UnityEngine;

/// <summary>
/// The finish at the end of the path. When the player reaches it, the fireworks are shown, the player
/// stops and the level is passed, once: CheckpointsControl hides the fireworks again for the next level.
/// </summary>
public class FinishCheckpointControl : MonoBehaviour
{
    public GameObject fireworksObj;

    private void OnTriggerEnter(Collider other)
    {
        if (fireworksObj.activeSelf || other.GetComponentInParent<PlayerControl>() == null)
        {
            return;
        }

        fireworksObj.SetActive(true);
        GamePlayManager.Instance.canMove = false;
        GamePlayManager.Instance.SuccessLevel();
    }
}
