using UnityEngine;

/// <summary>
/// Sits on a player skin prefab. PlayerControlHold colours its material in and out of god mode.
/// </summary>
public class PlayerData : MonoBehaviour
{
    public Material playerMaterial;
}
