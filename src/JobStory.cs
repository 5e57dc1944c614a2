/*
 * Drives a yes/no story choice. Each SelectNo hides the main choices and shows the next
 * no-scenario in order, focusing its first button. ContinueToApplication hides every scenario and
 * any follow-up panel named by its StoryContinue, then moves focus back to the yes button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JobStory : MonoBehaviour
{

    [SerializeField]
    private GameObject[] _noScenarios;

    [SerializeField]
    private GameObject _mainChoices;

    [SerializeField]
    private GameObject _yesButton;

    /// <summary>
    /// Index of the scenario that the next SelectNo shows. It only grows, so once it passes the
    /// last index, SelectNo hides every scenario.
    /// </summary>
    private int _currentNoNumber = 0;

    private EventSystem _eventSystem;

    // Start is called before the first frame update
    void Start()
    {
        _eventSystem = FindObjectOfType<EventSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SelectNo() {

        _eventSystem.SetSelectedGameObject(null);

        for (int i = 0; i < _noScenarios.Length; i++) {

            if(i == _currentNoNumber) {
                _noScenarios[i].SetActive(true);


                // Takes the first Button among the scenario's children, so the order of the
                // children decides which button gets focus.
                GameObject select = _noScenarios[i].GetComponentInChildren<Button>().gameObject;

                _eventSystem.SetSelectedGameObject(select);
                _eventSystem.firstSelectedGameObject = select;
            } else {
                _noScenarios[i].SetActive(false);
            }

        }

        _mainChoices.SetActive(false);
        _currentNoNumber++;
    }

   
    public void ContinueToApplication() {
        for (int i = 0; i < _noScenarios.Length; i++) {

            _noScenarios[i].SetActive(false);

            // Every scenario needs a StoryContinue component; its nextStory may be null.
            if (_noScenarios[i].GetComponent<StoryContinue>().nextStory != null) {
                _noScenarios[i].GetComponent<StoryContinue>().nextStory.SetActive(false);
            }
        }

        _mainChoices.SetActive(true);

        _eventSystem.SetSelectedGameObject(null);
        _eventSystem.SetSelectedGameObject(_yesButton);
        _eventSystem.firstSelectedGameObject = _yesButton;
    }
}
