// Stand-in for Unity UI (uGUI, UnityEngine.EventSystems): EventSystem keeps the selected object and sends it select, deselect, submit and move events.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        [SerializeField] private GameObject m_FirstSelected;
        private GameObject _currentSelected;
        private bool _selecting;

        public static EventSystem current
        {
            get
            {
                _systems.RemoveAll(s => s == null);
                return _systems.Count > 0 ? _systems[0] : null;
            }
            set
            {
                // Any system, even one never enabled, is moved to the front here; Unity logs an
                // error for an unknown system and leaves the list unchanged.
                _systems.Remove(value);
                if (value != null)
                {
                    _systems.Insert(0, value);
                }
            }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject => _currentSelected;

        protected virtual void OnEnable()
        {
            if (!_systems.Contains(this))
            {
                _systems.Add(this);
            }
            SelectFirstIfNone();
        }

        protected virtual void OnDisable()
        {
            _systems.Remove(this);
        }

        protected virtual void Start()
        {
            SelectFirstIfNone();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == _currentSelected)
            {
                return;
            }
            _selecting = true;
            try
            {
                Execute<IDeselectHandler>(_currentSelected, h => h.OnDeselect(pointer));
                _currentSelected = selected;
                Execute<ISelectHandler>(_currentSelected, h => h.OnSelect(pointer));
            }
            finally
            {
                _selecting = false;
            }
        }

        // Host: the submit button was pressed; OnSubmit goes to the selected object (a Button invokes its onClick).
        public bool Submit()
        {
            return Execute<ISubmitHandler>(_currentSelected, h => h.OnSubmit(new BaseEventData(this)));
        }

        // Host: a navigation key was pressed (dx, dy in -1..1, y up); selects the nearest Selectable that way.
        public bool Move(int dx, int dy)
        {
            if (_currentSelected == null || !_currentSelected.activeInHierarchy)
            {
                if (m_FirstSelected == null || !m_FirstSelected.activeInHierarchy)
                {
                    return false;
                }
                SetSelectedGameObject(m_FirstSelected);
                return true;
            }
            AxisEventData data = new AxisEventData(this);
            data.moveVector = new Vector2(dx, dy);
            data.moveDir = dx < 0 ? MoveDirection.Left : dx > 0 ? MoveDirection.Right
                : dy > 0 ? MoveDirection.Up : dy < 0 ? MoveDirection.Down : MoveDirection.None;
            if (data.moveDir == MoveDirection.None)
            {
                return false;
            }
            GameObject before = _currentSelected;
            if (!Execute<IMoveHandler>(before, h => h.OnMove(data)))
            {
                Selectable next = Selectable.FindFrom(before.transform, null, new Vector3(dx, dy, 0f));
                if (next != null)
                {
                    SetSelectedGameObject(next.gameObject, data);
                }
            }
            return _currentSelected != before;
        }

        private void SelectFirstIfNone()
        {
            if (_currentSelected == null && m_FirstSelected != null && !_selecting)
            {
                SetSelectedGameObject(m_FirstSelected);
            }
        }

        // Unity's ExecuteEvents: every active and enabled handler component of an active GameObject gets the event.
        internal static bool Execute<T>(GameObject target, Action<T> handler) where T : class
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            bool any = false;
            foreach (Component c in target.GetComponents<Component>())
            {
                T h = c as T;
                if (h == null || c == null || (c is Behaviour b && !b.isActiveAndEnabled))
                {
                    continue;
                }
                // A handler's exception reaches the caller here, unlike Unity's ExecuteEvents,
                // which logs it and moves on to the next handler.
                handler(h);
                any = true;
            }
            return any;
        }

        public override string ToString()
        {
            return "Selected: " + (_currentSelected == null ? "none" : _currentSelected.name);
        }
    }
}
