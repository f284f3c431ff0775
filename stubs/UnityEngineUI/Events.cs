// Stand-in for the engine's events (UnityEngine.Events): action delegates and events holding runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Holds runtime listeners only. The engine's events also keep persistent calls set in the
    /// inspector, but here Invoke runs only the listeners added in code.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so a copied event starts without them.
        [NonSerialized]
        private List<Delegate> m_Calls;

        protected void AddCall(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            if (m_Calls == null)
            {
                m_Calls = new List<Delegate>();
            }
            m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (m_Calls != null)
            {
                m_Calls.RemoveAll(c => c.Equals(call));
            }
        }

        // A copy, so listeners may add or remove listeners while the event runs.
        protected Delegate[] GetCalls()
        {
            return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            if (m_Calls != null)
            {
                m_Calls.Clear();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in GetCalls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in GetCalls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
