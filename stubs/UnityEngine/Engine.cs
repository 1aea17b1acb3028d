// Stand-in for the Unity engine (UnityEngine): the player loop. Scripts get their messages by name,
// coroutines and Invokes run on game time, triggers are checked each frame. Host holds the few calls
// that the host program (in Unity's place) makes: start a scene, run frames, touch, pause.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledNow, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Send(this, methodName));
        public void StopCoroutine(Coroutine routine) => Engine.Stop(c => c == routine);
        public void StopAllCoroutines() => Engine.Stop(c => c.owner == this);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, atEndOfFrame;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutine waitingFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool held;
        /// <summary>
        /// Only button 0 can read as held, through Host.Touch; any other button is always false,
        /// unlike Unity, which reports each mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    /// <summary>What the host program does in Unity's place.</summary>
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Ends whatever ran before, as a restart of the app, then starts a scene of these roots.</summary>
        public static void StartScene(params GameObject[] roots) => Engine.StartScene(roots);

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Engine.Frame();
            }
        }

        public static void RunSeconds(float seconds) => RunFrames((int)Math.Round(seconds / FrameTime));

        /// <summary>Puts a finger on the screen (true) or lifts it.</summary>
        public static void Touch(bool down) => Input.held = down;

        /// <summary>The app goes to the background (true) or comes back.</summary>
        public static void Pause(bool paused) => Engine.paused?.Invoke(paused);
    }

    internal static class Engine
    {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo[] loadMethods;
        internal static Action<bool> paused;
        internal static event Action<float> Ticked;
        internal static event Action Restarted;

        internal static IEnumerable<GameObject> Live() => live.ToArray();

        internal static IEnumerable<GameObject> Hierarchy(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToArray().SelectMany(c => Hierarchy(c.gameObject)));

        static IEnumerable<MonoBehaviour> Behaviours() =>
            live.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());

        internal static object Send(Component target, string message, params object[] args)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                methods[(type, message)] = method;
            }
            try
            {
                return method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // The script's exception is rethrown with its own stack trace and stops the rest
                // of the frame, whereas Unity logs an exception thrown in a message and goes on
                // with the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void StartScene(GameObject[] roots)
        {
            foreach (var root in live.Where(g => g.transform.parent == null).ToArray())
            {
                Destroy(root);
            }
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            paused = null;
            RemoteSettings.Reset();
            Restarted?.Invoke();
            Debug.unityLogger.logEnabled = true;
            Time.time = 0;
            Time.frameCount = 0;
            Input.held = false;

            foreach (var root in roots)
            {
                live.AddRange(Hierarchy(root));
            }
            foreach (var g in live)
            {
                g.live = true;
            }
            foreach (var root in roots)
            {
                Wake(root);
            }
            loadMethods ??= AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == typeof(Engine).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))).ToArray();
            // These run again at each StartScene, as at a restart, after the roots' Awake and
            // OnEnable; Unity runs them once per launch.
            foreach (var method in loadMethods)
            {
                method.Invoke(null, null);
            }
            RemoteSettings.RaiseUpdated();
        }

        /// <summary>Awake, then OnEnable, on each script of the live objects below root that are active.</summary>
        internal static void Wake(GameObject root)
        {
            foreach (var g in Hierarchy(root))
            {
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!g.live || mb.destroyed || !g.activeInHierarchy)
                    {
                        continue;
                    }
                    if (!mb.awoken)
                    {
                        mb.awoken = true;
                        Send(mb, "Awake");
                    }
                    if (!mb.enabledNow && !mb.destroyed && g.activeInHierarchy)
                    {
                        mb.enabledNow = true;
                        Send(mb, "OnEnable");
                    }
                }
            }
        }

        static void Disable(GameObject root)
        {
            foreach (var g in Hierarchy(root))
            {
                foreach (var mb in g.components.OfType<MonoBehaviour>().Where(m => m.enabledNow && !g.activeInHierarchy).ToArray())
                {
                    mb.enabledNow = false;
                    Stop(c => c.owner == mb);
                    Send(mb, "OnDisable");
                }
            }
        }

        internal static void ActivityChanged(GameObject g, bool wasActive)
        {
            if (wasActive && !g.activeInHierarchy)
            {
                Disable(g);
            }
            else if (!wasActive && g.activeInHierarchy)
            {
                Wake(g);
            }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            var wasActive = g.activeInHierarchy;
            g.active = value;
            ActivityChanged(g, wasActive);
        }

        /// <summary>
        /// All of it happens at once, from OnDisable and OnDestroy to leaving the scene, whereas
        /// Unity's Destroy waits until after the current update loop; a component, unlike in Unity,
        /// is only flagged, with no OnDisable or OnDestroy.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (!(obj is GameObject root) || root.destroyed)
            {
                if (!(obj is null))
                {
                    obj.destroyed = true;
                }
                return;
            }
            var all = Hierarchy(root).ToArray();
            root.active = false;
            Disable(root);
            foreach (var g in all)
            {
                foreach (var mb in g.components.OfType<MonoBehaviour>().Where(m => m.awoken))
                {
                    Send(mb, "OnDestroy");
                }
            }
            root.transform.parent?.children.Remove(root.transform);
            foreach (var g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                live.Remove(g);
            }
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        internal static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copies = new List<(Component from, Component to)>();
            GameObject CopyTree(GameObject from)
            {
                var to = new GameObject(from.name, from.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
                {
                    tag = from.tag,
                    active = from.active
                };
                map[from] = to;
                map[from.transform] = to.transform;
                to.transform.localPosition = from.transform.localPosition;
                to.transform.localRotation = from.transform.localRotation;
                to.transform.localScale = from.transform.localScale;
                foreach (var c in from.components.Where(c => !(c is Transform)))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.go = to;
                    to.components.Add(copy);
                    map[c] = copy;
                    copies.Add((c, copy));
                }
                foreach (var child in from.transform.children)
                {
                    CopyTree(child.gameObject).transform.SetParent(to.transform, false);
                }
                return to;
            }
            var clone = CopyTree(source);
            clone.name = source.name + "(Clone)";
            object Remap(object value)
            {
                if (value is Object o)
                {
                    return map.TryGetValue(o, out var copy) ? copy : o;
                }
                // Arrays are left as they are, so an array of references still points at the
                // original's objects, unlike Unity, which remaps them to the copies too.
                if (value is IList list && value.GetType().IsGenericType)
                {
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(Remap(item));
                    }
                    return newList;
                }
                return value;
            }
            foreach (var (from, to) in copies)
            {
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly);
                    foreach (var field in fields)
                    {
                        // Any other reference, such as a dictionary or a plain class, is shared
                        // with the original, whereas Unity gives the copy its own serialized data.
                        field.SetValue(to, Remap(field.GetValue(from)));
                    }
                }
            }
            clone.transform.SetParent(parent, worldSpace);
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            if (live.Count > 0)
            {
                var all = Hierarchy(clone).ToArray();
                foreach (var g in all)
                {
                    g.live = true;
                }
                live.AddRange(all);
                Wake(clone);
            }
            return (T)(Object)clone;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (var c in coroutines.Where(c => which(c)))
            {
                c.done = true;
            }
        }

        static void Step(Coroutine c)
        {
            c.atEndOfFrame = false;
            c.waitingFor = null;
            if (c.done || !c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.resumeFrame = Time.frameCount + 1;
            c.resumeTime = 0;
            switch (c.routine.Current)
            {
                case WaitForSeconds wait:
                    c.resumeTime = Time.time + wait.seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.atEndOfFrame = true;
                    break;
                case Coroutine other:
                    c.waitingFor = other;
                    break;
                case IEnumerator nested:
                    c.waitingFor = StartCoroutine(c.owner, nested);
                    break;
            }
        }

        static bool Due(Coroutine c) =>
            !c.done && !c.atEndOfFrame && Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime - 1e-4f
            && (c.waitingFor == null || c.waitingFor.done);

        internal static void Frame()
        {
            Time.frameCount++;
            // Each frame adds exactly one thirtieth of a second, so game time depends only on the
            // frame count, unlike Unity, where deltaTime follows the real time each frame took.
            Time.deltaTime = Host.FrameTime;
            Time.time = Time.frameCount * Host.FrameTime;

            foreach (var mb in Behaviours().Where(m => m.enabledNow && !m.started))
            {
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            foreach (var mb in Behaviours().Where(m => m.enabledNow && m.started))
            {
                Send(mb, "Update");
            }
            foreach (var c in coroutines.Where(Due).ToArray())
            {
                Step(c);
            }
            foreach (var invoke in invokes.Where(i => Time.time >= i.time - 1e-4f).ToArray())
            {
                invokes.Remove(invoke);
                if (!invoke.owner.destroyed)
                {
                    Send(invoke.owner, invoke.method);
                }
            }
            Ticked?.Invoke(Time.deltaTime);
            CheckTriggers();
            foreach (var c in coroutines.Where(c => !c.done && c.atEndOfFrame).ToArray())
            {
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void CheckTriggers()
        {
            var colliders = live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToArray();
            var now = new HashSet<(int, int)>();
            for (var i = 0; i < colliders.Length; i++)
            {
                for (var j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Colliders are compared as spheres, by the distance between centres against
                    // the sum of radii, unlike Unity's physics, which tests each collider's own
                    // shape.
                    var reach = a.WorldRadius + b.WorldRadius;
                    if ((a.WorldCenter - b.WorldCenter).sqrMagnitude > reach * reach)
                    {
                        continue;
                    }
                    now.Add((a.id, b.id));
                    if (!touching.Contains((a.id, b.id)) && !a.destroyed && !b.destroyed)
                    {
                        foreach (var mb in a.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        {
                            // Only OnTriggerEnter is sent, once when a pair starts to overlap,
                            // with no trigger flag or Rigidbody checked; Unity also sends
                            // OnTriggerStay and OnTriggerExit and needs a trigger and a Rigidbody
                            // in the pair.
                            Send(mb, "OnTriggerEnter", b);
                        }
                        foreach (var mb in b.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        {
                            Send(mb, "OnTriggerEnter", a);
                        }
                    }
                }
            }
            touching = now;
        }
    }
}
