// Stand-in for Unity UI (uGUI): Selectable, a UI element the EventSystem can select and navigate to by position.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IMoveHandler
    {
        private static readonly List<Selectable> _enabledSelectables = new List<Selectable>();

        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                EventSystem system = EventSystem.current;
                if (!value && system != null && system.currentSelectedGameObject == gameObject)
                {
                    system.SetSelectedGameObject(null);
                }
            }
        }

        protected virtual void OnEnable()
        {
            if (!_enabledSelectables.Contains(this))
            {
                _enabledSelectables.Add(this);
            }
        }

        protected virtual void OnDisable()
        {
            _enabledSelectables.Remove(this);
        }

        public virtual bool IsInteractable()
        {
            // Only the flag counts here; Unity also returns false while a parent CanvasGroup
            // disallows interaction.
            return m_Interactable;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            // Here the direction comes from moveVector and navigation is always automatic; Unity
            // picks by moveDir and honours the Navigation mode, including explicit targets and
            // None.
            Selectable next = FindSelectable(new Vector3(eventData.moveVector.x, eventData.moveVector.y, 0f));
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
            }
        }

        public Selectable FindSelectable(Vector3 dir)
        {
            return FindFrom(transform, this, dir);
        }

        // Unity's scoring: the enabled, interactable Selectable most in that direction and nearest wins.
        // Selectables laid on the very same spot (no layout here) are stepped through in sibling order instead.
        internal static Selectable FindFrom(Transform from, Selectable self, Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 pos = from.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            List<Selectable> stacked = new List<Selectable>();
            foreach (Selectable s in _enabledSelectables.ToArray())
            {
                if (s == null || s == self || s.gameObject == from.gameObject || !s.isActiveAndEnabled || !s.IsInteractable())
                {
                    continue;
                }
                // Distances are between transform positions here; Unity measures from this
                // element's rect edge to each candidate's rect centre.
                Vector3 v = s.transform.position - pos;
                if (v.sqrMagnitude < 1e-6f)
                {
                    stacked.Add(s);
                    continue;
                }
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / v.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = s;
                }
            }
            if (best == null)
            {
                best = NextSibling(from, stacked, dir.x > 0f || dir.y < 0f ? 1 : -1);
            }
            return best;
        }

        private static Selectable NextSibling(Transform from, List<Selectable> stacked, int step)
        {
            int mine = from.GetSiblingIndex();
            Selectable best = null;
            int bestIndex = 0;
            foreach (Selectable s in stacked)
            {
                if (s.transform.parent != from.parent)
                {
                    continue;
                }
                int index = s.transform.GetSiblingIndex();
                if ((index - mine) * step > 0 && (best == null || (index - bestIndex) * step < 0))
                {
                    best = s;
                    bestIndex = index;
                }
            }
            return best;
        }
    }
}
