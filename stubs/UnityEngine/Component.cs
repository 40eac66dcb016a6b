// Stand-in for Unity's Component, Behaviour and MonoBehaviour (the engine does not run here):
// components live on a GameObject; behaviours can be enabled (OnEnable/OnDisable); MonoBehaviours
// get the engine's messages (Awake, Start, Update, ...) by name, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.m_transform;

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : m_name; }
            set { if (m_gameObject != null) m_gameObject.name = value; else m_name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public bool CompareTag(string tag) => m_gameObject.tag == tag;

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public Component GetComponent(string type) => m_gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_gameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => m_gameObject.GetComponentInChildren(type, false);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_gameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_gameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_gameObject.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy && !destroyed;

        // Called by the engine when the behaviour starts or stops running (active and enabled).
        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool enableCalled;

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
    }
}
