// Stand-in for Unity's UnityEvent and UnityAction (UnityEngine.Events): persistent listeners (the inspector's: Instantiate copies them onto the clone) run before runtime ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        List<Delegate> m_PersistentCalls = new List<Delegate>();
        [NonSerialized] List<Delegate> m_Calls = new List<Delegate>();

        protected void Add(Delegate call, bool persistent)
        {
            (persistent ? m_PersistentCalls : m_Calls).Add(call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        protected List<Delegate> Listeners()
        {
            var list = new List<Delegate>(m_PersistentCalls);
            list.AddRange(m_Calls);
            list.RemoveAll(c => c.Target is Object target && target == null);
            return list;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call, false);
        }

        public void AddPersistentListener(UnityAction call)
        {
            Add(call, true);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Listeners())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call, false);
        }

        public void AddPersistentListener(UnityAction<T0> call)
        {
            Add(call, true);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Listeners())
                call(arg0);
        }
    }
}
