// Stand-in for Unity's engine core (UnityEngine): objects, components, messages, MonoBehaviour, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool mDestroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Returns only the name here, while Unity's ToString also gives the type in brackets.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t <= 0) Host.DestroyNow(obj);
            else Host.mDelayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) go.transform.root.gameObject.mKeep = true;
        }
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            // Any object that is not a GameObject is returned as is here, whereas Unity clones it.
            if (go == null) return original;
            GameObject copy = Host.CopyHierarchy(go);
            copy.name = go.name + "(Clone)";
            return copy;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = Host.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => new Object[] { g }.Concat(g.mComponents))
                .Where(o => type.IsInstanceOfType(o)).ToArray();
            Object[] typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal bool mActive = true;
        internal bool mKeep;
        internal bool mIsAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.mRoots.Add(this);
        }

        public Transform transform { get { return (Transform)mComponents[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActive; } }
        public bool activeInHierarchy { get { return mActive && (transform.parent == null ? !mIsAsset : transform.parent.gameObject.activeInHierarchy); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public void SetActive(bool value)
        {
            if (mActive == value) return;
            bool was = activeInHierarchy;
            mActive = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { r.m_Type0, r.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (activeInHierarchy) Host.Awaken(c);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return mComponents.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.mDestroyed); }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Host.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = path.Length - 1; i >= 0; i--)
                {
                    if (t == null || t.name != path[i]) { ok = false; break; }
                    t = t.parent;
                }
                if (ok) return go;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in mComponents.ToArray())
                if (c is MonoBehaviour && Host.Call(c, methodName, value)) found = true;
            // Unity logs a missing receiver as an error; here it is a plain log line.
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public Collider collider { get { return mGameObject.collider; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return mParent; }
            set
            {
                if (mParent != null) mParent.mChildren.Remove(this);
                else Host.mRoots.Remove(gameObject);
                // Only the parent link changes here, so localPosition is kept and the world
                // position moves; Unity's parent setter keeps the world position instead.
                mParent = value;
                if (value != null) value.mChildren.Add(this);
                else Host.mRoots.Add(gameObject);
            }
        }
        public Transform root { get { return mParent == null ? this : mParent.root; } }
        public IEnumerator GetEnumerator() { return mChildren.ToList().GetEnumerator(); }
        internal IEnumerable<Transform> Walk()
        {
            yield return this;
            foreach (Transform c in mChildren.ToList())
                foreach (Transform t in c.Walk()) yield return t;
        }

        public Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }
        public Vector3 position
        {
            // localEulerAngles is never applied here, so rotation has no effect on position,
            // unlike Unity.
            get { return mParent == null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
        public Transform FindChild(string name) { return Find(name); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.mChildren.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator mRoutine;
        internal Func<bool> mWait;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mStarted;
        internal List<Invocation> mInvokes = new List<Invocation>();
        internal List<Coroutine> mCoroutines = new List<Coroutine>();

        internal class Invocation { public string method; public float time; public float repeat; }

        public void Invoke(string methodName, float time)
        {
            mInvokes.Add(new Invocation { method = methodName, time = Time.time + time, repeat = -1 });
        }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            mInvokes.Add(new Invocation { method = methodName, time = Time.time + time, repeat = repeatRate });
        }
        public void CancelInvoke(string methodName) { mInvokes.RemoveAll(i => i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { mRoutine = routine };
            mCoroutines.Add(co);
            Host.Step(co);
            return co;
        }
    }
}
