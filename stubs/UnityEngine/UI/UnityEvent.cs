// Stand-in for Unity's UI system (UnityEngine.Events): UnityAction delegates and UnityEvent (no argument or one) with
// listeners added at run time (no serialized listeners). Invoke calls every listener in the order
// added; a listener added or removed while the event runs takes effect from the next Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>The listener list shared by every UnityEvent arity.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            // Removes every registration of the same target and method, as Unity does.
            m_Calls.RemoveAll(d => d.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        /// <summary>A copy, so listeners changed while the event runs do not disturb this call.</summary>
        protected Delegate[] Calls()
        {
            return m_Calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
