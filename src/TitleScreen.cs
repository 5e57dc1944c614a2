/*
 * Loads the start scene, replacing the title scene, when Z or Space is pressed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour
{
    public SceneReference startScene;

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Space))
        {
            startScene.Load(LoadSceneMode.Single);
        }
    }
}
