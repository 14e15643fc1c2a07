// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour, with Unity's destroyed-is-null semantics, components, SendMessage, tags and the
// script life cycle that Engine drives. Own code, written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = string.Empty;
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_Destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Built from RuntimeHelpers.GetHashCode, which is not unique, so two live objects can
        /// share an id; Unity gives each object its own distinct instance ID.
        /// </summary>
        public int GetInstanceID() { return GetHashCode(); }
        /// <summary>
        /// Gives the name alone; Unity's Object.ToString adds the type in brackets after the name.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// A child object, or a component on one, marks the root of its hierarchy, so the whole
        /// tree is kept. Unity applies DontDestroyOnLoad only to root objects and logs a warning
        /// for the others.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null && obj is Component) go = ((Component)obj).gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type, false)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> r = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T), false)) r.Add((T)o);
            return r.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal bool m_IsAsset;
        Transform m_Transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_IsAsset = Engine.BuildingAsset > 0;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (!m_IsAsset) Engine.Roots.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        internal bool IsLive { get { return !m_Destroyed && !m_IsAsset && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool wasLive = IsLive;
            m_ActiveSelf = value;
            bool nowLive = IsLive;
            if (!wasLive && nowLive) Engine.Activate(this);
            else if (wasLive && !nowLive) Engine.Deactivate(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Engine.Suspended == 0 && IsLive) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> r = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T) r.Add((T)(object)c);
            return r.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> r = new List<T>();
            CollectInChildren(r, includeInactive);
            return r.ToArray();
        }
        void CollectInChildren<T>(List<T> r, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !m_IsAsset) return;
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T) r.Add((T)(object)c);
            foreach (Transform child in transform.Children) child.gameObject.CollectInChildren(r, includeInactive);
        }

        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        /// <summary>
        /// Calls the method on every script of this object; a method without parameters is called
        /// too, dropping the value.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                received |= Messaging.Invoke(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>Active objects only; a name with slashes is a path from a root.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.AllLiveObjects())
            {
                if (name.Contains("/")) { if (go.transform.parent == null && name.StartsWith(go.name + "/")) { Transform t = go.transform.FindChild(name.Substring(go.name.Length + 1)); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; } }
                else if (go.name == name) return go;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not used gives null in this stub, unlike Unity, which throws a
        /// UnityException when the tag is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllLiveObjects()) if (go.tag == tag) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        /// <summary>
        /// A tag that is not defined simply compares false here; Unity logs an error for a tag
        /// missing from the project.
        /// </summary>
        public bool CompareTag(string t) { return m_GameObject.tag == t; }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public Collider collider { get { return m_GameObject.collider; } }
        public Renderer renderer { get { return m_GameObject.renderer; } }
        public AudioSource audio { get { return m_GameObject.audio; } }
        public Animation animation { get { return m_GameObject.animation; } }
        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, null, options); }

        /// <summary>Called on the copy after Instantiate copied the serialized fields.</summary>
        internal virtual void OnCloned(Component source, Func<object, object> remap) { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && m_GameObject != null && m_GameObject.IsLive && Engine.Suspended == 0)
                {
                    if (value) { Engine.Awaken(mb); }
                    else if (mb.m_Awoken) Messaging.Invoke(mb, "OnDisable", null);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messaging.Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            return Engine.Coroutines.Start(this, (IEnumerator)m.Invoke(this, args), methodName);
        }
        public void StopCoroutine(string methodName) { Engine.Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Engine.Coroutines.StopAll(this); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    /// <summary>Finds and calls script methods by name, private and inherited ones included.</summary>
    internal static class Messaging
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length > found.GetParameters().Length) found = m;
                }
                if (found != null) break;
            }
            cache[key] = found;
            return found;
        }

        /// <summary>Returns whether the script has the method; exceptions are logged, as Unity does.</summary>
        public static bool Invoke(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                if (value != null && !ps[0].ParameterType.IsInstanceOfType(value)) return false;
                args = new object[] { value };
            }
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    /// <summary>
    /// Only Self exists here; Unity's Space also has World.
    /// </summary>
    public enum Space { Self }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
