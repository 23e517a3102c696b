// Stand-in for UnityEngine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public partial class Object
    {
        static int nextId;
        int id = ++nextId;
        internal Object CopyWithNewId() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }
        internal bool destroyed;
        string objName;
        public virtual string name { get { return objName; } set { objName = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0) PlayerLoop.DestroyAt(obj, Time.time + t);
            else PlayerLoop.DestroyAtFrameEnd(obj);
        }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { PlayerLoop.DestroyNow(obj); }
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, null, null, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, position, rotation, true); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, position, rotation, true); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        bool selfActive = true;
        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            this.components.Add(transform);
            PlayerLoop.Register(this);
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset) : this(name) { isAsset = asset; }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }
        internal bool IsAssetTree { get { return transform.root.gameObject.isAsset; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !selfActive) return false;
                var p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) PlayerLoop.Activate(this);
            else PlayerLoop.Deactivate(this);
        }
        public void SetActiveRecursively(bool state) { SetActive(state); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = PlayerLoop.CreateComponent(this, type);
            PlayerLoop.AfterAdd(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return (Component)GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !(go.IsAssetTree ? go.selfActive : go.activeInHierarchy)) return;
            list.AddRange(go.GetComponents(type));
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || IsAssetTree) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) Messages.Invoke(mb, methodName, value);
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in PlayerLoop.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    var found = root.transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return PlayerLoop.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return PlayerLoop.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return PlayerLoop.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
    }

    public partial class Component : Object
    {
        GameObject owner;
        internal void Attach(GameObject go) { owner = go; }
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
        public void GetComponents<T>(List<T> results) { owner.GetComponents(results); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return owner.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { owner.GetComponentsInChildren(includeInactive, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }
        public bool CompareTag(string t) { return owner.tag == t; }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, null, options); }
    }

    public partial class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy && !destroyed)
                    Messages.Invoke(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(this, routine);
            PlayerLoop.StartCoroutine(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var r = Messages.Invoke(this, methodName, value) as IEnumerator;
            if (r == null) return null;
            var co = StartCoroutine(r);
            co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, c => c.root == routine); }
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    /// <summary>Finds and calls Unity messages (Awake, Update, OnClick, ...) by name on a behaviour, as the engine does.</summary>
    public static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && t != typeof(object) && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                cache[(type, name)] = m;
                return m;
            }
        }

        public static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

        /// <summary>Calls the message; an exception is logged, as the engine does, and does not stop the caller.</summary>
        public static object Invoke(Component c, string name, object arg = null)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            try
            {
                var result = m.Invoke(c, args);
                if (result is IEnumerator e && (name == "Start" || name == "OnEnable" || name == "Awake") && c is MonoBehaviour mb)
                    mb.StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
                return null;
            }
        }
    }
}
