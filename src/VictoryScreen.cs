/*
 * Hides the victory panel at start. StartVictory marks the win, calls the unlock and promotion
 * managers, shows the panel and selects _firstSelected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VictoryScreen : SingletonBehaviour<VictoryScreen>
{
    [SerializeField] GameObject _victoryScreen;
    [SerializeField] GameObject _firstSelected;

    bool _hasWon;

    public bool HasWon => _hasWon;

    void Start()
    {
        _victoryScreen.SetActive(false);
    }

    public void StartVictory()
    {
        _hasWon = true;
        SingletonBehaviour<UnlockManager>.Instance.UnlockTrophy();
        SingletonBehaviour<UnlockManager>.Instance.RaiseWage();
        SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();
        _victoryScreen.SetActive(true);
        // With no EventSystem in the scene this throws.
        FindObjectOfType<EventSystem>().SetSelectedGameObject(_firstSelected);
    }
}
