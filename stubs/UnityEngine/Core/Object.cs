// Stand-in for Unity (engine core): UnityEngine.Object with Unity's null rule, Destroy, Instantiate and Find*.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId = 1;
        int _instanceId = _nextId++;
        internal bool _destroyed;
        internal bool _destroyPending;
        string _name = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value ?? ""); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        public override string ToString()
        {
            return _destroyed ? "null" : name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o is null && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        static bool IsDead(Object o)
        {
            return o is null || o._destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (x is null && y is null)
            {
                return true;
            }
            if (x is null)
            {
                return y._destroyed;
            }
            if (y is null)
            {
                return x._destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsDead(exists);
        }

        // Destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsDead(obj))
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        internal virtual void DestroyNow()
        {
            _destroyed = true;
            _version++;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null)
            {
                return;
            }
            go.transform.root.gameObject.MarkDontDestroyOnLoad();
        }

        // Find

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Enumerate(typeof(T), false))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            Object[] found = Enumerate(typeof(T), includeInactive);
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }

        internal static int _version;
        static readonly Dictionary<(Type, bool), (int version, Object[] found)> _findCache = new Dictionary<(Type, bool), (int, Object[])>();

        static Object[] Enumerate(Type type, bool includeInactive)
        {
            if (_findCache.TryGetValue((type, includeInactive), out var cached) && cached.version == _version)
            {
                return cached.found;
            }
            List<Object> list = new List<Object>();
            // When T is Object itself this test is false, so only components are returned and
            // never a GameObject, unlike Unity, whose FindObjectsOfType for Object also returns
            // the loaded GameObjects.
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in GameObject._all)
                {
                    if (!go._destroyed && (includeInactive || go.activeInHierarchy))
                    {
                        list.Add(go);
                    }
                }
            }
            else
            {
                foreach (Component c in Component._all)
                {
                    if (!c._destroyed && type.IsInstanceOfType(c) && (includeInactive || c._gameObject.activeInHierarchy))
                    {
                        list.Add(c);
                    }
                }
            }
            Object[] found = list.ToArray();
            _findCache[(type, includeInactive)] = (_version, found);
            return found;
        }

        // Instantiate

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy._instanceId = _nextId++;
            copy._destroyed = false;
            copy._destroyPending = false;
            return copy;
        }
    }
}
