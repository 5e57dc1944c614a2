// Stand-in for Unity UI (uGUI, UnityEngine.EventSystems): the event data passed to the UI handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            // Here a null event system gives null and ignores a set; Unity throws.
            get { return _eventSystem == null ? null : _eventSystem.currentSelectedGameObject; }
            set { _eventSystem?.SetSelectedGameObject(value, this); }
        }
    }

    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 moveVector { get; set; }

        public MoveDirection moveDir { get; set; }
    }
}
