// Stand-in for Unity UI (uGUI, UnityEngine.EventSystems): StandaloneInputModule turns arrow keys into Move and submit keys into Submit on the EventSystem.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : UIBehaviour
    {
        public KeyCode[] submitKeys = { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Z };

        private void Update()
        {
            EventSystem system = GetComponent<EventSystem>();
            if (system == null || !system.isActiveAndEnabled)
            {
                return;
            }
            int dx = (Input.GetKeyDown(KeyCode.RightArrow) ? 1 : 0) - (Input.GetKeyDown(KeyCode.LeftArrow) ? 1 : 0);
            int dy = (Input.GetKeyDown(KeyCode.UpArrow) ? 1 : 0) - (Input.GetKeyDown(KeyCode.DownArrow) ? 1 : 0);
            if (dx != 0 || dy != 0)
            {
                system.Move(dx, dy);
            }
            foreach (KeyCode key in submitKeys)
            {
                if (Input.GetKeyDown(key))
                {
                    system.Submit();
                    break;
                }
            }
        }
    }
}
