// Stand-in for InControl (Gallant Games): no gamepad is ever connected, so InputManager.Devices is empty.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    public class InputDevice
    {
    }

    public class InputManager
    {
        private static readonly ReadOnlyCollection<InputDevice> _devices = new ReadOnlyCollection<InputDevice>(new List<InputDevice>());

        public static ReadOnlyCollection<InputDevice> Devices => _devices;
    }
}
