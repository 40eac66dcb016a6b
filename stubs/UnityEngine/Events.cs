// Stand-in for Unity's UnityEngine.Events (the engine does not run here): UnityAction delegates and
// UnityEvents holding listeners added at run time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() => listeners.Clear();

        protected void Add(Delegate d)
        {
            if (d != null)
                listeners.Add(d);
        }

        // A copy, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Snapshot() => listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
