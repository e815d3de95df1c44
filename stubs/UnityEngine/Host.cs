// Stand-in for the Unity player loop and its static services (Time, Input, Screen, Application, Debug,
// PlayerPrefs, Resources...). Host is stand-in only: the example and the tests play the engine's part
// through it (build settings, boot, frames, devices, prefab assets).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: what the Unity player does, driven by a host program or a test.</summary>
    public static class Host
    {
        internal static readonly List<(string name, Action build)> buildSettings = new List<(string, Action)>();

        /// <summary>Forgets every object, scene, timer, device state and saved pref, and the build settings; seeds Random so runs repeat.</summary>
        public static void Reset()
        {
            Engine.Clear();
            buildSettings.Clear();
        }

        /// <summary>Appends a scene to the build settings; its builder creates the scene's objects.</summary>
        public static void AddScene(string name, Action build) => buildSettings.Add((name, build));

        /// <summary>Loads build scene 0, running the BeforeSceneLoad methods once it exists and before its objects wake.</summary>
        public static void Boot()
        {
            var first = Engine.NewScene(buildSettings[0].name, 0);
            Engine.activeScene = first;
            RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
            Engine.Build(first, buildSettings[0].build);
            RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunInitializers(RuntimeInitializeLoadType type)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            foreach (var a in assemblies.ToArray())
                foreach (var r in a.GetReferencedAssemblies())
                    if (!assemblies.Any(x => x.FullName == r.FullName))
                        try { assemblies.Add(Assembly.Load(r)); } catch (Exception) { }
            foreach (var a in assemblies.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(Object).Assembly.GetName().Name)))
                foreach (var t in a.GetTypes())
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == type)
                            m.Invoke(null, null);
        }

        /// <summary>A prefab asset: never woken itself (nor what is parented under it); Instantiate makes live copies.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { isAssetRoot = true };
            go.sceneData = null;
            return go;
        }

        /// <summary>Runs one frame of deltaTime seconds of real time.</summary>
        public static void Frame(float deltaTime = 1 / 60f) => Engine.Frame(deltaTime);

        /// <summary>Runs frames of deltaTime until seconds of real time have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1 / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += deltaTime) Frame(deltaTime);
        }

        public static void SetMouse(Vector2 position, bool pressed)
        {
            Input.mouse = position;
            Input.mouse0 = pressed;
        }

        public static void SetTouches(params Touch[] touches) => Input.touchList = touches.ToList();
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.keys.Add(key);
            else Input.keys.Remove(key);
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
        }
    }

    interface IEngineTick { void Tick(float deltaTime, float unscaledDeltaTime); }

    /// <summary>The world of live objects and the player loop over it.</summary>
    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<SceneData> unloading = new List<SceneData>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static SceneData activeScene, building;
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();

        internal static void Clear()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null)
                    try { DestroyNow(go); } catch (Exception) { }
            objects.Clear(); behaviours.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear();
            destroyQueue.Clear(); scenes.Clear(); unloading.Clear(); operations.Clear();
            activeScene = building = null;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            PlayerPrefs.DeleteAll();
            Random.InitState(0);
            Cursor.visible = true;
            Purchasing.CodelessIAPStoreListener.Reset();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.sceneData = building ?? activeScene;
            go.pendingWake = building != null;
        }

        internal static void RegisterComponent(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        static int Order(Type t)
        {
            if (!orders.TryGetValue(t, out var o))
                orders[t] = o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return o;
        }

        static List<MonoBehaviour> Sorted(IEnumerable<MonoBehaviour> list) => list.OrderBy(b => Order(b.GetType())).ThenBy(b => b.id).ToList();

        internal static SceneData NewScene(string name, int buildIndex)
        {
            var s = new SceneData { name = name, buildIndex = buildIndex };
            scenes.Add(s);
            return s;
        }

        internal static void Build(SceneData scene, Action build)
        {
            var before = building;
            building = scene;
            try { build?.Invoke(); }
            finally { building = before; }
            var created = objects.Where(g => g.pendingWake && g.transform.root.gameObject.sceneData == scene).ToList();
            foreach (var g in created) g.pendingWake = false;
            foreach (var mb in Sorted(created.SelectMany(g => g.components.OfType<MonoBehaviour>()))) Refresh(mb);
        }

        /// <summary>Wakes a freshly instantiated hierarchy, unless a scene is being built (it then wakes with the scene).</summary>
        internal static void Wake(GameObject root)
        {
            if (building != null) return;
            var all = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            foreach (var g in all) g.pendingWake = false;
            foreach (var mb in Sorted(all.SelectMany(g => g.components.OfType<MonoBehaviour>()))) Refresh(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Refresh(mb);
            foreach (Transform child in go.transform) RefreshTree(child.gameObject);
        }

        /// <summary>Brings a script's Awake, OnEnable and OnDisable in line with its object's state.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            var go = mb.gameObject;
            if (mb.destroyed || go.destroyed || go.pendingWake || go.IsAsset) return;
            if (go.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            bool want = go.activeInHierarchy && mb.enabled && !mb.destroyed;
            if (want && !mb.running)
            {
                mb.running = true;
                Messages.Call(mb, "OnEnable");
            }
            else if (!want && mb.running)
            {
                mb.running = false;
                Messages.Call(mb, "OnDisable");
            }
            if (!go.activeInHierarchy)
                foreach (var c in coroutines) if (c.owner == mb) c.done = true;
        }

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                // Every script of the object is disabled before any is destroyed, so OnDisable still finds its siblings.
                foreach (var mb in go.components.OfType<MonoBehaviour>().Where(b => b.running).ToArray()) { mb.running = false; Messages.Call(mb, "OnDisable"); }
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.running) { mb.running = false; Messages.Call(mb, "OnDisable"); }
                    if (mb.awoken) Messages.Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                    foreach (var co in coroutines) if (co.owner == mb) co.done = true;
                }
                c.destroyed = true;
                components.Remove(c);
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void CallPhase(string message, bool startFirst)
        {
            foreach (var mb in Sorted(behaviours.Where(b => b.running)))
            {
                if (!mb.running || mb.destroyed) continue;
                if (!mb.started)
                {
                    if (!startFirst) continue;
                    mb.started = true;
                    Messages.Call(mb, "Start");
                    if (!mb.running) continue;
                }
                Messages.Call(mb, message);
            }
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            foreach (var mb in Sorted(behaviours.Where(b => b.running && !b.started)))
                if (mb.running && !mb.started)
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
            while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-5f)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    CallPhase("FixedUpdate", true);
                    Physics2D.Step(Time.fixedDeltaTime);
                }
                finally { Time.inFixed = false; }
            }
            CallPhase("Update", true);
            foreach (var c in coroutines.ToArray()) if (c.startFrame < Time.frameCount) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(inv);
                if (inv.owner) Messages.Invoke(Messages.Find(inv.owner.GetType(), inv.method, 0), inv.owner);
            }
            foreach (var t in components.OfType<IEngineTick>().ToArray()) t.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var op in operations.ToArray()) op.Tick();
            CallPhase("LateUpdate", false);
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            foreach (var s in unloading.ToArray()) FinishUnload(s);
            Input.EndFrame();
        }

        internal static void FinishUnload(SceneData s)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && g.sceneData == s).ToArray()) DestroyNow(go);
            scenes.Remove(s);
            unloading.Remove(s);
            s.loaded = false;
            if (activeScene == s) activeScene = scenes.FirstOrDefault();
            s.unloadOp?.Finish();
        }
    }

    public static class Time
    {
        internal static float timeValue, fixedTimeValue, delta, unscaled, unscaledDelta;
        internal static bool inFixed;
        public static float time => inFixed ? fixedTimeValue : timeValue;
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        public static float fixedTime => fixedTimeValue;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledTime => unscaled;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDelta = dt;
            unscaled += dt;
            delta = dt * timeScale;
            timeValue += delta;
            frameCount++;
        }

        internal static void Reset()
        {
            timeValue = fixedTimeValue = delta = unscaled = unscaledDelta = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            inFixed = false;
        }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool mouse0, prevMouse0;
        internal static List<Touch> touchList = new List<Touch>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 is tracked in this stub, so the right and middle buttons always read as
        /// not held, unlike Unity, which reports buttons 1 and 2 as well.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouse0;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouse0 && !prevMouse0;
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !prevKeys.Contains(key);
        public static bool anyKeyDown => keys.Any(k => !prevKeys.Contains(k)) || GetMouseButtonDown(0);

        internal static void EndFrame()
        {
            prevKeys = new HashSet<KeyCode>(keys);
            prevMouse0 = mouse0;
        }

        internal static void Reset()
        {
            mouse = Vector3.zero;
            mouse0 = prevMouse0 = false;
            touchList.Clear();
            keys.Clear();
            prevKeys.Clear();
        }
    }

    public struct DisplayInfo
    {
        public int width, height;
    }

    /// <summary>The host sets the screen's size and dpi (stand-in only setters).</summary>
    public static class Screen
    {
        static Rect? safe;
        public static int width { get; set; }
        public static int height { get; set; }
        public static float dpi { get; set; }
        public static bool fullScreen { get; set; }
        public static DisplayInfo mainWindowDisplayInfo { get; set; }
        public static Rect safeArea { get => safe ?? new Rect(0, 0, width, height); set => safe = value; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
            dpi = 96;
            fullScreen = false;
            mainWindowDisplayInfo = new DisplayInfo { width = 1920, height = 1080 };
            safe = null;
        }
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        /// <summary>
        /// Always false in this stub, whereas Unity reports true when the code runs inside the
        /// Editor.
        /// </summary>
        public static bool isEditor => false;
        /// <summary>
        /// A fixed string in this stub, where Unity returns the version set in the Player Settings.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        /// <summary>Stand-in only: the URL OpenURL was last given.</summary>
        public static string lastOpenedURL { get; private set; }
        /// <summary>
        /// Nothing is opened here: the URL is only stored for a test to read, while Unity hands it
        /// to the system browser or handler.
        /// </summary>
        public static void OpenURL(string url) => lastOpenedURL = url;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Log(string message, LogType type)
        {
            Console.WriteLine(message);
            // The stack trace passed to listeners is always an empty string here, while Unity
            // passes the trace of the logging call.
            logMessageReceived?.Invoke(message, "", type);
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
            lastOpenedURL = null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), LogType.Log);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Application.Log(message?.ToString(), LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString(), LogType.Error);
        /// <summary>
        /// An empty body in this stub, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0, bool depthTest = true) { }
    }

    /// <summary>No renderer: gizmos draw nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Values live only in memory until Host.Reset clears them, while Unity writes PlayerPrefs
        /// to disk so they outlast the run.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
    }

    public class TextAsset : Object
    {
        /// <summary>
        /// With no setter and no loader, text is always null in this stub, unlike Unity, where it
        /// holds the asset file's contents.
        /// </summary>
        public string text { get; }
    }

    /// <summary>No resources ship with the scripts, so nothing is found.</summary>
    public static class Resources
    {
        /// <summary>
        /// Always null in this stub, whatever the path or type, whereas Unity loads the asset from
        /// a Resources folder.
        /// </summary>
        public static T Load<T>(string path) where T : Object => null;
    }
}

