/*
 * Zenject installer binding one new LevelConfig and the scene's game play manager for injection.
 */
using UnityEngine;
using Zenject;

public class ProjectZEnject : MonoInstaller<ProjectZEnject>
{
    [SerializeField] GamePlayManager gamePlayManager;

    public override void InstallBindings()
    {
        Container.BindInstance(new LevelConfig()).AsSingle();
        Container.BindInstance(gamePlayManager).AsSingle();
    }
}
