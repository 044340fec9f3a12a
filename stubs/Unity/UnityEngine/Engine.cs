// Stands in for Unity's player loop: object registry, lifecycle messages, coroutines, scene loading and the main-thread context.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const int DdolScene = -1;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        static List<Component> startQueue = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static List<GameObject> built;
        internal static int building, suspend;

        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static int sceneHandle, sceneIndex = -1, nextHandle;
        internal static string sceneName;
        static int? pendingLoad;
        static AsyncOperation pendingOp;

        internal static MainThreadContext ctx = new MainThreadContext();
        internal static double time;
        internal static float dt;
        internal static int frame;
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var k = t; m is null && k is not null && k != typeof(MonoBehaviour) && k != typeof(Object); k = k.BaseType)
                m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }

        /// <summary>Sends a message by name; exceptions are logged, as Unity does.</summary>
        internal static object Call(object target, string name) => Invoke(Method(target.GetType(), name), target);

        static object Invoke(MethodInfo m, object target)
        {
            if (m is null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void Register(GameObject g)
        {
            g.sceneHandle = sceneHandle;
            objects.Add(g);
            comps.Add(g.transform);
            if (building > 0) built.Add(g);
        }

        internal static void Refresh(GameObject g)
        {
            if (building > 0 || suspend > 0 || g.destroyed) return;
            bool act = g.activeInHierarchy;
            foreach (var c in g.components.ToArray()) RefreshComp(c, act);
            foreach (var t in g.transform.children.ToArray()) Refresh(t.go);
        }

        internal static void RefreshComp(Component c) => RefreshComp(c, c.go.activeInHierarchy);

        static void RefreshComp(Component c, bool act)
        {
            if (building > 0 || suspend > 0 || c.destroyed) return;
            if (act && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed) return;
                act = c.go.activeInHierarchy;
            }
            bool on = act && (c is not Behaviour b || b.en);
            if (on == c.on) return;
            c.on = on;
            if (on)
            {
                if (!c.started && !c.queued) { c.queued = true; startQueue.Add(c); }
                Call(c, "OnEnable");
            }
            else
            {
                Call(c, "OnDisable");
                if (!c.go.activeInHierarchy) StopRoutines(c);
            }
        }

        internal static IEnumerable<T> Find<T>()
        {
            if (typeof(T) == typeof(GameObject)) return objects.Where(g => !g.destroyed && g.activeInHierarchy).Cast<T>().ToList();
            return comps.Where(c => !c.destroyed && c.go.activeInHierarchy).OfType<T>().ToList();
        }

        internal static List<GameObject> SceneRoots(int handle) =>
            objects.Where(g => !g.destroyed && g.transform.parentT is null && g.sceneHandle == handle).ToList();

        internal static void DontDestroyOnLoad(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.go;
            if (g is null) return;
            if (g.transform.parentT is not null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            g.sceneHandle = DdolScene;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine is null) throw new NullReferenceException("routine is null");
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            routines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                co.wait = null;
                co.frame = frame + 1;
                co.until = 0;
                switch (y)
                {
                    case IEnumerator inner: co.stack.Push(inner); continue;
                    case WaitForSeconds w: co.until = time + w.seconds; break;
                    case Coroutine c: co.wait = c; break;
                    case AsyncOperation op: co.wait = op; break;
                }
                return;
            }
        }

        internal static void StopRoutines(Component owner)
        {
            foreach (var co in routines) if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        static void RunRoutines()
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (frame < co.frame || time + 1e-6 < co.until) continue;
                if (co.wait is Coroutine c && !c.done || co.wait is AsyncOperation op && !op.isDone) continue;
                Advance(co);
            }
            routines.RemoveAll(c => c.done);
        }

        // ---- destruction ----
        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed || pendingDestroy.Contains(o)) return;
            pendingDestroy.Add(o);
        }

        static void FlushDestroy()
        {
            for (int i = 0; i < pendingDestroy.Count; i++) DestroyNow(pendingDestroy[i]);
            pendingDestroy.Clear();
        }

        static void DestroyNow(Object o)
        {
            switch (o)
            {
                case GameObject g: DestroyGO(g); break;
                case Transform: Debug.LogError("Destroying the transform component is not permitted."); break;
                case Component c:
                    if (c.destroyed) return;
                    if (c.on) { c.on = false; Call(c, "OnDisable"); }
                    if (c.awoken) Call(c, "OnDestroy");
                    Kill(c);
                    c.go.components.Remove(c);
                    comps.RemoveAll(x => x.destroyed);
                    break;
                default: o.destroyed = true; break;
            }
        }

        static void Kill(Component c) { c.destroyed = true; StopRoutines(c); }

        static void DestroyGO(GameObject g)
        {
            if (g.destroyed) return;
            var all = new List<GameObject>();
            void Collect(GameObject x) { all.Add(x); foreach (var t in x.transform.children) Collect(t.go); }
            Collect(g);
            foreach (var x in all)
                foreach (var c in x.components.ToArray())
                    if (c.on && !c.destroyed) { c.on = false; Call(c, "OnDisable"); }
            foreach (var x in all)
                foreach (var c in x.components.ToArray())
                    if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
            foreach (var x in all) { x.destroyed = true; foreach (var c in x.components) Kill(c); }
            g.transform.parentT?.children.Remove(g.transform);
            objects.RemoveAll(x => x.destroyed);
            comps.RemoveAll(x => x.destroyed);
        }

        // ---- scenes ----
        internal static AsyncOperation RequestLoad(int index)
        {
            if (!scenes.ContainsKey(index))
            {
                Debug.LogError($"Scene with build index {index} couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            pendingLoad = index;
            return pendingOp = new AsyncOperation();
        }

        internal static void LoadNow(int index)
        {
            if (!scenes.TryGetValue(index, out var s)) { RequestLoad(index); return; }
            var op = pendingOp;
            pendingOp = null;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT is null && g.sceneHandle != DdolScene) DestroyGO(g);
            sceneHandle = ++nextHandle;
            sceneIndex = index;
            sceneName = s.name;
            built = new List<GameObject>();
            building++;
            try { s.build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; }
            var list = built;
            built = null;
            foreach (var g in list)
                foreach (var c in g.components) Ser.ApplyDefaults(c, true);
            foreach (var g in list)
                if (!g.destroyed)
                {
                    bool act = g.activeInHierarchy;
                    foreach (var c in g.components.ToArray()) RefreshComp(c, act);
                }
            op?.Finish();
        }

        // ---- frame ----
        internal static void Install()
        {
            ctx.threadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(ctx);
        }

        internal static void PressKey(KeyCode key) => pressed.Add(key);
        internal static bool KeyDown(KeyCode key) => down.Contains(key);

        internal static void Step(float delta)
        {
            Install();
            FlushDestroy();
            if (pendingLoad is int idx) { pendingLoad = null; LoadNow(idx); }
            frame++;
            dt = delta;
            time += delta;
            (down, pressed) = (pressed, new HashSet<KeyCode>());
            RunStarts();
            foreach (var c in comps.ToArray())
            {
                // Only Update is sent each frame; unlike Unity, this loop sends no FixedUpdate or
                // LateUpdate.
                if (c.on && c.started && !c.destroyed) Invoke(Method(c.GetType(), "Update"), c);
            }
            RunRoutines();
            DG.Tweening.DOTween.Tick(delta);
            ctx.Pump();
            FlushDestroy();
            down.Clear();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8 && startQueue.Count > 0; pass++)
            {
                var q = startQueue;
                startQueue = new List<Component>();
                foreach (var c in q)
                {
                    c.queued = false;
                    if (c.destroyed || !c.on || c.started) continue;
                    c.started = true;
                    if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb && mb.go.activeInHierarchy) mb.StartCoroutine(e);
                }
            }
        }

        internal static void Reset()
        {
            ctx = new MainThreadContext();
            Install();
            foreach (var c in comps.ToArray()) if (c.on && !c.destroyed) Call(c, "OnApplicationQuit");
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parentT is null) DestroyGO(g);
            objects.Clear(); comps.Clear(); startQueue.Clear(); routines.Clear(); pendingDestroy.Clear(); scenes.Clear();
            sceneHandle = nextHandle = 0; sceneIndex = -1; sceneName = null; pendingLoad = null; pendingOp = null;
            building = suspend = 0; built = null;
            time = 0; dt = 0; frame = 0;
            pressed.Clear(); down.Clear();
            DG.Tweening.DOTween.KillAll();
            AudioListener.volume = 1;
            Application.targetFrameRate = -1;
            PlayerPrefs.Reload();
        }
    }

    /// <summary>Queues posted callbacks; the engine runs them on the main thread once per frame.</summary>
    internal sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback cb, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        internal int threadId;

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == threadId) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(_ => { try { d(state); } finally { done.Set(); } }, null);
            done.Wait();
        }
        public override SynchronizationContext CreateCopy() => this;

        internal void Pump()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var w); n--)
            {
                try { w.cb(w.state); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
