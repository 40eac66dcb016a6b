// Stand-in for Unity's UnityEngine.GameObject (the engine does not run here): a named object with
// components, a transform, a layer and an active state; GameObject.Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool isTemplate;
        [NonSerialized] internal string sceneName = "";

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public GameObject(string name)
        {
            m_name = name;
            // Each object here starts with a RectTransform, unlike Unity, where a new GameObject
            // gets a plain Transform unless a RectTransform is added to it.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            this.components.Add(m_transform);
            Engine.Register(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy)
                Engine.ActiveChanged(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType, true);

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in m_transform.Walk(includeInactive))
            {
                T t = go.GetComponent<T>();
                if (t != null)
                    return t;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (GameObject go in m_transform.Walk(includeInactive))
                list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options);

        // The first active object of that name (a path "a/b" walks down from an object named "a").
        public static GameObject Find(string name) => Engine.Find(name);
    }
}
