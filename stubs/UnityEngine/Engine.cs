/*
 * Stand-in for the Unity engine's player loop and its static services: the frame that the host
 * runs (EngineHost), Time, PlayerPrefs (in memory), Debug, Application, Input, scene loading and
 * the yield instructions. Tasks continued during a frame (ContinueWith) run on the main thread at
 * the start of the next frame, so the game's callbacks never race its frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: it runs frames, presses keys and starts afresh.</summary>
    public static class EngineHost
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string methodName, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        internal static bool building;
        internal static int frame;
        internal static double time;
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly MainThread mainThread = new MainThread();

        class MainThread : TaskScheduler
        {
            readonly List<Task> queue = new List<Task>();
            protected override void QueueTask(Task task) { lock (queue) queue.Add(task); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) { return TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }

            internal void RunQueued()
            {
                Task[] tasks;
                lock (queue) { tasks = queue.ToArray(); queue.Clear(); }
                foreach (Task task in tasks) TryExecuteTask(task);
            }
        }

        /// <summary>Presses a key: Input.GetKeyDown answers true for it in the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        /// <summary>Runs one frame of the given length, in Unity's order.</summary>
        public static void RunFrame(float seconds)
        {
            var task = new Task(() => Frame(seconds));
            task.RunSynchronously(mainThread);
            if (task.Exception != null)
                ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        static void Frame(float seconds)
        {
            mainThread.RunQueued();
            SceneManager.LoadPending();
            frame++;
            // deltaTime is not capped here, so a frame of any length counts in full; Unity limits
            // deltaTime to Time.maximumDeltaTime, a third of a second by default.
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            Input.down.UnionWith(pressed);
            pressed.Clear();

            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour b in Live())
                {
                    if (b.started || !b.onEnabled) continue;
                    b.started = any = true;
                    if (b.Call("Start") is IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started)) b.Call("Update");

            foreach (Coroutine c in coroutines.ToList())
                if (!c.stopped && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.stopped);
            foreach (var call in invokes.Where(i => i.at <= time + 1e-6).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed) call.owner.Call(call.methodName);
            }

            foreach (MonoBehaviour b in Live().Where(b => b.started)) b.Call("LateUpdate");

            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            Input.down.Clear();
        }

        static List<MonoBehaviour> Live() { return behaviours.Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy).ToList(); }

        static bool Ready(Coroutine c)
        {
            if (c.frame >= frame || !c.owner.gameObject.activeInHierarchy) return false;
            if (c.waitingFor is WaitForSeconds) return time >= c.until - 1e-6;
            if (c.waitingFor is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.Write(e.ToString(), LogType.Exception); more = false; }
            if (!more) { c.stopped = true; return; }
            c.waitingFor = c.routine.Current;
            c.frame = frame;
            if (c.waitingFor is WaitForSeconds wait) c.until = time + wait.seconds;
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (GameObject g in go.Subtree())
                {
                    foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>()) b.Sleep();
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParent(null);
            }
            else if (o is Component c)
            {
                (c as MonoBehaviour)?.Sleep();
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>Starts afresh, as a new install: no objects, no prefs, time and scene at zero.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); deferred.Clear();
            pressed.Clear(); Input.down.Clear();
            frame = 0; time = 0; building = false;
            Time.timeScale = 1; Time.deltaTime = 0; AudioListener.volume = 1;
            PlayerPrefs.DeleteAll();
            SceneManager.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal bool done;
        public virtual bool isDone { get { return done; } }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) { return prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }

        /// <summary>Every key and value, for the host's listing.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All { get { return prefs.OrderBy(p => p.Key, StringComparer.Ordinal); } }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogWarningFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Warning); }

        internal static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, type);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        /// <summary>
        /// Every message reaches logMessageReceived with an empty stack trace in this stub, whereas
        /// Unity passes the stack trace of the logging call.
        /// </summary>
        internal static void Raise(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

        /// <summary>Reachable while the stand-in web (STANDIN_WEB) is set; this machine has no internet.</summary>
        public static NetworkReachability internetReachability
        {
            get { return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STANDIN_WEB")) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        /// <summary>
        /// Only logs the address; Unity hands the address to the system to open, as in a browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Only raises quitting and the program goes on running, whereas Unity then closes the
        /// player.
        /// </summary>
        public static void Quit() { quitting?.Invoke(); }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }
}

namespace UnityEngine.EventSystems
{
    // The scripts name this namespace and use nothing in it.
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        static Scene active;
        static string pending;
        static AsyncOperation pendingOperation;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        /// <summary>
        /// The scene is built whole at the start of the next frame, and isDone turns true only
        /// then; Unity loads in the background over several frames and reports progress, which this
        /// stub lacks.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = sceneName;
            return pendingOperation = new AsyncOperation();
        }

        /// <summary>At the start of a frame: every object not kept by DontDestroyOnLoad goes, then the scene is built.</summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            foreach (GameObject g in EngineHost.objects.Where(g => !g.dontDestroy && g.transform.parent == null).ToList())
                EngineHost.DestroyNow(g);
            active = new Scene { name = pending };
            pending = null;
            EngineHost.building = true;
            try { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
            finally { EngineHost.building = false; }
            foreach (MonoBehaviour b in EngineHost.deferred.ToList()) b.Wake();
            EngineHost.deferred.Clear();
            pendingOperation.done = true;
        }

        internal static void Clear() { pending = null; active = new Scene(); }
    }
}
