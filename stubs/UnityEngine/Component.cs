// Stand-in for Unity's Component, Behaviour and MonoBehaviour (the engine does not run here):
// components live on a GameObject; behaviours can be enabled (OnEnable/OnDisable); MonoBehaviours
// get the engine's messages (Awake, Start, Update, ...) by name, coroutines and Invoke.
using System;
using System.Collections;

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

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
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

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }
}
