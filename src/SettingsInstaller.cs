/*
 * Zenject installer kept as a ScriptableObject asset, created from the Installers asset menu; it
 * binds nothing.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "SettingsInstaller", menuName = "Installers/SettingsInstaller")]
public class SettingsInstaller : ScriptableObjectInstaller<SettingsInstaller>
{
    public override void InstallBindings()
    {
        
    }
}
