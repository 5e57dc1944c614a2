/*
 * Runs the end-of-run screen. Start hides the screen and every card button. GameOverSetup, a
 * coroutine, slows time, shows the screen with the promotion count, and then reveals one set of
 * cards and gives it controller focus. The buttons are chosen by position: 0 and 3 for the intro,
 * only 2 when something new is unlocked, and otherwise 0 and 1. Cards that are not shown are
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameOverUI : MonoBehaviour {

    public GameObject gameoverScreen;

    public TMP_Text promotionLevel;

    [SerializeField]
    private GameObject[] buttons;

    private EventSystem eventSystem;

    public bool hasEnded;

    [SerializeField]
    private bool isIntro;
    // Use this for initialization
    void Start () {
        // Resets promotion when the scene starts, before GameOver reads promotionLevel.
        SingletonBehaviour<PlayerPromotion>.Instance.ResetPromotion();
        gameoverScreen.SetActive(false);
        eventSystem = FindObjectOfType<EventSystem>();

        for(int i = 0; i < buttons.Length; i++) {
            buttons[i].SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void GameOver() {

        gameoverScreen.SetActive(true);
        promotionLevel.text ="YOU GOT " +  SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel.ToString()+" PROMOTIONS";

        SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();

        hasEnded = true;
    }

    public IEnumerator GameOverSetup() {
        SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(0.02f);
        // Uses a realtime wait because time is heading toward a scale of 0.02, where a scaled
        // 2-second wait would last about 100 real seconds.
        yield return new WaitForSecondsRealtime(2);
        GameOver();
        yield return new WaitForSecondsRealtime(0.5f);
        SingletonBehaviour<UpgradeManager>.Instance.SwitchOffMoves();

        if (isIntro) {
            buttons[0].SetActive(true);
            buttons[3].SetActive(true);

            buttons[0].GetComponent<Cards>().StartCoroutine(buttons[0].GetComponent<Cards>().SwitchOnCard());
            buttons[3].GetComponent<Cards>().StartCoroutine(buttons[3].GetComponent<Cards>().SwitchOnCard());
            Destroy(buttons[2]);
            Destroy(buttons[1]);

            // Sets both the remembered selection and the current one, so keyboard or gamepad
            // navigation starts on this card.
            eventSystem.firstSelectedGameObject = buttons[0];
            eventSystem.SetSelectedGameObject(buttons[0]);
        } else if (SingletonBehaviour<UnlockManager>.Instance.CheckIfSomethingNewIsUnlocked()) {
            Destroy(buttons[0]);
            Destroy(buttons[1]);
            Destroy(buttons[3]);

            buttons[2].SetActive(true);

            buttons[2].GetComponent<Cards>().StartCoroutine(buttons[2].GetComponent<Cards>().SwitchOnCard());

            eventSystem.firstSelectedGameObject = buttons[2];
            eventSystem.SetSelectedGameObject(buttons[2]);
        } else {

            buttons[0].SetActive(true);
            buttons[1].SetActive(true);

            buttons[0].GetComponent<Cards>().StartCoroutine(buttons[0].GetComponent<Cards>().SwitchOnCard());
            buttons[1].GetComponent<Cards>().StartCoroutine(buttons[1].GetComponent<Cards>().SwitchOnCard());
            Destroy(buttons[2]);
            Destroy(buttons[3]);

            eventSystem.firstSelectedGameObject = buttons[0];
            eventSystem.SetSelectedGameObject(buttons[0]);
        }
    }
}
