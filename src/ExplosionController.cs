/*
 * Emits 20 particles from its particle system whenever the object is enabled.
 */
using UnityEngine;

public class ExplosionController : MonoBehaviour
{
    [SerializeField] private ParticleSystem ps;
    [SerializeField] internal Material particlesMaterial;

    private void OnEnable()
    {
        this.ps.Emit(20);
    }
}
