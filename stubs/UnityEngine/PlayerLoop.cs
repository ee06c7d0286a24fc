// Stand-in for the Unity engine: the player loop and the host API. It holds the world (root objects),
// runs the life cycle of components (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy),
// the coroutines, the frame clock, building batches, the blank-object rules and the end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        // The world: objects without a parent, in order (assets loaded by Resources are not here).
        internal static readonly List<GameObject> roots = new List<GameObject>();

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> frameHooks = new List<Action>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<string, AsyncOperation>> sceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly Queue<string[]> messages = new Queue<string[]>();
        static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        static List<Component> batchAdded = new List<Component>();
        static int batchDepth;
        static DateTime wallClock = DateTime.Now;
        static string prefsPath;
        internal static bool quitRequested;

        // Told at Reset, before the objects go (stand-ins of packages drop their own state there).
        internal static event Action Resetting;

        // ---- Host API ----

        public static DateTime Now { get { return wallClock; } }

        public static bool Quit { get { return quitRequested; } }

        public static string PrefsPath
        {
            get
            {
                if (prefsPath != null) return prefsPath;
                string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "playerprefs.json") : env;
            }
            set
            {
                prefsPath = value;
                PlayerPrefs.Unload();
            }
        }

        // As a program restart: every object goes at once; scene builders and frame hooks stay.
        public static void Reset()
        {
            if (Resetting != null) Guard(Resetting);
            batchDepth = 0;
            batchAdded = new List<Component>();
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            // What their OnDestroy made meanwhile goes as well, without further calls.
            foreach (GameObject root in roots.ToArray()) MarkDestroyed(root);
            roots.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            sceneLoads.Clear();
            lock (messages) messages.Clear();
            lock (pressedKeys) pressedKeys.Clear();
            Input.keysUp.Clear();
            Resources.Unload();
            Application.ClearLogHandlers();
            Application.targetFrameRate = 30;
            Screen.sleepTimeout = 0;
            Time.gameTime = 0;
            Time.realTime = 0;
            Time.delta = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            wallClock = DateTime.Now;
            quitRequested = false;
            PlayerPrefs.Unload();
        }

        // Runs build as a building batch: components added meanwhile wake at its end.
        public static void Build(Action build)
        {
            batchDepth++;
            try { build(); }
            finally
            {
                batchDepth--;
                if (batchDepth == 0) EndBatch();
            }
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void LoadScene(string name)
        {
            Action build;
            if (scenes.TryGetValue(name, out build)) Build(build);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it");
        }

        public static void Step(int frames = 1, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < frames && !quitRequested; i++) Frame(deltaTime);
        }

        public static void StepSeconds(float seconds, float deltaTime = 1f / 30f)
        {
            Step((int)Math.Ceiling(seconds / deltaTime - 1e-4), deltaTime);
        }

        // Real-time frames, paced by Application.targetFrameRate, until Application.Quit.
        public static void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            double last = clock.Elapsed.TotalSeconds;
            float delta = 1f / FrameRate();
            while (!quitRequested)
            {
                double frameStart = clock.Elapsed.TotalSeconds;
                Frame(delta);
                double frameLength = 1.0 / FrameRate();
                double rest = frameLength - (clock.Elapsed.TotalSeconds - frameStart);
                if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
                double now = clock.Elapsed.TotalSeconds;
                delta = (float)(now - last);
                last = now;
            }
        }

        static int FrameRate() { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 30; }

        // Time away: the wall clock and realtimeSinceStartup move, Time.time does not.
        public static void AdvanceClock(float seconds)
        {
            wallClock = wallClock.AddSeconds(seconds);
            Time.realTime += seconds;
        }

        // What a speed hack does: Time.time and realtimeSinceStartup move, the wall clock does not.
        public static void DriftGameClock(float seconds)
        {
            Time.gameTime += seconds;
            Time.realTime += seconds;
        }

        // Called once per frame, after the coroutines.
        public static void AddFrameHook(Action hook) { frameHooks.Add(hook); }

        // Input.GetKeyUp(key) is true during the next frame.
        public static void PressKey(KeyCode key)
        {
            lock (pressedKeys) pressedKeys.Add(key);
        }

        public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

        // Queued (from any thread); at the next frame the first component of the active object so named
        // with an instance method of that name taking a string (or nothing) gets it.
        public static void SendMessage(string objectName, string method, string arg)
        {
            lock (messages) messages.Enqueue(new[] { objectName, method, arg });
        }

        // ---- The frame ----

        static void Frame(float delta)
        {
            Time.frameCount++;
            Time.realTime += delta;
            wallClock = wallClock.AddSeconds(delta);
            Time.delta = delta * Time.timeScale;
            Time.gameTime += Time.delta;
            lock (pressedKeys)
            {
                Input.keysUp = new HashSet<KeyCode>(pressedKeys);
                pressedKeys.Clear();
            }

            RunSceneLoads();
            RunMessages();
            List<Component> live = LiveComponents();
            foreach (Component c in live)
            {
                if (c.started || !Runs(c)) continue;
                c.started = true;
                object result = Call(c, "Start");
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            foreach (Component c in live)
                if (c.started && Runs(c)) Call(c, "Update");
            RunCoroutines();
            foreach (Action hook in frameHooks.ToArray()) Guard(hook);
            foreach (Component c in live)
                if (c.started && Runs(c)) Call(c, "LateUpdate");
            Input.keysUp.Clear();
            RunDestroys();
        }

        // Components that may get Start and Update now.
        static bool Runs(Component c)
        {
            if (c.destroyed || !c.awoken || c.pendingBatch || !c.owner.activeInHierarchy) return false;
            return !(c is Behaviour b) || b.enabled;
        }

        // Components of active objects in the world that have frame methods, in hierarchy order.
        static List<Component> LiveComponents()
        {
            var list = new List<Component>();
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject g in root.Walk(false))
                    foreach (Component c in g.components)
                        if (HasFrameMethods(c.GetType())) list.Add(c);
            return list;
        }

        static bool HasFrameMethods(Type type)
        {
            return Method(type, "Start") != null || Method(type, "Update") != null || Method(type, "LateUpdate") != null;
        }

        static void RunSceneLoads()
        {
            var loads = sceneLoads.ToArray();
            sceneLoads.Clear();
            foreach (var load in loads)
            {
                Guard(() => LoadScene(load.Key));
                load.Value.done = true;
            }
        }

        internal static AsyncOperation QueueSceneLoad(string name)
        {
            var operation = new AsyncOperation();
            sceneLoads.Add(new KeyValuePair<string, AsyncOperation>(name, operation));
            return operation;
        }

        static void RunMessages()
        {
            string[][] queued;
            lock (messages)
            {
                queued = messages.ToArray();
                messages.Clear();
            }
            foreach (string[] m in queued)
            {
                GameObject target = GameObject.Find(m[0]);
                if (target == null)
                {
                    Debug.LogWarning("SendMessage: object " + m[0] + " not found");
                    continue;
                }
                bool sent = false;
                foreach (Component c in target.components.ToArray())
                {
                    if (Method(c.GetType(), m[1], typeof(string)) != null) Call(c, m[1], m[2]);
                    else if (Method(c.GetType(), m[1]) != null) Call(c, m[1]);
                    else continue;
                    sent = true;
                    break;
                }
                if (!sent) Debug.LogWarning("SendMessage " + m[1] + " has no receiver on " + m[0]);
            }
        }

        // Sends a message to every awake component in the world that defines the method.
        internal static void SendToAll(string method, params object[] args)
        {
            Type[] types = args.Select(a => a.GetType()).ToArray();
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject g in root.Walk(true).ToList())
                    foreach (Component c in g.components.ToArray())
                        if (c.awoken && !c.destroyed && Method(c.GetType(), method, types) != null)
                            Call(c, method, args);
        }

        // ---- Life cycle ----

        internal static bool InBatch { get { return batchDepth > 0; } }

        internal static void ComponentAdded(Component c)
        {
            if (InBatch)
            {
                c.pendingBatch = true;
                batchAdded.Add(c);
                return;
            }
            if (c.owner.blank) FillBlank(c);
            if (c.owner.activeInHierarchy) Wake(c);
        }

        static void EndBatch()
        {
            batchDepth++;
            try
            {
                for (int i = 0; i < batchAdded.Count; i++)
                    if (!batchAdded[i].destroyed && batchAdded[i].owner.blank) FillBlank(batchAdded[i]);
            }
            finally { batchDepth--; }
            List<Component> added = batchAdded;
            batchAdded = new List<Component>();
            foreach (Component c in added) c.pendingBatch = false;
            foreach (Component c in added)
                if (!c.destroyed && c.owner.activeInHierarchy) Wake(c);
        }

        // Awake once, then OnEnable if enabled and still active.
        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.enableSent && !c.destroyed && c.owner.activeInHierarchy) SendEnable(b);
        }

        internal static void SendEnable(Behaviour b)
        {
            b.enableSent = true;
            Call(b, "OnEnable");
        }

        internal static void SendDisable(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Call(b, "OnDisable");
        }

        // go became active or inactive in the hierarchy (SetActive, SetParent).
        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (active)
            {
                foreach (GameObject g in go.Walk(false).ToList())
                    foreach (Component c in g.components.ToArray())
                        if (!c.pendingBatch && !c.destroyed && g.activeInHierarchy) Wake(c);
                return;
            }
            foreach (GameObject g in go.Walk(true).ToList())
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b) SendDisable(b);
            StopDeadCoroutines();
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void RunDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = go.Walk(true).ToList();
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b) SendDisable(b);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                MarkDestroyed(go);
                Transform parent = go.transform.parentTransform;
                if (parent != null) parent.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed; destroy its GameObject");
                return;
            }
            else if (obj is Component comp)
            {
                if (comp is Behaviour b) SendDisable(b);
                if (comp.awoken) Call(comp, "OnDestroy");
                comp.destroyed = true;
                comp.owner.components.Remove(comp);
            }
            else obj.destroyed = true;
            StopDeadCoroutines();
        }

        internal static void MarkDestroyed(GameObject go)
        {
            foreach (GameObject g in go.Walk(true).ToList())
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (routine == null || !co.OwnerLive)
            {
                if (routine != null)
                    Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.Advance();
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void RunCoroutines()
        {
            StopDeadCoroutines();
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame == Time.frameCount || !co.Ready) continue;
                if (co.OwnerLive) Resume(co);
                else co.done = true;
            }
            coroutines.RemoveAll(co => co.done);
        }

        // Advances a coroutine; one that ends at once resumes the coroutines waiting on it.
        static void Resume(Coroutine co)
        {
            co.Advance();
            if (!co.done) return;
            foreach (Coroutine waiting in coroutines.ToArray())
                if (!waiting.done && waiting.waitingOn == co && waiting.OwnerLive)
                    Resume(waiting);
        }

        // A coroutine stops when its object is destroyed or deactivated.
        static void StopDeadCoroutines()
        {
            foreach (Coroutine co in coroutines)
                if (!co.OwnerLive) co.done = true;
        }

        // ---- Calls by name ----

        static readonly Dictionary<(Type, string, string), MethodInfo> methods = new Dictionary<(Type, string, string), MethodInfo>();

        // An instance method (any access, own or inherited) with these parameter types, or null.
        internal static MethodInfo Method(Type type, string name, params Type[] parameters)
        {
            var key = (type, name, parameters.Length == 0 ? "" : string.Join(",", parameters.Select(p => p.FullName)));
            MethodInfo found;
            lock (methods)
            {
                if (methods.TryGetValue(key, out found)) return found;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                    found = t.GetMethod(name, flags, null, parameters, null);
                methods[key] = found;
            }
            return found;
        }

        // Calls a method by name if the component has it; an exception is logged, as Unity does.
        internal static object Call(Component c, string name, params object[] args)
        {
            Type[] types = args.Length == 0 ? Type.EmptyTypes : args.Select(a => a == null ? typeof(string) : a.GetType()).ToArray();
            MethodInfo m = Method(c.GetType(), name, types);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // Runs an action; an exception is logged and the loop goes on.
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- Blank objects ----

        // A new blank object under parent (made by a blank rule).
        internal static GameObject NewBlank(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.blank = true;
            go.transform.Attach(parent);
            return go;
        }

        // A type of the engine itself deriving from Component (Text, Image, Button, Animator...).
        internal static bool IsEngineComponent(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Component).Assembly;
        }

        // GetComponent<T> on a blank object adds a missing engine component.
        internal static bool BlankAdds(GameObject go, Type type)
        {
            return go.blank && !go.destroyed && Addable(type);
        }

        // A concrete engine component other than Transform and the base classes.
        static bool Addable(Type type)
        {
            return IsEngineComponent(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type)
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        // Null serialized GameObject / engine component fields of a game component get a blank child
        // named after the field (an existing direct child of that name is used); null asset fields
        // (Sprite, AudioClip...) get a blank placeholder named after the field.
        static void FillBlank(Component c)
        {
            if (c.GetType().Assembly == typeof(Component).Assembly) return;
            foreach (FieldInfo f in Serialization.Fields(c.GetType()))
            {
                Type type = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Object)) continue;
                if ((f.GetValue(c) as Object) != null) continue;
                object value = null;
                if (type == typeof(GameObject)) value = BlankChild(c, f.Name);
                else if (typeof(Transform).IsAssignableFrom(type)) value = BlankChild(c, f.Name).transform;
                else if (Addable(type))
                {
                    GameObject child = BlankChild(c, f.Name);
                    value = child.GetComponent(type) ?? child.AddComponent(type);
                }
                else if (!typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly)
                    value = Placeholder(type, f.Name);
                if (value != null) f.SetValue(c, value);
            }
        }

        static GameObject BlankChild(Component c, string name)
        {
            Transform existing = c.transform.Lookup(name);
            if (existing != null && existing.parentTransform == c.transform) return existing.owner;
            return NewBlank(name, c.transform);
        }

        // A blank asset (Sprite, AudioClip...) with this name, or null if the type cannot be made.
        internal static Object Placeholder(Type type, string name)
        {
            try
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            catch (MissingMethodException) { return null; }
        }
    }
}
