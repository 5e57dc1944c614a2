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
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static string inputString { get; private set; } = "";
        static string _typed = "";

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

        public static void SetMouseButton(int button, bool down)
        {
            SetKey(KeyCode.Mouse0 + button, down);
        }

        public static void PressMouseButton(int button)
        {
            PressKey(KeyCode.Mouse0 + button);
        }

        // Host: characters typed during the next frame (Input.inputString).
        public static void Type(string text)
        {
            _typed += text;
        }

        internal static void BeginFrame()
        {
            HashSet<KeyCode> next = new HashSet<KeyCode>(_held);
            next.UnionWith(_pressed);
            _down.Clear();
            _up.Clear();
            foreach (KeyCode k in next)
            {
                if (!_state.Contains(k) || _pressed.Contains(k))
                {
                    _down.Add(k);
                }
            }
            foreach (KeyCode k in _state)
            {
                if (!next.Contains(k))
                {
                    _up.Add(k);
                }
            }
            _pressed.Clear();
            _state = next;
            inputString = _typed;
            _typed = "";
        }

        internal static void ResetAll()
        {
            _held.Clear();
            _pressed.Clear();
            _state.Clear();
            _down.Clear();
            _up.Clear();
            inputString = "";
            _typed = "";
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

        public static bool GetKeyUp(KeyCode key)
        {
            return _up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return 0f;
        }

        public static bool GetButton(string buttonName)
        {
            return false;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return false;
        }

        public static bool anyKey => _state.Count > 0;
        public static bool anyKeyDown => _down.Count > 0;
    }
}
