// Stand-in for Unity engine (UnityEngine.Events): UnityEvent keeps its listeners and calls them on Invoke.
// Listeners added by code are runtime ones, as in Unity: Instantiate does not copy them into the clone.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _calls = new List<Delegate>();

        internal void Add(Delegate call)
        {
            _calls.Add(call);
        }

        internal void Remove(Delegate call)
        {
            _calls.Remove(call);
        }

        // Like Unity, a listener whose target object was destroyed is skipped.
        internal List<T> Calls<T>() where T : Delegate
        {
            List<T> calls = new List<T>();
            foreach (Delegate d in _calls.ToArray())
            {
                if (!(d.Target is Object o && o == null))
                {
                    calls.Add((T)d);
                }
            }
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls<UnityAction>())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls<UnityAction<T0>>())
            {
                call(arg0);
            }
        }
    }
}
