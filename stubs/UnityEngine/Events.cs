// Stand-in for the Unity engine's UnityEngine.Events: UnityAction delegates and the UnityEvent types.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Holds the listeners added at run time; there are no persistent (scene-wired) calls.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        /// <summary>Removes every added listener with the same target and method.</summary>
        protected void RemoveCall(Delegate call)
        {
            if (call != null)
            {
                listeners.RemoveAll(d => d.Equals(call));
            }
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>Calls a snapshot of the listeners, in the order added; a listener that throws is logged and the rest still run.</summary>
        protected void InvokeAll(Action<Delegate> call)
        {
            foreach (Delegate listener in listeners.ToArray())
            {
                try
                {
                    call(listener);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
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
            InvokeAll(d => ((UnityAction)d)());
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(d => ((UnityAction<T0>)d)(arg0));
        }
    }
}
