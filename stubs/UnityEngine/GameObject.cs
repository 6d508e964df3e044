/*
 * Stand-in for the Unity engine's GameObject: a named holder of components with an active flag,
 * a layer and a tag. Adding a component to an active object wakes it at once (Awake, OnEnable);
 * SetActive enables and disables the behaviours of the whole branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components in a list that starts with the transform; the internal constructor
    /// registers the object with Engine and the public ones then activate it. An object is active
    /// in the hierarchy only when it and each ancestor are active and none is a prefab, and a new
    /// component is woken only then.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Blank, m_Prefab;
        internal string m_Scene;
        Transform m_Transform;

        public int layer;
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { Engine.Activate(this); }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponentInternal(t, false);
            Engine.Activate(this);
        }

        internal GameObject(string name, bool deferred)
        {
            this.name = name;
            m_Scene = Engine.CurrentScene;
            // Unity gives a plain Transform to objects made this way, but here each one gets a
            // RectTransform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Prefab) return false;
                return true;
            }
        }
        /// <summary>Part of a prefab: never active, found by no query, until a copy is made.</summary>
        internal bool InPrefab
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent) if (t.m_GameObject.m_Prefab) return true;
                return false;
            }
        }
        public bool active { get { return activeSelf; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            if (!value && before) Engine.Deactivate(this);
            m_ActiveSelf = value;
            if (value && activeInHierarchy) Engine.Activate(this);
        }

        public string sceneName { get { return transform.root.gameObject.m_Scene; } }
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return AddComponentInternal(type, true); }

        internal Component AddComponentInternal(Type type, bool wake)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return m_Transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponentInternal(rt, wake);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (wake && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return m_Blank ? Engine.Grow(this, type) : null;
        }
        public Component GetComponent(string type)
        {
            return m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == type);
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { foreach (var c in m_Components.OfType<MonoBehaviour>().ToList()) Engine.Call(c, methodName); }
        public void SendMessage(string methodName, object value) { foreach (var c in m_Components.OfType<MonoBehaviour>().ToList()) Engine.Call(c, methodName, value); }

        public static GameObject Find(string name)
        {
            // Only an exact name matches; Unity's Find also accepts a slash-separated path through
            // the hierarchy.
            return Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
    }
}
