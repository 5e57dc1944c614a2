/*
 * Makes the assigned object the event system's first and current selection when the scene starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectFirstButton : MonoBehaviour
{
    [SerializeField] private GameObject _firstSelected;
    
    void Start()
    {
        EventSystem eventSystem = FindObjectOfType<EventSystem>();
        // Setting both fields makes keyboard and gamepad navigation start at this object.
        eventSystem.firstSelectedGameObject = _firstSelected;
        eventSystem.SetSelectedGameObject(_firstSelected);
    }
}
