// Stand-in for Unity (engine core): MonoBehaviour with coroutines and Invoke, driven by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _started;
        internal int _order;
        internal int _sequence;
        internal Action _update;
        internal Action _fixedUpdate;
        internal Action _lateUpdate;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Only the IEnumerator overload exists here; Unity can also start a coroutine by
            // method name.
            if (routine == null)
            {
                return null;
            }
            if (_destroyed || _gameObject == null || !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            _coroutines.Add(c);
            PlayerLoop.AddCoroutine(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            // Only the Coroutine overload exists here; Unity can also stop a coroutine by its
            // IEnumerator or by method name.
            if (routine != null && routine._owner == this)
            {
                routine.Stop();
                _coroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                c.Stop();
            }
            _coroutines.Clear();
        }

        // Invoke

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            PlayerLoop.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.CancelInvokes(this, methodName);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.AfterCreated();
            return so;
        }

        internal void AfterCreated()
        {
            Messages.Call(this, "Awake");
            Messages.Call(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
            {
                return;
            }
            Messages.Call(this, "OnDisable");
            Messages.Call(this, "OnDestroy");
            _destroyed = true;
        }
    }
}
