// Stand-in for Unity (engine core): Component and Behaviour, with the add/enable/destroy hooks other stand-ins use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal static readonly List<Component> _all = new List<Component>();
        internal GameObject _gameObject;
        internal bool _awoken;
        internal bool _live;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;

        internal override string GetName()
        {
            return _gameObject != null ? _gameObject.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (_gameObject != null)
            {
                _gameObject.name = value;
            }
        }

        // Hooks for other stand-ins: after being added (fields already set when cloned, before Awake), after it is
        // destroyed, and when it starts or stops being enabled and active in the hierarchy.
        internal virtual void OnComponentAdded()
        {
        }

        internal virtual void OnComponentDestroyed()
        {
        }

        internal virtual void OnComponentEnabled()
        {
        }

        internal virtual void OnComponentDisabled()
        {
        }

        internal virtual bool IsEnabledFlag => true;

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>(false);
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
            {
                return;
            }
            if (this is Transform)
            {
                if (!_gameObject._destroyed)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
            }
            else
            {
                Lifecycle.BeforeComponentDestroyed(this);
            }
            _destroyed = true;
            _gameObject?._components.Remove(this);
            _all.Remove(this);
            _version++;
            OnComponentDestroyed();
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (_gameObject != null && !_destroyed && _gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Lifecycle.Enable(this);
                    }
                    else
                    {
                        Lifecycle.Disable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy;

        internal override bool IsEnabledFlag => _enabled;
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
