// Stand-in for Zenject, the dependency-injection library: the scene context runs the installers that
// the host lists on it, then fills the [Inject] fields of every script in the scene by type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InjectAttribute : Attribute
    {
    }

    public class DiContainer
    {
        readonly List<object> instances = new List<object>();

        public class Binder
        {
            public void AsSingle() { }
        }

        public Binder BindInstance<T>(T instance)
        {
            instances.Add(instance);
            return new Binder();
        }

        public void Inject(object target)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => f.IsDefined(typeof(InjectAttribute)));
                foreach (var field in fields)
                {
                    // Only fields are filled, and the first bound instance of a matching type is
                    // taken; Zenject also fills properties and throws when several bindings match.
                    field.SetValue(target, instances.First(field.FieldType.IsInstanceOfType));
                }
            }
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; internal set; }
        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        public DiContainer Container { get; internal set; }
        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }

    /// <summary>Put first in the scene, so that it injects before the other scripts wake.</summary>
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> monoInstallers = new List<MonoInstaller>();
        public List<ScriptableObjectInstaller> scriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        void Awake()
        {
            var container = new DiContainer();
            foreach (var installer in monoInstallers)
            {
                installer.Container = container;
                installer.InstallBindings();
            }
            foreach (var installer in scriptableObjectInstallers)
            {
                installer.Container = container;
                installer.InstallBindings();
            }
            foreach (var script in Engine.Live().SelectMany(g => g.components.OfType<MonoBehaviour>()))
            {
                container.Inject(script);
            }
        }
    }
}
