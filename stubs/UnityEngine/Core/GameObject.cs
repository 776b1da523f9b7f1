// Stand-in for UnityEngine.GameObject: components, tags, layers, active state, messages and look-ups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;
        internal bool awakened;
        internal bool isPrefab;

        public Transform transform { get; }
        /// <summary>
        /// This accepts any layer number and any tag string; Unity rejects a layer outside 0 to 31
        /// and a tag that is not defined.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool clone)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal bool isPrefabPart => transform.root.gameObject.isPrefab;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool live => activeInHierarchy && awakened && !isPrefabPart;

        internal void SetActiveRaw(bool value) => _activeSelf = value;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var was = activeInHierarchy;
            _activeSelf = value;
            if (was == activeInHierarchy) return;
            if (value) Engine.Activate(this);
            else Engine.Deactivate(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (live || awakened && activeInHierarchy && !isPrefabPart) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null && own as Object) return own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null && found as Object) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            // This climbs through the parents whether or not they are active; Unity's
            // GetComponentInParent without includeInactive skips inactive game objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null && found as Object) return found;
            }
            return default;
        }

        public bool CompareTag(string t) => tag == t;

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            if (!SendEngineMessage(methodName, value, true))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal bool SendEngineMessage(string method, object arg) => SendEngineMessage(method, arg, false);

        private bool SendEngineMessage(string method, object arg, bool anyArity)
        {
            if (!activeInHierarchy) return false;
            var sent = false;
            foreach (var c in components.ToList())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var m = Messages.Find(c.GetType(), method);
                if (m == null) continue;
                Messages.Call(c, method, arg);
                sent = true;
            }
            return sent;
        }

        /// <summary>
        /// This matches the exact name only; Unity's GameObject.Find also treats a name containing
        /// '/' as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && !g.isPrefabPart);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy && !g.isPrefabPart).ToArray();
    }

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (Cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return Cache[(type, name)] = m;
        }

        internal static object Call(Component c, string name, object arg = null)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }
}
