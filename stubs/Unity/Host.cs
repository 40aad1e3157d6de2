// Stand-in for the Unity player loop: the host-only entry that builds scenes, registers assets, sets input and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> mRoots = new List<GameObject>();
        internal static List<KeyValuePair<float, Object>> mDelayedDestroys = new List<KeyValuePair<float, Object>>();
        internal static Dictionary<string, Func<GameObject>> mScenes = new Dictionary<string, Func<GameObject>>();
        internal static Dictionary<string, Object> mAssets = new Dictionary<string, Object>();
        internal static List<KeyValuePair<AsyncOperation, Action>> mLoads = new List<KeyValuePair<AsyncOperation, Action>>();
        internal static List<string> mOpenedURLs = new List<string>();
        internal static List<string> mAndroidCalls = new List<string>();
        static int mBuilding;
        static List<Component> mPendingAwake = new List<Component>();

        /// <summary>Forgets every object, scene, asset and setting: a fresh engine.</summary>
        public static void Reset(string dataFolder)
        {
            foreach (GameObject root in mRoots.ToList()) DestroyNow(root);
            mRoots.Clear(); mDelayedDestroys.Clear(); mScenes.Clear(); mAssets.Clear(); mLoads.Clear(); mPendingAwake.Clear(); mAwoken.Clear();
            mBuilding = 0;
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Input.Reset();
            Application.platform = RuntimePlatform.LinuxPlayer;
            Directory.CreateDirectory(dataFolder);
            Application.dataPath = dataFolder;
            Application.persistentDataPath = dataFolder;
            string deviceFile = Path.Combine(dataFolder, "device-id");
            if (!File.Exists(deviceFile)) File.WriteAllText(deviceFile, Guid.NewGuid().ToString("N"));
            SystemInfo.deviceUniqueIdentifier = File.ReadAllText(deviceFile);
            mOpenedURLs.Clear();
            Application.isQuitting = false;
            mAndroidCalls.Clear();
            Physics.mTouching.Clear();
            PlayerPrefs.Load();
        }

        /// <summary>The pages the game opened (Application.OpenURL), in order.</summary>
        public static string[] openedURLs { get { return mOpenedURLs.ToArray(); } }
        /// <summary>Each static call the game made on the Java activity (AndroidJavaClass.CallStatic).</summary>
        public static List<string> androidCalls { get { return mAndroidCalls; } }
        public static RuntimePlatform platform { set { Application.platform = value; } }
        /// <summary>Whether the game asked to quit (Application.Quit).</summary>
        public static bool quitRequested { get { return Application.isQuitting; } }

        /// <summary>Registers a scene by name: build makes its objects and returns its root.</summary>
        public static void RegisterScene(string name, Func<GameObject> build) { mScenes[name] = build; }

        /// <summary>Registers a prefab or asset that Resources.Load finds under path; a GameObject leaves the scene.</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null) { go.mIsAsset = true; if (go.transform.parent == null) mRoots.Remove(go); }
            mAssets[path] = asset;
        }

        /// <summary>Builds objects as a scene file would load them: Awake and OnEnable run once build returns.</summary>
        public static T Build<T>(Func<T> build)
        {
            mBuilding++;
            T result;
            try { result = build(); }
            finally { mBuilding--; }
            if (mBuilding == 0)
            {
                List<Component> list = mPendingAwake.ToList();
                mPendingAwake.Clear();
                foreach (Component c in list) if (c && c.gameObject.activeInHierarchy) Awaken(c);
            }
            return result;
        }

        public static void SetMouse(bool down, float x, float y)
        {
            Input.mMouseDown = down && !Input.mMouse;
            Input.mMouse = down;
            Input.mousePosition = new Vector3(x, y, 0);
        }
        public static void PressKey(KeyCode key) { Input.mKeysDown.Add(key); }
        public static void SetTouches(params Vector2[] points)
        {
            Input.touches = points.Select(p => new Touch { position = p }).ToArray();
        }

        /// <summary>Sends a message (OnApplicationQuit, OnApplicationPause, OnApplicationFocus) to every active object.</summary>
        public static void SendToAll(string message, object value)
        {
            foreach (GameObject go in AllObjects().Where(g => g.activeInHierarchy).ToList())
                go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Runs one frame that lasts deltaTime seconds of real time.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            List<MonoBehaviour> behaviours = Behaviours().ToList();
            // Only Start and Update are called here: FixedUpdate, LateUpdate and OnGUI never run,
            // unlike Unity, which calls them every frame.
            foreach (MonoBehaviour b in behaviours)
                if (!b.mStarted && b.enabled && b.gameObject.activeInHierarchy) { b.mStarted = true; Call(b, "Start", null); }
            foreach (MonoBehaviour b in behaviours)
                if (b && b.enabled && b.gameObject.activeInHierarchy && b.mStarted) Call(b, "Update", null);

            foreach (MonoBehaviour b in behaviours)
            {
                if (!b) continue;
                foreach (MonoBehaviour.Invocation inv in b.mInvokes.Where(i => i.time <= Time.time).ToList())
                {
                    if (inv.repeat > 0) inv.time += Math.Max(inv.repeat, 0.0001f); else b.mInvokes.Remove(inv);
                    Call(b, inv.method, null);
                }
                if (!b.gameObject.activeInHierarchy) { b.mCoroutines.Clear(); continue; }
                foreach (Coroutine co in b.mCoroutines.ToList()) Step(co);
            }

            Physics.Simulate();

            foreach (KeyValuePair<float, Object> d in mDelayedDestroys.Where(d => d.Key <= Time.time).ToList())
            {
                mDelayedDestroys.Remove(d);
                DestroyNow(d.Value);
            }
            // Every queued scene load finishes in this same frame, so a load started during Update
            // is already done by the next frame, while Unity's asynchronous loads take at least
            // one more frame.
            foreach (KeyValuePair<AsyncOperation, Action> load in mLoads.ToList())
            {
                mLoads.Remove(load);
                load.Value();
                load.Key.isDone = true;
            }
            Input.EndFrame();
        }

        internal static void Step(Coroutine co)
        {
            if (co.mWait != null && !co.mWait()) return;
            co.mWait = null;
            bool more;
            try { more = co.mRoutine.MoveNext(); }
            catch (Exception e) { Debug.Log(e.ToString()); more = false; }
            if (!more) { foreach (MonoBehaviour b in Behaviours()) b.mCoroutines.Remove(co); return; }
            object y = co.mRoutine.Current;
            // Any other yielded value, such as an AsyncOperation or another Coroutine, waits only
            // one frame here, while Unity waits until that operation or coroutine finishes.
            if (y is WaitForSeconds w) { float until = Time.time + w.mSeconds; co.mWait = () => Time.time >= until; }
            else if (y is WWW www) co.mWait = () => www.isDone;
            else { int frame = Time.frameCount; co.mWait = () => Time.frameCount > frame; }
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return mRoots.ToList().SelectMany(r => r.transform.Walk()).Select(t => t.gameObject);
        }
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return AllObjects().SelectMany(g => g.mComponents.OfType<MonoBehaviour>());
        }

        internal static void Awaken(Component c)
        {
            if (mBuilding > 0) { if (!mPendingAwake.Contains(c)) mPendingAwake.Add(c); return; }
            Call(c, "Awake", null);
            if (c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
        }
        internal static HashSet<Component> mAwoken = new HashSet<Component>();

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Transform t in go.transform.Walk())
            {
                if (t != go.transform && !t.gameObject.mActive) continue;
                foreach (Component c in t.gameObject.mComponents.ToList())
                {
                    if (!(c is MonoBehaviour)) continue;
                    if (nowActive && !mAwoken.Contains(c)) { Awaken(c); continue; }
                    Call(c, nowActive ? "OnEnable" : "OnDisable", null);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                // OnDisable reaches only the destroyed object's own behaviours and not its
                // children's, while Unity calls OnDisable on every active behaviour in the
                // hierarchy.
                if (go.activeInHierarchy) foreach (Component c in go.mComponents.ToList()) if (c is MonoBehaviour) Call(c, "OnDisable", null);
                foreach (Component c in go.transform.Walk().SelectMany(t => t.gameObject.mComponents).ToList()) if (c is MonoBehaviour && mAwoken.Contains(c)) Call(c, "OnDestroy", null);
                foreach (Transform t in go.transform.Walk().ToList()) { t.gameObject.mDestroyed = true; foreach (Component c in t.gameObject.mComponents) c.mDestroyed = true; }
                if (go.transform.mParent != null) go.transform.mParent.mChildren.Remove(go.transform);
                else mRoots.Remove(go);
            }
            else if (obj is Component comp)
            {
                // A destroyed component gets neither OnDisable nor OnDestroy here, while Unity
                // calls OnDisable, if it was enabled, and OnDestroy on a MonoBehaviour it
                // destroys.
                comp.mDestroyed = true;
                comp.gameObject.mComponents.Remove(comp);
            }
            else obj.mDestroyed = true;
        }

        /// <summary>Calls a method by name on a component, any access level, with none or one argument.</summary>
        internal static bool Call(object target, string name, object value)
        {
            if (name == "Awake" && target is Component comp) mAwoken.Add(comp);
            for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length == (value == null ? 0 : 1)).FirstOrDefault();
                if (m == null) continue;
                try
                {
                    object ret = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
                    if (ret is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
                catch (TargetInvocationException e) { Debug.Log(e.InnerException.ToString()); }
                return true;
            }
            return false;
        }

        internal static GameObject CopyHierarchy(GameObject source)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            return Build(() => Remap(CopyObject(source, null, map), map));
        }

        static GameObject Remap(GameObject copy, Dictionary<object, object> map)
        {
            foreach (Component c in copy.transform.Walk().SelectMany(t => t.gameObject.mComponents))
                foreach (FieldInfo f in Fields(c.GetType()))
                {
                    object v = f.GetValue(c);
                    // Only fields that point straight at a copied object, and arrays of Unity
                    // objects, are remapped to the copy; a List of GameObjects or components still
                    // points at the source, while Unity's Instantiate remaps references inside
                    // serialized lists too.
                    if (v != null && map.TryGetValue(v, out object mapped)) f.SetValue(c, mapped);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array b = (Array)a.Clone();
                        for (int i = 0; i < b.Length; i++) if (b.GetValue(i) != null && map.TryGetValue(b.GetValue(i), out object m)) b.SetValue(m, i);
                        f.SetValue(c, b);
                    }
                }
            return copy;
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.mActive = source.mActive;
            map[source] = go;
            if (parent != null) go.transform.parent = parent;
            foreach (Component c in source.mComponents)
            {
                Component n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                foreach (FieldInfo f in Fields(c.GetType()))
                    if (f.DeclaringType != typeof(Transform) || (f.Name != "mParent" && f.Name != "mChildren")) f.SetValue(n, f.GetValue(c));
                n.mGameObject = go;
                if (n is MonoBehaviour mb) { mb.mStarted = false; mb.mInvokes = new List<MonoBehaviour.Invocation>(); mb.mCoroutines = new List<Coroutine>(); }
                map[c] = n;
                if (!(c is Transform)) { go.mComponents.Add(n); if (go.activeInHierarchy) Awaken(n); }
            }
            foreach (Transform child in source.transform.mChildren) CopyObject(child.gameObject, go.transform, map);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null && type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.Name != "mGameObject" && f.Name != "mDestroyed") yield return f;
        }
    }
}
