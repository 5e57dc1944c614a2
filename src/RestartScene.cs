/*
 * Debug restart keys, active in the editor or with Left Control held. Backspace clears saved
 * progress and reloads the active scene. Delete saves progress and reloads it instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartScene : MonoBehaviour
{
    
    void Update()
    {
        // In the editor the Control key is not required.
        if ((Application.isEditor || Input.GetKey(KeyCode.LeftControl)) && (Input.GetKeyDown(KeyCode.Backspace)))
        {
            if (GameProgressManager.HasInstance)
                GameProgressManager.Instance.ClearProgress();

            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            
            Time.timeScale = 1.00f;
            // Half of 0.02 gives 0.01 s per physics step, which is 100 fixed updates per second.
            Time.fixedDeltaTime = 0.02f * 0.5f;
        }
        
        // Unlike Backspace, this saves progress first, so the reloaded scene keeps it.
        if ((Application.isEditor || Input.GetKey(KeyCode.LeftControl)) && (Input.GetKeyDown(KeyCode.Delete)))
        {
            // This line has no HasInstance check, so a GameProgressManager must exist when Delete
            // is used.
            GameProgressManager.Instance.SaveProgress();
            Debug.Log("RESTART SCENE " +" promotionLevel " + GameProgressManager.CurrentGameState.promotionLevel + " " +" promotionDoorLevel " + GameProgressManager.CurrentGameState.promotionDoorLevel );

            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            TimeManager.Instance.SnapTimeScaleTo(1.00f);
        }
    }
}
