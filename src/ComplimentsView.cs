/*
 * Displays a compliment phrase and despawns itself into the "Compliments" pool when its animation
 * signals completion.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class ComplimentsView : MonoBehaviour
{
    [SerializeField] Text PhraseText;
    public string Phrase
    {
        set
        {
            PhraseText.text = value.ToString();
        }
    }
    public void OnCompleteAnimation()
    {
        PoolManager.Pools["Compliments"].Despawn(gameObject.transform);
    }
}
