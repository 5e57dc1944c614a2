/*
 * Escape toggles a pause screen that freezes time, shows the cursor, focuses the main menu button
 * and switches moves off; toggling again reverses these steps and makes moves selectable again.
 * Escape is ignored while the upgrade menu reports it is open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class PauseMenu : SingletonBehaviour<PauseMenu>
{
    [SerializeField]
    private GameObject _pauseMenuScreen;
    [SerializeField]
    private GameObject _mainMenuButton;
    public bool isPaused;
    private EventSystem _eventSystem;
    void Start()
    {
        _eventSystem = FindObjectOfType<EventSystem>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !SingletonBehaviour<PauseMenuContoller>.Instance.isMenuOpen) TogglePauseMenu();
    }

    public void TogglePauseMenu()
    {
        // Cursor visibility follows the pause flag directly, so it always flips with each toggle.
        isPaused = !isPaused;
        Cursor.visible = isPaused;
        Debug.Log("Cursor visible " + isPaused);
        if (isPaused)
        {
            _pauseMenuScreen.SetActive(true);
            _eventSystem.SetSelectedGameObject(_mainMenuButton);
            _eventSystem.firstSelectedGameObject = _mainMenuButton;
            SingletonBehaviour<TimeManager>.Instance.FreezeTime();
            SingletonBehaviour<UpgradeManager>.Instance.SwitchOffMoves();
        }
        else
        {
            SingletonBehaviour<TimeManager>.Instance.UnfreezeTime();
            _pauseMenuScreen.SetActive(false);
            SingletonBehaviour<UpgradeManager>.Instance.SetSelectableMoves();
        }
    }
}