namespace UnityEngine.SceneManagement
{
    class SceneData
    {
        internal string name;
        internal int buildIndex;
        internal bool loaded = true;
        internal AsyncOperation unloadOp;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) => this.data = data;
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.loaded;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static int sceneCount => Engine.scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Engine.scenes[index]);
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
        public static Scene GetSceneByName(string name) => new Scene(Engine.scenes.FirstOrDefault(s => s.name == name));
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.activeScene = scene.data;
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.sceneData = scene.data;

        static int BuildIndex(string name)
        {
            int index = Host.buildSettings.FindIndex(s => s.name == name);
            // An unknown name throws here, whereas Unity logs an error and leaves the loaded
            // scenes as they are.
            if (index < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return index;
        }

        /// <summary>Loads at once through the scene's builder.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The scene is built and woken before this call returns, unlike Unity, where a
            // synchronous load finishes only in the next frame.
            int index = BuildIndex(sceneName);
            if (mode == LoadSceneMode.Single)
                foreach (var s in Engine.scenes.ToArray()) Engine.FinishUnload(s);
            var scene = Engine.NewScene(sceneName, index);
            if (mode == LoadSceneMode.Single) Engine.activeScene = scene;
            Engine.Build(scene, Host.buildSettings[index].build);
        }

        /// <summary>Reports progress up to 0.9, then loads once allowSceneActivation is set.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            BuildIndex(sceneName);
            var op = new AsyncOperation(() => LoadScene(sceneName, mode));
            Engine.operations.Add(op);
            return op;
        }

        /// <summary>The scene stays counted until the end of the frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation(null);
            scene.data.unloadOp = op;
            if (!Engine.unloading.Contains(scene.data)) Engine.unloading.Add(scene.data);
            return op;
        }
    }

    public static class SceneUtility
    {
        /// <summary>
        /// The path is formed from a fixed folder and the scene's name, not from where the scene
        /// file actually lives as in Unity, and an index out of range gives an empty string.
        /// </summary>
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < Host.buildSettings.Count ? "Assets/Scenes/" + Host.buildSettings[buildIndex].name + ".unity" : "";
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly Action activate;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        internal AsyncOperation(Action activate) => this.activate = activate;

        internal void Tick()
        {
            if (activate == null || isDone) return;
            // On its first tick the progress jumps straight to 0.9, rather than rising in steps
            // with the actual loading work as in Unity.
            if (progress < 0.9f) { progress = 0.9f; return; }
            if (!allowSceneActivation) return;
            activate();
            Finish();
        }

        internal void Finish()
        {
            progress = 1;
            isDone = true;
            Engine.operations.Remove(this);
        }
    }
}
