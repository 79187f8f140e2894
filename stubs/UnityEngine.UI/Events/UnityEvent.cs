// Stand-in for Unity's UnityEvent and UnityAction (UnityEngine.Events): persistent listeners (the inspector's, with the object argument it may give them: Instantiate copies them onto the clone) run before runtime ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        List<object> m_PersistentCalls = new List<object>();
        [NonSerialized] List<Delegate> m_Calls = new List<Delegate>();

        protected void Add(Delegate call, bool persistent)
        {
            if (persistent) m_PersistentCalls.Add(call);
            else m_Calls.Add(call);
        }

        /// <summary>
        /// The runtime UnityEvent in Unity has no such method; Unity's editor adds persistent
        /// listeners through UnityEventTools instead.
        /// </summary>
        public void AddPersistentListener(UnityAction call)
        {
            Add(call, true);
        }

        public void AddPersistentListener<A>(UnityAction<A> call, A argument) where A : Object
        {
            m_PersistentCalls.Add(new ObjectCall<A> { call = call, argument = argument });
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        protected List<object> Listeners()
        {
            var list = new List<object>(m_PersistentCalls);
            list.AddRange(m_Calls);
            list.RemoveAll(c => ((c as ObjectCall)?.Call ?? (Delegate)c).Target is Object target && target == null);
            return list;
        }

        protected static void Call(object call)
        {
            if (call is ObjectCall o) o.Invoke();
            else ((UnityAction)call)();
        }
    }

    abstract class ObjectCall
    {
        internal abstract Delegate Call { get; }

        internal abstract void Invoke();
    }

    [Serializable]
    sealed class ObjectCall<A> : ObjectCall where A : Object
    {
        internal UnityAction<A> call;
        internal A argument;

        internal override Delegate Call => call;

        internal override void Invoke() => call(argument);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call, false);
        }

        public void Invoke()
        {
            foreach (object call in Listeners())
                Call(call);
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
            foreach (object call in Listeners())
            {
                if (call is UnityAction<T0> action) action(arg0);
                else Call(call);
            }
        }
    }
}
