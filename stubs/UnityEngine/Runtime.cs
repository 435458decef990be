// Stand-in for Unity's player loop (UnityEngine): it holds the screen's objects and runs the
// frames. The start program builds the screens and drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingLevel;

        /// <summary>Where the game's messages and sounds are written.</summary>
        public static TextWriter Output = Console.Out;

        /// <summary>Application.persistentDataPath.</summary>
        public static string DataPath = ".";

        /// <summary>Builds a screen by the name Application.LoadLevel is given.</summary>
        public static Action<string> BuildScreen;

        public static string LoadedLevel { get; private set; }

        /// <summary>The objects of the current screen, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed && !o.isPrefab);

        public static IEnumerable<Component> Components(GameObject o) => o.components;

        /// <summary>Takes the object out of the screen, to serve as a template for Instantiate.</summary>
        public static GameObject MakePrefab(GameObject o)
        {
            o.isPrefab = true;
            objects.Remove(o);
            return o;
        }

        /// <summary>Replaces the current screen with the named one at once.</summary>
        public static void Load(string level)
        {
            objects = new List<GameObject>();
            coroutines.Clear();
            destroyQueue.Clear();
            LoadedLevel = level;
            BuildScreen(level);
        }

        /// <summary>One frame: Awake, Start, Update, coroutines, LateUpdate and OnGUI, in the order objects were made.</summary>
        public static void RunFrame()
        {
            Time.Tick();
            GUI.BeginFrame();
            // Unity calls Awake as soon as an object is made or its scene loads. This stub waits
            // for a RunFrame, so an object made during a frame wakes in the next one.
            Call("Awake", b => !b.awoken, b => b.awoken = true);
            Call("Start", b => b.enabled && !b.started, b => b.started = true);
            Call("Update", b => b.enabled && b.started, null);
            foreach (Coroutine c in coroutines.ToList())
                if (!c.owner.gameObject.destroyed && c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done || c.owner.gameObject.destroyed);
            Call("LateUpdate", b => b.enabled && b.started, null);
            // OnGUI runs once per frame here; Unity calls it several times a frame, once per GUI
            // event.
            Call("OnGUI", b => b.enabled && b.started, null);
            Input.EndFrame();
            GUI.EndFrame();
            foreach (GameObject o in destroyQueue)
            {
                o.destroyed = true;
                o.transform.parent = null;
                objects.Remove(o);
            }
            destroyQueue.Clear();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                Load(level);
            }
        }

        /// <summary>Sends a message such as OnApplicationPause or OnApplicationQuit to every script.</summary>
        public static void SendToAll(string message, params object[] args) => Call(message, b => true, null, args);

        private static void Call(string method, Func<MonoBehaviour, bool> when, Action<MonoBehaviour> after, params object[] args)
        {
            foreach (GameObject o in objects.ToList())
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (o.destroyed || !when(b)) continue;
                    after?.Invoke(b);
                    MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
                    if (m == null) continue;
                    try
                    {
                        m.Invoke(b, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.Log($"{b.GetType().Name}.{method}: {e.InnerException}");
                    }
                }
        }
    }

    public static class Time
    {
        private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        internal static void Tick()
        {
            float now = (float)clock.Elapsed.TotalSeconds;
            deltaTime = now - time;
            time = now;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed sizes; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1024;
        public static int height => 768;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "PC";
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsEditor, Android, LinuxPlayer
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// These are fixed values whatever machine runs the stub; Unity reports the actual platform
        /// and network state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath => Runtime.DataPath;
        public static string loadedLevelName => Runtime.LoadedLevel;

        /// <summary>The screen is replaced at the end of the frame.</summary>
        public static void LoadLevel(string name) => Runtime.pendingLevel = name;

        /// <summary>
        /// This only logs the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("open url: " + url);
    }

    /// <summary>Kept in a file under the data folder, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string valuesFile;
        private static string File => Path.Combine(Runtime.DataPath, "prefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (valuesFile != File)
                {
                    valuesFile = File;
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(File))
                        foreach (string line in System.IO.File.ReadAllLines(File))
                            values[Uri.UnescapeDataString(line.Substring(0, line.IndexOf('=')))] = Uri.UnescapeDataString(line.Substring(line.IndexOf('=') + 1));
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Runtime.DataPath);
            System.IO.File.WriteAllLines(File, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }

        private static string Get(string key) => Values.TryGetValue(key, out string v) ? v : null;

        public static string GetString(string key, string defaultValue) => Get(key) ?? defaultValue;
        public static int GetInt(string key, int defaultValue) => Get(key) == null ? defaultValue : int.Parse(Get(key));
        public static float GetFloat(string key, float defaultValue) => Get(key) == null ? defaultValue : float.Parse(Get(key), System.Globalization.CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>A real HTTP request (GET, or POST of a form), run in the background.</summary>
    public sealed class WWW
    {
        private volatile bool finished;
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public bool isDone => finished;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    using (System.Net.WebClient client = new System.Net.WebClient())
                        text = form == null ? client.DownloadString(url) : System.Text.Encoding.UTF8.GetString(client.UploadValues(url, "POST", form.fields));
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                finished = true;
            });
        }
    }

    public sealed class WWWForm
    {
        internal readonly System.Collections.Specialized.NameValueCollection fields = new System.Collections.Specialized.NameValueCollection();
        public void AddField(string fieldName, string value) => fields.Add(fieldName, value);
        public void AddField(string fieldName, int i) => fields.Add(fieldName, i.ToString());
    }
}
