// Stand-in for Unity's services (UnityEngine): Time, Input, Screen, Application and its scenes, Resources, PlayerPrefs, Debug, the activity bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
        internal static int frameCount;
    }

    public enum KeyCode { None, Escape, Q, M, L }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        internal static bool mMouse, mMouseDown;
        internal static HashSet<KeyCode> mKeysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        /// <summary>
        /// Only the left button is tracked: any other button is always false here, unlike Unity,
        /// which reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mMouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mMouseDown; }
        public static bool GetKeyDown(KeyCode key) { return mKeysDown.Contains(key); }

        internal static void EndFrame() { mMouseDown = false; mKeysDown.Clear(); touches = new Touch[0]; }
        internal static void Reset() { EndFrame(); mMouse = false; mousePosition = Vector3.zero; }
    }

    public enum SleepTimeout { NeverSleep = -1 }

    public static class Screen
    {
        public static int width = 640;
        public static int height = 960;
        public static int sleepTimeout;
    }

    public static class SystemInfo
    {
        /// <summary>Kept in the data folder, as a phone keeps its id: each folder is a device of its own.</summary>
        public static string deviceUniqueIdentifier { get; internal set; }
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }
    public enum SystemLanguage { Chinese, English }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static string dataPath { get; internal set; } = AppContext.BaseDirectory;
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "game-data");
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.Chinese;
        public static int targetFrameRate;
        internal static bool isQuitting;

        /// <summary>There is no browser: the URL is logged and kept for the host to read.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); Host.mOpenedURLs.Add(url); }
        /// <summary>
        /// Only sets the flag that Host.quitRequested reads: frames keep running and
        /// OnApplicationQuit is not sent, while a Unity player sends OnApplicationQuit and closes.
        /// </summary>
        public static void Quit() { isQuitting = true; }

        public static bool CanStreamedLevelBeLoaded(string levelName) { return Host.mScenes.ContainsKey(levelName); }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            Host.mLoads.Add(new KeyValuePair<AsyncOperation, Action>(op, () =>
            {
                foreach (GameObject go in Host.mRoots.Where(r => !r.mKeep).ToList()) Host.DestroyNow(go);
                // A name never passed to RegisterScene throws KeyNotFoundException here when a
                // frame runs this load, while Unity logs an error instead.
                Host.Build(Host.mScenes[levelName]);
            }));
            return op;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            Host.mLoads.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Host.Build(Host.mScenes[levelName])));
            return op;
        }
    }

    public static class Resources
    {
        static readonly string mFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, null); }
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(mFolder, path);
            if ((type == null || type == typeof(TextAsset)) && File.Exists(file + ".txt"))
                return new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
            if ((type == null || type == typeof(AudioClip)) && File.Exists(file + ".wav"))
                return new AudioClip { name = Path.GetFileName(path) };
            // Any .png gives a 1×1 Texture2D whatever its image, while Unity loads the texture at
            // its real size; a .wav likewise gives an AudioClip with no sound data.
            if ((type == null || typeof(Texture).IsAssignableFrom(type)) && File.Exists(file + ".png"))
                return new Texture2D(1, 1) { name = Path.GetFileName(path) };
            if (File.Exists(file + ".asset"))
            {
                Object so = (Object)Activator.CreateInstance(type != null && typeof(ScriptableObject).IsAssignableFrom(type) ? type : typeof(ScriptableObject));
                so.name = Path.GetFileName(path);
                return so;
            }
            Host.mAssets.TryGetValue(path, out Object asset);
            return asset != null && (type == null || type.IsInstanceOfType(asset)) ? asset : null;
        }
        public static void UnloadUnusedAssets() { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> mValues = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            mValues.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) mValues[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, mValues.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return mValues.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { mValues[key] = value; }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        /// <summary>
        /// Every value is kept as text, so GetFloat on a key set by SetString parses that text and
        /// can throw FormatException, while Unity returns the default when the stored type differs.
        /// </summary>
        public static float GetFloat(string key, float defaultValue) { return mValues.TryGetValue(key, out string v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetFloat(string key, float value) { mValues[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Stands in for the Java activity: remembers each static call; a purchase is answered unpaid.</summary>
    public class AndroidJavaClass
    {
        string mClassName;
        public AndroidJavaClass(string className) { mClassName = className; }
        public void CallStatic(string methodName, params object[] args)
        {
            Host.mAndroidCalls.Add(methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "BuyItem") Host.SendToAll("OnBuyFailed", null);
        }
    }
}
