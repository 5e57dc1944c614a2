// Stand-in for Unity (engine core): Awake / OnEnable / OnDisable / OnDestroy sequencing on add, activation and destroy.
namespace UnityEngine
{
    internal static class Lifecycle
    {
        public static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.Register(mb);
            }
            if (c._gameObject.activeInHierarchy)
            {
                Awaken(c);
                if (!c._destroyed && c.IsEnabledFlag && c._gameObject.activeInHierarchy)
                {
                    Enable(c);
                }
            }
        }

        static void Awaken(Component c)
        {
            if (c._awoken)
            {
                return;
            }
            c._awoken = true;
            if (c is MonoBehaviour mb)
            {
                Messages.Call(mb, "Awake");
            }
        }

        public static void Activate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c._destroyed)
                {
                    continue;
                }
                Awaken(c);
                if (!c._destroyed && c.IsEnabledFlag && go.activeInHierarchy)
                {
                    Enable(c);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf && go.activeInHierarchy)
                {
                    Activate(child._gameObject);
                }
            }
        }

        public static void Deactivate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                {
                    Deactivate(child._gameObject);
                }
            }
        }

        public static void Enable(Component c)
        {
            if (c._live || c._destroyed)
            {
                return;
            }
            Awaken(c);
            if (c._live || c._destroyed)
            {
                return;
            }
            c._live = true;
            if (c is MonoBehaviour mb)
            {
                Messages.Call(mb, "OnEnable");
                if (!mb._started)
                {
                    PlayerLoop.QueueStart(mb);
                }
            }
            c.OnComponentEnabled();
        }

        public static void Disable(Component c)
        {
            if (!c._live)
            {
                return;
            }
            c._live = false;
            if (c is MonoBehaviour mb)
            {
                Messages.Call(mb, "OnDisable");
            }
            c.OnComponentDisabled();
        }

        public static void BeforeComponentDestroyed(Component c)
        {
            Disable(c);
            RunOnDestroy(c);
        }

        public static void RunOnDestroy(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (mb._awoken)
                {
                    Messages.Call(mb, "OnDestroy");
                }
            }
        }
    }
}
