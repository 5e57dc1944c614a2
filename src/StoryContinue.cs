/*
 * Advances a story panel. ContinueStory shows nextStory, gives focus to a control inside it, and
 * then hides this panel. EndGame enables a QuitScreen on the same object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoryContinue : MonoBehaviour
{
    /// <summary>
    /// JobStory also reads this field and hides it when returning to the main choices.
    /// </summary>
    public GameObject nextStory;

    private EventSystem _eventSystem;

    [SerializeField]
    private bool _isYes;


    // Start is called before the first frame update
    void Start()
    {
        _eventSystem = FindObjectOfType<EventSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ContinueStory() {
        nextStory.SetActive(true);
        // On the yes path, focus goes to the first TMP_InputField child instead of a Button.
        if (!_isYes) {
            GameObject select = nextStory.GetComponentInChildren<Button>().gameObject;

            _eventSystem.SetSelectedGameObject(select);
            _eventSystem.firstSelectedGameObject = select;
        } else {
            GameObject select = nextStory.GetComponentInChildren<TMP_InputField>().gameObject;

            _eventSystem.SetSelectedGameObject(select);
            _eventSystem.firstSelectedGameObject = select;

        }
        // This panel is hidden only after nextStory is active and focus has been set.
        gameObject.SetActive(false);

    }


    public void EndGame() {
        GetComponent<QuitScreen>().enabled = true;
    }
}
