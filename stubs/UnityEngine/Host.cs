// Stand-in for the Unity player's loop and its services (UnityEngine, UnityEngine.SceneManagement):
// Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, WWW, coroutines and scene
// loading. There is no window or device: Host (stand-in only) runs a frame when the host program
// or a test asks, and the Input, Screen and GUI state is what they set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: builds scenes and runs frames as the Unity player would.</summary>
    public static class Host
    {
        internal static bool building;
        internal static List<Behaviour> pendingAwake = new List<Behaviour>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>True once Application.Quit has been handled: the host program stops.</summary>
        public static bool quit;
        /// <summary>Set by Application.Quit; handled at the end of the frame.</summary>
        public static bool quitRequested;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Runs a builder; the objects it makes wake (Awake, OnEnable) after it returns.</summary>
        public static void BuildScene(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            var list = pendingAwake;
            pendingAwake = new List<Behaviour>();
            foreach (var b in list)
                if (!b.destroyed && b.gameObject.activeInHierarchy) b.Activate();
        }

        internal static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' is not registered");
                return;
            }
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null && !g.keep).ToList())
                go.DestroyNow();
            BuildScene(build);
        }

        static List<Behaviour> Live()
        {
            return GameObject.all.ToList().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.isEnabled).ToList();
        }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, OnGUI, then a pending scene load.</summary>
        public static void RunFrame(float deltaTime)
        {
            if (quit) return;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (var b in Live())
                if (!b.started && b.isEnabled) { b.started = true; Send(b, "Start"); }
            foreach (var b in Live()) if (b.started) Send(b, "Update");
            foreach (var c in coroutines.ToList()) Step(c);
            foreach (var b in Live()) if (b.started) Send(b, "LateUpdate");
            // OnGUI runs once per frame here; Unity calls it several times a frame, once per GUI
            // event such as layout and repaint.
            foreach (var b in Live()) if (b.started) Send(b, "OnGUI");
            GUI.click = null;
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            if (quitRequested)
            {
                foreach (var b in GameObject.all.ToList().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.awoken).ToList())
                    Send(b, "OnApplicationQuit");
                foreach (var go in GameObject.all.Where(g => g.transform.parent == null).ToList()) go.DestroyNow();
                quit = true;
            }
        }

        /// <summary>Calls a message by name whatever its access; an exception is logged, as in Unity.</summary>
        internal static void Send(Behaviour b, string message)
        {
            string key = b.GetType().FullName + "." + message;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = b.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner).ToList()) StopCoroutine(c);
        }

        static void Step(Coroutine c)
        {
            if (c.done || !Ready(c.wait, c.frame)) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { StopCoroutine(c); return; }
            c.frame = Time.frameCount;
            c.wait = c.routine.Current;
            var w = c.wait as WaitForSeconds;
            if (w != null) c.wait = Time.time + w.seconds;
            var nested = c.wait as IEnumerator;
            if (nested != null) c.wait = StartCoroutine(c.owner, nested);
        }

        static bool Ready(object wait, int frame)
        {
            if (wait is float) return Time.time >= (float)wait;
            var www = wait as WWW;
            if (www != null) return www.isDone;
            var co = wait as Coroutine;
            if (co != null) return co.done;
            return Time.frameCount > frame;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame = -1;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
    }

    public enum KeyCode { None = 0, E = 101, Q = 113 }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    /// <summary>Nothing is pressed unless the host or a test says so through the stand-in's setters.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], prev = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 prevMouse;
        static Touch[] touchList = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static readonly Gyroscope gyro = new Gyroscope();

        public static void SetMouseButton(int button, bool pressed) { held[button] = pressed; }
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) keys.Add(key); else keys.Remove(key); }
        /// <summary>Holds for the next frame only.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetTouches(params Touch[] touches) { touchList = touches; }

        public static bool GetMouseButton(int b) { return held[b]; }
        public static bool GetMouseButtonDown(int b) { return down[b]; }
        public static bool GetMouseButtonUp(int b) { return up[b]; }
        public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
        /// <summary>
        /// An axis that has not been set reads 0 here, while Unity throws an ArgumentException for
        /// an axis name missing from its input settings.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int i) { return touchList[i]; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { down[i] = held[i] && !prev[i]; up[i] = !held[i] && prev[i]; prev[i] = held[i]; }
            keysDown.Clear();
            foreach (var k in keys) if (!prevKeys.Contains(k)) keysDown.Add(k);
            prevKeys.Clear();
            prevKeys.UnionWith(keys);
            // Unity's mouse axes: the pointer's movement this frame, times the default sensitivity 0.1.
            if (!axes.ContainsKey("Mouse X")) axes["Mouse X"] = (mousePosition.x - prevMouse.x) * 0.1f;
            if (!axes.ContainsKey("Mouse Y")) axes["Mouse Y"] = (mousePosition.y - prevMouse.y) * 0.1f;
            prevMouse = mousePosition;
        }

        internal static void EndFrame() { axes.Clear(); }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen;
        /// <summary>
        /// refreshRate is fixed at 60 and the size mirrors the window size, whereas Unity reports
        /// the monitor's own mode.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        /// <summary>
        /// The refreshRate argument is ignored and the change shows at once; Unity applies a
        /// resolution change when the frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full, int refreshRate) { width = w; height = h; fullScreen = full; }
    }

    public static class Application
    {
        public static bool runInBackground;
        /// <summary>
        /// The folder is always Player_Data beside the program, where a Unity player's folder is
        /// named after the product.
        /// </summary>
        public static string dataPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player_Data"); } }
        public static void Quit() { Host.quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
    }

    /// <summary>Kept in memory and written to Player_Data/PlayerPrefs.txt on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string FilePath { get { return Path.Combine(Application.dataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.LastIndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
                        }
                }
                return values;
            }
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { int v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>
        /// Values reach the file only here; Unity also writes PlayerPrefs to disk by itself when
        /// the application quits, which Host's quit handling does not do.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.dataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    /// <summary>Images from the Resources folder beside the program.</summary>
    public static class Resources
    {
        /// <summary>
        /// Only image files load, as a Texture2D; Unity's Resources.Load returns any kind of asset.
        /// </summary>
        public static Object Load(string path)
        {
            string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            foreach (string ext in new[] { "", ".png", ".jpg" })
            {
                string file = Path.Combine(root, path + ext);
                if (!File.Exists(file)) continue;
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(File.ReadAllBytes(file))) return null;
                tex.name = Path.GetFileNameWithoutExtension(file);
                return tex;
            }
            return null;
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    /// <summary>Downloads a URL (file://, http://) in the background; a coroutine waits on it.</summary>
    public class WWW : IDisposable
    {
        readonly Task<byte[]> task;
        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(() => { using (var client = new WebClient()) return client.DownloadData(url); });
        }
        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public string error
        {
            get
            {
                if (!task.IsCompleted) return null;
                return task.IsFaulted ? task.Exception.GetBaseException().Message : null;
            }
        }
        public byte[] bytes { get { return error == null ? task.Result : new byte[0]; } }
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(bytes)) tex = new Texture2D(8, 8);
                return tex;
            }
        }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is built at the end of this frame, as an async load ends later in Unity.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.pendingScene = sceneName;
            // isDone on the returned operation is never set, so it stays false after the scene is
            // built, unlike Unity, where it turns true when the load ends; a coroutine yielding it
            // resumes after one frame, since Ready treats it like any unknown value.
            return new AsyncOperation();
        }
        /// <summary>
        /// The scene is built at once, inside this call; Unity's SceneManager.LoadScene builds it
        /// only in the next frame, so here the caller's old objects are already destroyed when the
        /// call returns.
        /// </summary>
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
    }
}
