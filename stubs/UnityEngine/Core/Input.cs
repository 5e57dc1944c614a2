// Stand-in for Unity (engine core): Input read from the keys and mouse the host holds or presses.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> _state = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        // Host: hold (true) or release (false) a key from the next frame on.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                _held.Add(key);
            }
            else
            {
                _held.Remove(key);
            }
        }

        // Host: the key is down during the next frame only (GetKeyDown true then), released after it.
        public static void PressKey(KeyCode key)
        {
            _pressed.Add(key);
        }

        internal static void BeginFrame()
        {
            HashSet<KeyCode> next = new HashSet<KeyCode>(_held);
            next.UnionWith(_pressed);
            _down.Clear();
            foreach (KeyCode k in next)
            {
                if (!_state.Contains(k) || _pressed.Contains(k))
                {
                    _down.Add(k);
                }
            }
            _pressed.Clear();
            _state = next;
        }

        internal static void ResetAll()
        {
            _held.Clear();
            _pressed.Clear();
            _state.Clear();
            _down.Clear();
            mousePosition = new Vector3(0f, 0f, 0f);
        }

        public static bool GetKey(KeyCode key)
        {
            return _state.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }
    }
}
