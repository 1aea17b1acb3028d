/*
 * Shows an added score as "+N" text and returns itself to the "Scores" pool when its animation
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class AddedScoresView : MonoBehaviour
{
    [SerializeField] Text scoresText;

    public int Scores
    {
        set
        {
            // For example, 50 shows "+50", while -5 shows "+-5".
            scoresText.text = string.Format("+{0}", value.ToString());
        }
    }

    public void OnCompleteAnimation()
    {
        PoolManager.Pools["Scores"].Despawn(gameObject.transform);
    }
}
