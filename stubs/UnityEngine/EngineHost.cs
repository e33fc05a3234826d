// Stand-in for the Unity player loop (UnityEngine): scenes, frames, lifecycle messages; not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Run advances by whole frames of this fixed length, while Unity's frame lengths vary with
        /// the real frame rate.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        public static Vector3 MousePosition { get; set; }
        public static bool MouseHeld { get; set; }
        public static HashSet<string> KeysHeld { get; } = new HashSet<string>();
        public static string GuiClick { get; set; }
        public static bool QuitRequested { get; internal set; }
        // Labels of the GUI.Button calls made during the last frame's OnGUI.
        public static readonly List<string> GuiButtons = new List<string>();
        // Exceptions thrown by game code in messages, coroutines and invokes (logged and swallowed, as the engine does).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayed = new List<KeyValuePair<Object, double>>();
        static readonly Queue<Action> pending = new Queue<Action>();
        static readonly Dictionary<Type, int> order = new Dictionary<Type, int>();
        static readonly Dictionary<int, SceneEntry> registered = new Dictionary<int, SceneEntry>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData activeScene, buildingScene;
        internal static readonly SceneData ddolScene = new SceneData(-1, "DontDestroyOnLoad");
        internal static readonly SceneData assetScene = new SceneData(-1, "Assets");
        static bool sorted;
        static int depth;

        sealed class SceneEntry { public int index; public string name; public Action build; }
        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double at; public float rate; public bool cancelled; }

        static EngineHost()
        {
            activeScene = new SceneData(-1, "");
            loaded.Add(activeScene);
        }

        internal static SceneData CurrentScene => buildingScene ?? activeScene;
        internal static bool Building => buildingScene != null;

        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            foreach (Coroutine c in routines) c.done = true;
            objects.Clear(); colliders.Clear(); agents.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear();
            destroyQueue.Clear(); delayed.Clear(); pending.Clear(); order.Clear(); registered.Clear(); loaded.Clear();
            activeScene = new SceneData(-1, "");
            loaded.Add(activeScene);
            buildingScene = null;
            depth = 0;
            Physics.overlaps.Clear();
            Time.Reset();
            Input.Reset();
            MousePosition = Vector3.zero;
            MouseHeld = false;
            KeysHeld.Clear();
            GuiClick = null;
            GuiButtons.Clear();
            QuitRequested = false;
            Exceptions.Clear();
            EventSystem.current = null;
            // Random is reseeded with the same fixed value on every Reset, so runs repeat, while
            // Unity seeds it differently at each startup.
            Random.InitState(12345);
            PlayerPrefs.Load();
        }

        public static void SetExecutionOrder(Type type, int order)
        {
            EngineHost.order[type] = order;
            sorted = false;
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            registered[buildIndex] = new SceneEntry { index = buildIndex, name = name, build = build };
        }

        public static GameObject Prefab(GameObject go)
        {
            bool was = go.activeInHierarchy;
            go.transform.SetParent(null);
            go.sceneRaw = assetScene;
            if (was) ActiveChanged(go, false);
            return go;
        }

        public static void LoadScene(int buildIndex) => SceneManager.LoadScene(buildIndex);
        public static void LoadScene(string name) => SceneManager.LoadScene(name);

        public static void Frame() => Op(RunFrame);

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static IEnumerable<GameObject> RootObjects()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.tf.parentRaw == null && (g.sceneRaw == ddolScene || loaded.Contains(g.sceneRaw))) yield return g;
        }

        // ---- the frame ----

        static void RunFrame()
        {
            Time.Advance();
            Input.Advance();
            foreach (MonoBehaviour b in Sorted())
                if (!b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // No FixedUpdate message is sent anywhere in this loop, while Unity calls FixedUpdate
            // on its fixed timestep before physics.
            Physics.RunTriggers();
            foreach (MonoBehaviour b in Sorted())
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            RunInvokes();
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && Ready(c)) Step(c);
            foreach (NavMeshAgent a in agents.ToArray()) a.Step(Time.deltaTime);
            foreach (MonoBehaviour b in Sorted())
                if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            GuiButtons.Clear();
            // OnGUI runs once per frame here, while Unity usually calls it several times per
            // frame, once for each GUI event such as layout and repaint.
            foreach (MonoBehaviour b in Sorted())
                if (b.started && b.isActiveAndEnabled) Call(b, "OnGUI");
            GuiClick = null;
            foreach (var d in delayed.ToArray())
                if (d.Value <= Time.now + 1e-6)
                {
                    delayed.Remove(d);
                    if (!d.Key.destroyed) destroyQueue.Add(d.Key);
                }
        }

        // Host operations nest; destroys and scene loads requested inside one happen when the outermost ends.
        static void Op(Action a)
        {
            depth++;
            try { a(); }
            finally { depth--; }
            if (depth == 0) Settle();
        }

        static void Settle()
        {
            depth++;
            try
            {
                while (true)
                {
                    if (destroyQueue.Count > 0) FlushDestroys();
                    else if (pending.Count > 0) pending.Dequeue()();
                    else break;
                }
            }
            finally { depth--; }
        }

        static MonoBehaviour[] Sorted()
        {
            if (!sorted)
            {
                behaviours.Sort((a, b) =>
                {
                    int c = OrderOf(a).CompareTo(OrderOf(b));
                    return c != 0 ? c : a.id.CompareTo(b.id);
                });
                sorted = true;
            }
            return behaviours.ToArray();
        }

        static int OrderOf(MonoBehaviour b) => order.TryGetValue(b.GetType(), out int o) ? o : 0;

        // ---- components and lifecycle ----

        internal static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour mb) { behaviours.Add(mb); sorted = false; }
            else if (c is Collider col) colliders.Add(col);
            else if (c is NavMeshAgent a) agents.Add(a);
        }

        static void Unregister(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                StopRoutines(mb);
                CancelInvokes(mb, null);
            }
            else if (c is Collider col) colliders.Remove(col);
            else if (c is NavMeshAgent a) agents.Remove(a);
        }

        // Awake once, then OnEnable if enabled; only for behaviours of active objects.
        internal static void Enliven(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabledRaw && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            var list = new List<MonoBehaviour>();
            CollectBehaviours(g, true, list);
            if (nowActive)
            {
                if (Building) return;
                foreach (MonoBehaviour b in list)
                    if (!b.destroyed && b.gameObject.activeInHierarchy) Enliven(b);
            }
            else
            {
                foreach (MonoBehaviour b in list)
                {
                    Disable(b);
                    StopRoutines(b);
                }
            }
        }

        static void CollectBehaviours(GameObject g, bool top, List<MonoBehaviour> list)
        {
            if (!top && !g.selfActive) return;
            foreach (Component c in g.components)
                if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform child in g.tf.children.ToArray()) CollectBehaviours(child.gameObject, false, list);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (!b.enabledRaw) Disable(b);
            else if (!Building && !b.destroyed && b.gameObject.activeInHierarchy) Enliven(b);
        }

        static void AwakePending()
        {
            foreach (MonoBehaviour b in Sorted())
                if (!b.destroyed && b.gameObject.activeInHierarchy && (!b.awoken || b.enabledRaw && !b.enableCalled)) Enliven(b);
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            var key = (type, name, args.Length);
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            methods[key] = m;
            return m;
        }

        static readonly Type[] colliderArg = { typeof(Collider) };

        internal static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, Type.EmptyTypes);
            // The returned value is dropped, so a Start written as an IEnumerator never runs its
            // body here, while Unity runs such a Start as a coroutine.
            if (m != null) Invoke(b, m, null);
        }

        internal static void Call(MonoBehaviour b, string message, Collider other)
        {
            MethodInfo m = FindMethod(b.GetType(), message, colliderArg);
            if (m != null) Invoke(b, m, new object[] { other });
        }

        static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Out.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            owner.routines.Add(c);
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            object y;
            try
            {
                if (!c.routine.MoveNext()) { EndRoutine(c); return; }
                y = c.routine.Current;
            }
            catch (Exception e)
            {
                EndRoutine(c);
                Report(e);
                return;
            }
            if (c.done) return;
            c.resumeFrame = Time.frames + 1;
            c.clock = 0;
            c.waitFor = null;
            if (y is WaitForSeconds w) { c.clock = 1; c.resumeAt = Time.now + w.seconds; }
            else if (y is WaitForSecondsRealtime r) { c.clock = 2; c.resumeAt = Time.real + r.seconds; }
            else if (y is Coroutine || y is AsyncOperation) c.waitFor = y;
            else if (y is IEnumerator e) c.waitFor = StartRoutine(c.owner, e, null);
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frames < c.resumeFrame) return false;
            if (c.clock == 1 && Time.now < c.resumeAt - 1e-6) return false;
            if (c.clock == 2 && Time.real < c.resumeAt - 1e-6) return false;
            if (c.waitFor is Coroutine k && !k.done) return false;
            if (c.waitFor is AsyncOperation op && !op.isDone) return false;
            return true;
        }

        internal static void EndRoutine(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            routines.Remove(c);
            c.owner.routines.Remove(c);
        }

        static void StopRoutines(MonoBehaviour b)
        {
            foreach (Coroutine c in b.routines.ToArray()) EndRoutine(c);
        }

        // ---- Invoke / InvokeRepeating (scaled time; paused while the object is inactive) ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, name = name, at = Time.now + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (e.owner == owner && (name == null || e.name == name)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool HasInvoke(MonoBehaviour owner, string name) =>
            invokes.Exists(e => !e.cancelled && e.owner == owner && (name == null || e.name == name));

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (!e.owner.gameObject.activeInHierarchy)
                {
                    e.at += Time.deltaTime;
                    continue;
                }
                for (int n = 0; n < 10 && !e.cancelled && e.at <= Time.now + 1e-6 && !e.owner.destroyed; n++)
                {
                    if (e.rate > 0f) e.at += e.rate;
                    else
                    {
                        e.cancelled = true;
                        invokes.Remove(e);
                    }
                    MethodInfo m = FindMethod(e.owner.GetType(), e.name, Type.EmptyTypes);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                        e.cancelled = true;
                        invokes.Remove(e);
                        break;
                    }
                    Invoke(e.owner, m, null);
                }
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object o, float t)
        {
            if (t > 0f)
            {
                delayed.Add(new KeyValuePair<Object, double>(o, Time.now + t));
                return;
            }
            destroyQueue.Add(o);
            // Outside any host operation, the destroy is carried out at once, before Destroy
            // returns, while Unity always waits until after the current Update loop.
            if (depth == 0) Settle();
        }

        static void FlushDestroys()
        {
            Object[] batch = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in batch)
            {
                if (o.destroyed) continue;
                if (o is GameObject g) DestroyNow(g);
                else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                else if (o is Component c) DestroyComponent(c);
                else o.destroyed = true;
            }
        }

        static void DestroyNow(GameObject g)
        {
            var nodes = new List<GameObject>();
            Subtree(g, nodes);
            var list = new List<MonoBehaviour>();
            foreach (GameObject n in nodes)
                foreach (Component c in n.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            foreach (MonoBehaviour b in list) Disable(b);
            foreach (MonoBehaviour b in list)
                if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
            g.tf.parentRaw?.children.Remove(g.tf);
            foreach (GameObject n in nodes)
            {
                n.destroyed = true;
                objects.Remove(n);
                foreach (Component c in n.components.ToArray()) Unregister(c);
            }
        }

        static void Subtree(GameObject g, List<GameObject> nodes)
        {
            nodes.Add(g);
            foreach (Transform c in g.tf.children.ToArray()) Subtree(c.gameObject, nodes);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Disable(b);
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.go.components.Remove(c);
            Unregister(c);
        }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(int index, string name, LoadSceneMode mode)
        {
            SceneEntry entry = null;
            foreach (SceneEntry e in registered.Values)
                if (name == null ? e.index == index : e.name == name) entry = e;
            // An unknown scene throws here, while Unity logs an error and loads nothing.
            if (entry == null)
                throw new ArgumentException("Scene " + (name == null ? "with build index " + index : "'" + name + "'")
                    + " couldn't be loaded: it is not registered (EngineHost.RegisterScene; names are case-sensitive).");
            var op = new AsyncOperation();
            pending.Enqueue(() => DoLoad(entry, mode, op));
            // Called outside a frame, the load runs before this returns, and called inside one, it
            // runs after that frame ends, while Unity's LoadScene finishes in the next frame.
            if (depth == 0) Settle();
            return op;
        }

        static void DoLoad(SceneEntry entry, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed && g.tf.parentRaw == null && loaded.Contains(g.sceneRaw)) DestroyNow(g);
                while (destroyQueue.Count > 0) FlushDestroys();
                loaded.Clear();
                Time.sinceLoad = 0;
            }
            var scene = new SceneData(entry.index, entry.name);
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single) activeScene = scene;
            buildingScene = scene;
            try { entry.build(); }
            finally { buildingScene = null; }
            AwakePending();
            op.isDone = true;
        }

        internal static AsyncOperation RequestUnload(string name)
        {
            SceneData scene = loaded.Find(s => s.name == name);
            if (scene == null) throw new ArgumentException("Scene to unload is invalid: '" + name + "' is not loaded.");
            var op = new AsyncOperation();
            pending.Enqueue(() =>
            {
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed && g.tf.parentRaw == null && g.sceneRaw == scene) DestroyNow(g);
                loaded.Remove(scene);
                if (activeScene == scene)
                {
                    // Unloading the only loaded scene leaves an empty unnamed scene here, while
                    // Unity refuses to unload the last loaded scene.
                    if (loaded.Count == 0) loaded.Add(new SceneData(-1, ""));
                    activeScene = loaded[0];
                }
                op.isDone = true;
            });
            if (depth == 0) Settle();
            return op;
        }
    }
}
