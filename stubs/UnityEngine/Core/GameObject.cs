// Stand-in for Unity (engine core): GameObject with components, activation, tags, layers, scene and SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> _all = new List<GameObject>();
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal int _sceneHandle;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool forClone)
        {
            this.name = name;
            _sceneHandle = SceneManager.CurrentHandle;
            _transform = new Transform();
            AttachRaw(_transform);
            _all.Add(this);
        }

        internal void AttachRaw(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            Component._all.Add(c);
            _version++;
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (_transform._parent is null || _transform._parent._gameObject.activeInHierarchy);
        /// <summary>
        /// Any int is stored; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public string tag
        {
            get { return _tag; }
            // Any string is accepted as a tag here; Unity throws when the tag is not defined in
            // its tag manager.
            set { _tag = value ?? "Untagged"; }
        }

        public Scene scene => new Scene(_transform.root._gameObject._sceneHandle);

        public bool CompareTag(string tag)
        {
            // A plain string comparison; Unity also logs an error when the tag is not defined.
            return _tag == tag;
        }

        internal void MarkDontDestroyOnLoad()
        {
            _sceneHandle = SceneManager.DontDestroyHandle;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            _version++;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                Lifecycle.Activate(this);
            }
            else if (was && !now)
            {
                Lifecycle.Deactivate(this);
            }
        }

        // Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return ReplaceWithRectTransform();
            }
            // Components named by RequireComponent on the type are not added here; Unity adds them
            // along with this one.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachRaw(c);
            c.OnComponentAdded();
            Lifecycle.Added(c);
            return c;
        }

        RectTransform ReplaceWithRectTransform()
        {
            if (_transform is RectTransform existing)
            {
                return existing;
            }
            RectTransform rt = new RectTransform();
            rt.CopyFrom(_transform);
            rt._gameObject = this;
            _components[0] = rt;
            Component._all.Remove(_transform);
            Component._all.Add(rt);
            _transform._destroyed = true;
            _transform = rt;
            _version++;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            CollectOwn(list);
            return list.ToArray();
        }

        void CollectOwn<T>(List<T> list)
        {
            foreach (Component c in _components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default;
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in _transform._children)
            {
                T found = child._gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectOwn(list);
            foreach (Transform child in _transform._children)
            {
                child._gameObject.CollectChildren(list, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t._gameObject.activeInHierarchy)
                {
                    continue;
                }
                T found = t._gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        // Messages

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is ignored, so a message with no receiver is never reported;
            // Unity logs an error under RequireReceiver.
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._enabled && !mb._destroyed)
                {
                    Messages.Send(mb, methodName, value);
                }
            }
        }

        // Finding

        public static GameObject Find(string name)
        {
            foreach (GameObject go in _all)
            {
                if (!go._destroyed && go.activeInHierarchy && (go.name == name || PathMatches(go, name)))
                {
                    return go;
                }
            }
            return null;
        }

        static bool PathMatches(GameObject go, string path)
        {
            if (path.IndexOf('/') < 0)
            {
                return false;
            }
            string[] parts = path.Trim('/').Split('/');
            Transform t = go._transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t._gameObject.name != parts[i])
                {
                    return false;
                }
                t = t._parent;
            }
            return !path.StartsWith("/") || t == null;
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (wasActive)
            {
                Lifecycle.Deactivate(this);
            }
            DestroyContents();
            _transform.SetParentRaw(null);
        }

        void DestroyContents()
        {
            foreach (Component c in _components.ToArray())
            {
                if (!(c is Transform))
                {
                    Lifecycle.RunOnDestroy(c);
                }
            }
            foreach (Transform child in _transform._children.ToArray())
            {
                child._gameObject.DestroyContents();
            }
            _destroyed = true;
            foreach (Component c in _components.ToArray())
            {
                c._destroyed = true;
                Component._all.Remove(c);
                c.OnComponentDestroyed();
            }
            _all.Remove(this);
            _version++;
        }
    }
}
