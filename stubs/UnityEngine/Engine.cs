// Stand-in for the Unity engine's player loop: the live scene objects, the script life cycle
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), Invoke timers,
// delayed Destroy, scene loading from builders registered by name, and the frame step the host
// calls. Own code, written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The root objects of every loaded scene, DontDestroyOnLoad ones included.</summary>
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        /// <summary>Above zero while a prefab is built: new objects are assets, outside any scene.</summary>
        internal static int BuildingAsset;
        /// <summary>Above zero while a scene or a copy is built: no Awake until it is whole.</summary>
        internal static int Suspended;
        internal static readonly Coroutines Coroutines = new Coroutines();

        /// <summary>Every exception a script threw; Unity logs them and goes on, and so does this.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>The frame length the host steps by.</summary>
        public const float FrameTime = 0.02f;

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Queue<PendingLoad> loads = new Queue<PendingLoad>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static float fixedAccumulator;

        class PendingLoad { public string Name; public bool Additive; public AsyncOperation Op; public int Frames; }
        class InvokeTimer { public MonoBehaviour Owner; public string Method; public float At; public float Repeat; }

        /// <summary>Registers a scene; its index is its place in the order of registration.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            scenes.RemoveAll(s => s.Key == name);
            scenes.Add(new KeyValuePair<string, Action>(name, builder));
        }
        public static bool HasScene(string name) { return scenes.Exists(s => s.Key == name); }
        internal static string SceneName(int index) { return scenes[index].Key; }

        /// <summary>Clears every object, timer and pending load: a fresh start for the host or a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots.ToArray()) DestroyNow(go);
            Roots.Clear();
            loads.Clear(); destroys.Clear(); invokes.Clear(); Errors.Clear();
            Coroutines.Clear();
            Time.Reset();
            Application.loadedLevelName = string.Empty;
            Application.quitRequested = false;
            Application.openedURLs.Clear();
            Resources.Clear();
            Input.Clear();
            WWW.Reset();
            fixedAccumulator = 0;
        }

        public static bool LoadPending { get { return loads.Count > 0; } }

        internal static AsyncOperation QueueLoad(string name, bool additive, bool async)
        {
            if (!HasScene(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return new AsyncOperation { isDone = true, progress = 1 }; }
            PendingLoad p = new PendingLoad { Name = name, Additive = additive, Op = new AsyncOperation(), Frames = async ? 2 : 0 };
            loads.Enqueue(p);
            return p.Op;
        }

        /// <summary>Builds a scene at once, as a load does: used by the host's first load and tests.</summary>
        public static void LoadSceneNow(string name, bool additive = false)
        {
            if (!additive)
            {
                foreach (GameObject go in Roots.ToArray()) if (!go.m_DontDestroy) DestroyNow(go);
                Messenger.Cleanup();
                Application.loadedLevelName = name;
                Time.LevelLoaded();
            }
            int before = Roots.Count;
            List<GameObject> existing = new List<GameObject>(Roots);
            Suspended++;
            try { scenes.Find(s => s.Key == name).Value(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Suspended--; }
            foreach (GameObject go in Roots.ToArray())
                if (!existing.Contains(go) && go.IsLive) Activate(go);
            foreach (GameObject go in Roots.ToArray()) go.SendMessage("OnLevelWasLoaded", scenes.FindIndex(s => s.Key == name), SendMessageOptions.DontRequireReceiver);
        }

        static void ProcessLoads()
        {
            if (loads.Count == 0) return;
            PendingLoad p = loads.Peek();
            if (p.Frames > 0)
            {
                p.Frames--;
                // An async load always waits two Steps, reporting progress 0.45 and then 0.9, and
                // builds on the third; in Unity the wait and the progress follow the real loading
                // work.
                p.Op.progress = 0.9f * (2 - p.Frames) / 2f;
                return;
            }
            loads.Dequeue();
            LoadSceneNow(p.Name, p.Additive);
            p.Op.progress = 1;
            p.Op.isDone = true;
        }

        /// <summary>One frame: loads, Start, fixed steps with physics, Update, coroutines, animation, LateUpdate, destroys.</summary>
        public static void Step() { Step(FrameTime); }
        public static void Step(float dt)
        {
            ProcessLoads();
            Input.NextFrame();
            Time.Advance(dt);
            WWW.Process();
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.m_Started && mb.m_Awoken && mb.enabled) { mb.m_Started = true; Messaging.Invoke(mb, "Start", null); }

            fixedAccumulator += Time.deltaTime;
            // No cap like Unity's Time.maximumDeltaTime applies: every fixed step that fits in the
            // accumulated time runs in this one Step, so a host dt of 0.1 with fixedDeltaTime 0.02
            // gives five FixedUpdate and physics steps, where Unity would stop at its cap.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
            }
            Call("Update");
            Coroutines.Resume(Coroutines.Phase.Update);
            RunInvokes();
            Animation.AdvanceAll(Time.deltaTime);
            Call("LateUpdate");
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            ProcessDestroys();
        }

        static void Call(string method)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.m_Started && mb.enabled && !mb.m_Destroyed && mb.gameObject.IsLive) Messaging.Invoke(mb, method, null);
        }

        public static IEnumerable<GameObject> AllLiveObjects()
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject root in Roots.ToArray()) Collect(root, r);
            return r;
        }
        static void Collect(GameObject go, List<GameObject> r)
        {
            if (go.m_Destroyed || !go.m_ActiveSelf) return;
            r.Add(go);
            foreach (Transform c in go.transform.Children) Collect(c.gameObject, r);
        }
        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> r = new List<MonoBehaviour>();
            foreach (GameObject go in AllLiveObjects())
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour && !c.m_Destroyed) r.Add((MonoBehaviour)c);
            return r;
        }

        /// <summary>
        /// includeInactive is ignored: inactive objects and everything under them are never
        /// returned, whereas Unity includes them when the argument is true.
        /// </summary>
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in AllLiveObjects())
            {
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>Awake (once) and OnEnable for every script of an object that just became live.</summary>
        internal static void Activate(GameObject go)
        {
            if (Suspended > 0) return;
            foreach (Component c in go.m_Components.ToArray()) if (!c.m_Destroyed && go.IsLive) Awaken(c);
            foreach (Transform child in go.transform.Children.ToArray())
                if (child.gameObject.m_ActiveSelf && go.IsLive) Activate(child.gameObject);
        }

        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Messaging.Invoke(mb, "Awake", null); }
            if (mb.enabled && !mb.m_Destroyed && mb.gameObject.IsLive) Messaging.Invoke(mb, "OnEnable", null);
        }

        /// <summary>OnDisable for the scripts of an object that stopped being live; their coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.Children.ToArray())
                if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                Coroutines.StopAll(mb);
                if (mb.m_Awoken && mb.enabled) Messaging.Invoke(mb, "OnDisable", null);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value > Time.time + 1e-5f) continue;
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            // A Transform here takes its whole object with it; Unity refuses to destroy a
            // Transform component and logs an error instead.
            if (go == null && obj is Transform) go = ((Transform)obj).gameObject;
            if (go != null)
            {
                if (go.IsLive) Deactivate(go);
                DestroyTree(go);
                Transform p = go.transform.parent;
                if (p != null) p.Children.Remove(go.transform);
                Roots.Remove(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Coroutines.StopAll(mb);
                    if (mb.m_Awoken && mb.enabled && mb.gameObject.IsLive) Messaging.Invoke(mb, "OnDisable", null);
                    if (mb.m_Awoken) Messaging.Invoke(mb, "OnDestroy", null);
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.Children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Coroutines.StopAll(mb);
                    invokes.RemoveAll(i => ReferenceEquals(i.Owner, mb));
                    if (mb.m_Awoken) Messaging.Invoke(mb, "OnDestroy", null);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeTimer { Owner = owner, Method = method, At = Time.time + delay, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeTimer i in invokes.ToArray())
            {
                if (i.At > Time.time + 1e-5f) continue;
                if (i.Owner.m_Destroyed) { invokes.Remove(i); continue; }
                if (i.Repeat >= 0) i.At += Math.Max(i.Repeat, 1e-4f); else invokes.Remove(i);
                if (i.Owner.gameObject.IsLive) Messaging.Invoke(i.Owner, i.Method, null);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; internal set; }
        static float levelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // realtimeSinceStartup grows only by the dt the host passes, not by wall-clock time as
            // in Unity, so it stands still between Steps and ignores how long a Step takes.
            realtimeSinceStartup += dt;
            // Unlike Unity, deltaTime is never clamped to a maximum, so a long host step passes
            // through whole.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = fixedTime = unscaledTime = realtimeSinceStartup = levelLoadTime = 0;
            frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { public readonly float Seconds; public WaitForSeconds(float seconds) { Seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static int targetFrameRate = -1;
        /// <summary>A setting: GAME_PERSISTENT_DATA_PATH, else a folder under the user's data folder.</summary>
        public static string persistentDataPath = DefaultDataPath();
        /// <summary>Every address OpenURL was asked to open; nothing is opened.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested { get; internal set; }

        static string DefaultDataPath()
        {
            string p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(p)) p = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data");
            System.IO.Directory.CreateDirectory(p);
            return p;
        }

        public static void LoadLevel(string name) { Engine.QueueLoad(name, false, false); }
        public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index)); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name, true, true); }
        public static void OpenURL(string url) { openedURLs.Add(url); }
        /// <summary>
        /// Only records the request; unlike a Unity player, nothing shuts down, and Steps go on if
        /// the host keeps calling them.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes stay fixed unless a caller assigns them; Unity reports the real screen or
        /// window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    /// <summary>Assets built on first load by the builder registered for their path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static void Register(string path, Func<Object> builder) { builders[path] = builder; loaded.Remove(path); }
        internal static void Clear() { loaded.Clear(); }

        public static Object Load(string path)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset)) return asset;
            Func<Object> builder;
            if (!builders.TryGetValue(path, out builder)) return null;
            Engine.BuildingAsset++;
            try { asset = builder(); }
            finally { Engine.BuildingAsset--; }
            loaded[path] = asset;
            return asset;
        }
        public static Object Load(string path, Type type)
        {
            Object asset = Load(path);
            if (asset == null || type.IsInstanceOfType(asset)) return asset;
            GameObject go = asset as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }
        /// <summary>
        /// Nothing is unloaded and the operation is already done; Unity frees assets that are no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; null drops them.</summary>
        public static System.IO.TextWriter Out = Console.Error;
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception e)
        {
            Engine.Errors.Add(e);
            Write("Exception", e);
        }
        static void Write(string kind, object message) { if (Out != null) Out.WriteLine(kind + ": " + message); }
    }

    /// <summary>PlayerPrefs kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = FilePath;
                    if (System.IO.File.Exists(FilePath))
                        foreach (string line in System.IO.File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                        }
                }
                return values;
            }
        }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values) lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            System.IO.File.WriteAllLines(FilePath, lines);
        }
        /// <summary>
        /// Every set rewrites the file at once; Unity keeps changes in memory and writes them on
        /// Save or when the application quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }

        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        /// <summary>
        /// A value set with SetString that reads as a whole number, such as "5", comes back from
        /// GetInt as 5; Unity returns the default when a key holds another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { string v; int r; return Values.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
    }
}
