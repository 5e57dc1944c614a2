/*
 * Handles submitting a game-over menu button. A quit button closes the application and does
 * nothing else. Any other button restores normal time and loads the next scene. Unless the button
 * is flagged as archetype, it first saves and resets promotion and clears progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameOverButton : MonoBehaviour,ISubmitHandler {

    [SerializeField]
    private bool isArchetype;

    [SerializeField]
    private SceneReference _nextScene;


    private OfficeArchitype _currentArchetype;

    [SerializeField]
    private bool isQuitButton;
	// Use this for initialization
	void Start () {
        // Read at Start, before any OnSubmit clears progress, so the value can be saved back after
        // ClearProgress.
        _currentArchetype = GameProgressManager.CurrentGameState.architype;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnSubmit(BaseEventData eventData) {
        if (isQuitButton) {
            Application.Quit();
            return;
        }
        Time.timeScale = 1f;
        // The fixed step follows the time scale: with timeScale 1 it becomes 0.01 seconds.
        Time.fixedDeltaTime = 0.01f * Time.timeScale;
        if (!isArchetype) {
            SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();
            SingletonBehaviour<PlayerPromotion>.Instance.ResetPromotion();
            SingletonBehaviour<GameProgressManager>.Instance.ClearProgress();
            SingletonBehaviour<GameProgressManager>.Instance.SaveArchitype(_currentArchetype);
        }
        _nextScene.Load(LoadSceneMode.Single);
    }
}
