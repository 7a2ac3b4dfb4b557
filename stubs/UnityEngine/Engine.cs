// Stand-in for the Unity player loop: the frame clock, script messages, coroutines and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that Unity's player runs: the start (player/) steps it one fixed frame at a time.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroying = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static int frame;
        internal static float time;

        /// <summary>Forgets every object, scene, coroutine and cached PlayerPrefs, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var root in SceneData.AllRoots(true))
                foreach (var go in root.Walk(true))
                {
                    go.destroyed = true;
                    foreach (var c in go.components) c.destroyed = true;
                }
            behaviours.Clear();
            coroutines.Clear();
            destroying.Clear();
            SceneData.Reset();
            PlayerPrefs.Reset();
            Input.acceleration = Vector3.zero;
            SystemInfo.batteryLevel = 1f;
            Input.SetTouch(null);
            frame = 0;
            time = 0f;
        }

        /// <summary>Runs one frame: scene loads, Start, Update, then the coroutines, then the destroyed objects go.</summary>
        public static void Step()
        {
            SceneManager.ProcessLoads();
            frame++;
            time += FrameTime;
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed || !b.isActiveAndEnabled || !b.awoken) continue;
                if (!b.started)
                {
                    b.started = true;
                    var r = Send(b, "Start");
                    if (r is IEnumerator routine) StartCoroutine(b, routine);
                }
                // Only Start and Update are sent each frame; this stub never sends FixedUpdate,
                // LateUpdate or other per-frame messages, which Unity's player loop does call.
                if (!b.destroyed && b.isActiveAndEnabled) Send(b, "Update");
            }
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.Finish();
                else Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            FlushDestroyed();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int count = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < count; i++) Step();
        }

        /// <summary>Calls a message by name on every live behaviour (OnApplicationPause, OnApplicationQuit).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.awoken) Send(b, message, args);
        }

        /// <summary>The application quits: OnApplicationQuit, every object destroyed, PlayerPrefs written.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            foreach (var root in SceneData.AllRoots(true)) Destroy(root);
            FlushDestroyed();
            PlayerPrefs.Save();
        }

        /// <summary>Calls a method by name whatever its access, on the type or its bases; null when it has none.</summary>
        public static object Send(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        private static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (messages.TryGetValue((type, name + argc), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
            messages[(type, name + argc)] = found;
            return found;
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (SceneData.Building == null && b.gameObject.activeInHierarchy) Wake(b);
        }

        /// <summary>Awake once, then OnEnable, for a behaviour that has become active and enabled.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onenabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onenabled = true;
                Send(b, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour b)
        {
            if (!b.onenabled) return;
            b.onenabled = false;
            Send(b, "OnDisable");
        }

        /// <summary>Wakes the behaviours of a built scene once all its objects stand.</summary>
        internal static void WakeAll(IEnumerable<GameObject> roots)
        {
            foreach (var root in roots)
                foreach (var b in root.GetComponentsInChildren<MonoBehaviour>(false)) Wake(b);
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (go.activeInHierarchy == before || SceneData.Building != null) return;
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (before) Sleep(b);
                else if (b.gameObject.activeInHierarchy) Wake(b);
            }
            if (before) StopInactive();
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || SceneData.Building != null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        private static void StopInactive()
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)) c.Finish();
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed || destroying.Contains(o)) return;
            destroying.Add(o);
        }

        /// <summary>Destroys what Destroy marked: OnDisable and OnDestroy, then the objects are gone.</summary>
        public static void FlushDestroyed()
        {
            while (destroying.Count > 0)
            {
                var o = destroying[0];
                destroying.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject go) DestroyObject(go);
                else if (o is Component c) DestroyComponent(c);
                else o.destroyed = true;
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        private static void DestroyObject(GameObject go)
        {
            bool wasactive = go.activeInHierarchy;
            var all = new List<GameObject>(go.Walk(true));
            if (wasactive) foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(false)) Sleep(b);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            var parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            else go.owner?.roots.Remove(go);
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            StopInactive();
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.gameObject.activeInHierarchy) Sleep(b);
                if (b.awoken) Send(b, "OnDestroy");
                foreach (var co in coroutines) if (co.owner == b) co.Finish();
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines) if (c.owner == owner && c.routine == routine) c.Finish();
        }

        /// <summary>Runs a coroutine until it yields something to wait for, or ends.</summary>
        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.wait != null)
                {
                    if (!c.wait()) return;
                    c.wait = null;
                }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Finish();
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.Finish();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        break;
                    case Coroutine other:
                        c.wait = () => other.done;
                        break;
                    case WaitForSeconds w:
                        float until = time + w.seconds;
                        // The wait is measured on the stepped clock, so with fixed 1/30 s frames a
                        // 0.1 s wait resumes on exactly the third Step; in Unity it depends on the
                        // real, scaled frame times.
                        c.wait = () => time >= until - 0.0001f;
                        return;
                    case AsyncOperation op:
                        c.wait = () => op.isDone;
                        break;
                    default:
                        int next = frame + 1;
                        c.wait = () => frame >= next;
                        return;
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> wait;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Finish()
        {
            done = true;
            stack.Clear();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }

    public static class Time
    {
        public static float time { get { return Engine.time; } }
        /// <summary>
        /// Always the fixed frame length of one thirtieth of a second, whereas Unity's deltaTime
        /// varies with the real length of each frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
        /// <summary>
        /// Returns the stepped game time, so it stands still between Steps, whereas Unity's
        /// realtimeSinceStartup follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return Engine.time; } }
    }
}
