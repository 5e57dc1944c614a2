/*
 * Loads the configured scene whenever Escape is pressed during a frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EscQuit : MonoBehaviour
{
    [SerializeField] private SceneReference _nextScene;

    void Start()
    {
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _nextScene.Load();
        }
    }

    
}
