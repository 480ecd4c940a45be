// Stand-in for the Unity player loop: scene building and loading, Awake/OnEnable/Start/Update order,
// fixed updates, coroutines, invokes and end-of-frame destruction. The host program registers scene
// and prefab builders here and steps frames of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public class Invocation { public string method; public float at; public float repeat; }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        /// <summary>Every object of the loaded scenes, active or hidden.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return Objects.Where(g => !g.destroyed).ToArray(); } }
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static float fixedAccumulator;

        public static bool BuildingScene { get; private set; }
        public static bool BuildingPrefab { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static int Frame { get; private set; }
        /// <summary>Exceptions thrown by the game's scripts, logged and swallowed as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Called after the scripts' Update each frame, as a plug-in's own updater would be.</summary>
        public static event Action LateTick;
        /// <summary>The plug-ins' own updaters (tweens, pools), kept across runs.</summary>
        internal static event Action PluginTick;
        public static event Action<string> SceneLoaded;
        public static readonly List<string> SceneNames = new List<string>();

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; if (!SceneNames.Contains(name)) SceneNames.Add(name); }
        public static void RegisterPrefab(string path, Func<GameObject> builder) { prefabBuilders[path] = builder; prefabs.Remove(path); }

        /// <summary>Forgets every object and restarts time, for a new run in the same process.</summary>
        public static void Reset()
        {
            Objects.Clear(); startQueue.Clear(); destroyQueue.Clear(); timedDestroy.Clear(); loads.Clear(); prefabs.Clear();
            Errors.Clear(); LateTick = null; SceneLoaded = null; Frame = 0; fixedAccumulator = 0; QuitRequested = false;
            Time.Reset(); Input.Reset(); Application.loadedLevelName = ""; Application.loadedLevel = 0;
        }

        internal static GameObject Prefab(string path)
        {
            GameObject g;
            if (prefabs.TryGetValue(path, out g)) return g;
            Func<GameObject> builder;
            if (!prefabBuilders.TryGetValue(path, out builder)) return null;
            return prefabs[path] = BuildPrefab(builder);
        }

        /// <summary>Builds a prefab: an object kept out of every scene, that only Instantiate (or a pool) brings to life.</summary>
        public static GameObject BuildPrefab(Func<GameObject> builder)
        {
            GameObject g;
            var was = BuildingPrefab;
            BuildingPrefab = true;
            try { g = builder(); }
            finally { BuildingPrefab = was; }
            foreach (var t in g.GetComponentsInChildren<Transform>(true)) { t.gameObject.isPrefab = true; Objects.Remove(t.gameObject); }
            return g;
        }

        internal static void Register(GameObject g) { if (!g.isPrefab) Objects.Add(g); }

        public static void Log(Exception e)
        {
            Errors.Add(e);
            var trace = new System.Diagnostics.StackTrace(e, true).GetFrames().FirstOrDefault(f => f.GetFileName() != null);
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message +
                (trace == null ? "" : " at " + trace.GetMethod().DeclaringType.Name + "." + trace.GetMethod().Name + " (" + System.IO.Path.GetFileName(trace.GetFileName()) + ":" + trace.GetFileLineNumber() + ")"));
        }

        static void Safe(Action a) { try { a(); } catch (Exception e) { Log(e); } }
        internal static void SafeSend(MonoBehaviour b, string message, object value = null) { Safe(() => Messages.Send(b, message, value)); }

        internal static void Wake(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null) return;
            if (!b.awoken)
            {
                b.awoken = true;
                SafeSend(b, "Awake");
            }
            if (b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                SafeSend(b, "OnEnable");
                QueueStart(b);
            }
        }
        internal static void QueueStart(MonoBehaviour b) { if (!b.started && !startQueue.Contains(b)) startQueue.Add(b); }

        internal static void HierarchyActivated(GameObject g, bool active)
        {
            if (BuildingScene) return;
            foreach (var c in g.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                if (active) Wake(b);
                else
                {
                    b.StopAllCoroutines();
                    if (b.awoken && b.enabledValue) SafeSend(b, "OnDisable");
                }
            }
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.activeSelfValue) HierarchyActivated(child.gameObject, active);
        }

        internal static void DestroyAtEndOfFrame(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void DestroyAt(Object o, float t) { timedDestroy.Add(new KeyValuePair<float, Object>(t, o)); }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            var g = o as GameObject;
            if (g != null)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                var wasActive = g.activeInHierarchy;
                foreach (var c in g.components.ToArray()) DestroyComponent(c, wasActive);
                if (g.transform.parentValue != null) g.transform.parentValue.children.Remove(g.transform);
                g.destroyed = true;
                Objects.Remove(g);
            }
            else if (o is Component c) DestroyComponent(c, c.gameObject.activeInHierarchy);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            var b = c as MonoBehaviour;
            if (b != null)
            {
                b.StopAllCoroutines();
                if (wasActive && b.awoken && b.enabledValue) SafeSend(b, "OnDisable");
                if (b.awoken) SafeSend(b, "OnDestroy");
                startQueue.Remove(b);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static MonoBehaviour[] Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in Objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is MonoBehaviour b && b.enabledValue && b.awoken) list.Add(b);
            return list.ToArray();
        }

        /// <summary>Builds a scene: the builder makes its objects, then they wake as a loaded scene's do.</summary>
        public static void BuildScene(string name)
        {
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder)) throw new ArgumentException("No scene named " + name);
            Console.WriteLine("Scene: " + name);
            var before = new HashSet<GameObject>(Objects);
            BuildingScene = true;
            try { builder(); }
            finally { BuildingScene = false; }
            Application.loadedLevelName = name;
            Application.loadedLevel = SceneNames.IndexOf(name);
            foreach (var g in Objects.ToArray())
                if (!before.Contains(g) && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray()) Wake(c);
            foreach (var b in Behaviours()) SafeSend(b, "OnLevelWasLoaded", Application.loadedLevel);
            if (SceneLoaded != null) SceneLoaded(name);
        }

        internal static void LoadScene(string name, bool additive)
        {
            if (!additive)
            {
                foreach (var g in Objects.ToArray())
                    if (g.transform.parentValue == null && !g.keep) DestroyNow(g);
            }
            BuildScene(name);
        }

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("No scene named " + name);
            var op = new AsyncOperation { sceneName = name, additive = additive };
            loads.Add(op);
            return op;
        }

        /// <summary>One frame of game time: fixed updates, Start, Update, coroutines, plug-ins, LateUpdate, destruction, scene loads.</summary>
        public static void Step()
        {
            Frame++;
            Time.BeginFrame();
            fixedAccumulator += Time.deltaTime;
            // Fixed steps run before Start here and need started. A behaviour woken in this Step
            // gets Start now and its first FixedUpdate only in a later Step, while Unity runs
            // Start before that frame's first FixedUpdate.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (var b in Behaviours()) if (b.started && !b.destroyed && b.isActiveAndEnabled) SafeSend(b, "FixedUpdate");
            }
            while (startQueue.Count > 0)
            {
                var b = startQueue[0];
                startQueue.RemoveAt(0);
                if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                SafeSend(b, "Start");
            }
            var all = Behaviours();
            foreach (var b in all) if (b.started && !b.destroyed && b.isActiveAndEnabled) SafeSend(b, "Update");
            foreach (var b in all)
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                foreach (var co in b.coroutines.ToArray()) co.Tick();
                foreach (var inv in b.invokes.ToArray())
                {
                    if (inv.at > Time.time || !b.invokes.Contains(inv)) continue;
                    if (inv.repeat >= 0) inv.at += Mathf.Max(inv.repeat, Time.deltaTime); else b.invokes.Remove(inv);
                    SafeSend(b, inv.method);
                }
            }
            foreach (var b in Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => !b.isActiveAndEnabled && b.gameObject.activeInHierarchy).ToArray())
                foreach (var co in b.coroutines.ToArray()) co.Tick();
            Safe(() => { if (PluginTick != null) PluginTick(); });
            Safe(() => { if (LateTick != null) LateTick(); });
            foreach (var b in Behaviours()) if (b.started && !b.destroyed && b.isActiveAndEnabled) SafeSend(b, "LateUpdate");
            Triggers();

            foreach (var p in timedDestroy.ToArray())
                if (p.Key <= Time.time) { timedDestroy.Remove(p); destroyQueue.Add(p.Value); }
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            // A queued load with allowSceneActivation set finishes at the end of a single Step,
            // where Unity spreads an async load over frames of its own. While activation is held
            // back, progress stays at 0.9 in both.
            foreach (var op in loads.ToArray())
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                LoadScene(op.sceneName, op.additive);
                op.progress = 1;
                op.isDone = true;
            }
            Input.EndFrame();
        }

        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The part of physics the scripts use: a trigger collider whose object has an OnTriggerEnter script gets it once when
        /// its box first overlaps another active collider's box (boxes in world space, x and y).
        /// </summary>
        static void Triggers()
        {
            // Unlike Unity physics, which runs in the fixed step, needs a Rigidbody on one side,
            // sends OnTriggerEnter to both objects and also sends OnTriggerStay and OnTriggerExit,
            // this check runs once per Step after LateUpdate. It ignores z, rotation and
            // rigidbodies, and only the trigger's own object gets OnTriggerEnter.
            var all = Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
            var movers = all.Where(c => c.isTrigger && c.gameObject.components.OfType<MonoBehaviour>().Any(b => Messages.Has(b, "OnTriggerEnter"))).ToArray();
            contacts.RemoveWhere(p => !movers.Contains(p.Item1) || !all.Contains(p.Item2) || !Overlap(p.Item1, p.Item2));
            foreach (var m in movers)
                foreach (var other in all)
                {
                    if (other == m || !Overlap(m, other) || !contacts.Add((m, other))) continue;
                    foreach (var b in m.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (b.isActiveAndEnabled && Messages.Has(b, "OnTriggerEnter")) SafeSend(b, "OnTriggerEnter", other);
                }
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position, sa = a.Size, sb = b.Size;
            return Math.Abs(pa.x - pb.x) * 2 < sa.x + sb.x && Math.Abs(pa.y - pb.y) * 2 < sa.y + sb.y;
        }

        /// <summary>Lets game time pass, a frame of 1/60 s at a time.</summary>
        public static void Run(float seconds)
        {
            var frames = Mathf.RoundToInt(seconds * 60);
            for (var i = 0; i < frames && !QuitRequested; i++) Step();
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float waitUntil;
        int lastFrame;
        internal bool done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        bool Ready()
        {
            if (waitingFor == null) return true;
            if (waitingFor is WaitForSeconds) return Time.time >= waitUntil;
            if (waitingFor is AsyncOperation op) return op.isDone;
            if (waitingFor is Coroutine c) return c.done;
            if (waitingFor is CustomYieldInstruction cy) return !cy.keepWaiting;
            return true;
        }

        internal void Tick()
        {
            if (done || lastFrame == Engine.Frame || !Ready()) return;
            Advance();
        }

        void Advance()
        {
            lastFrame = Engine.Frame;
            waitingFor = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.Log(e); Stop(); return; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingFor = y;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                if (y is AsyncOperation op && op.isDone) waitingFor = null;
                return;
            }
            Stop();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool additive;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
