/*
 * Opens and closes the level-up menu and slows time to 0.02 while it is open. The promotion level
 * picks what is shown: passive cards, the mutation screen when a mutation is possible, or regular
 * upgrade cards. Closing restores time to 1, clears every card set and hides the screen.
 */
using UnityEngine;
public class PauseMenuContoller : SingletonBehaviour<PauseMenuContoller>
{
    UpgradeManager _upgradeManager;
    PassiveManager _passiveManager;
    MutateManager _mutateManager;
    GameObject _upgradeScreen;
    public bool isMenuOpen;
    void Start()
    {
        _upgradeManager = SingletonBehaviour<UpgradeManager>.Instance;
        _passiveManager = SingletonBehaviour<PassiveManager>.Instance;
        _mutateManager = SingletonBehaviour<MutateManager>.Instance;
        // The upgrade screen is the parent of the cards container, so showing it also shows any
        // cards dealt into it.
        _upgradeScreen = _upgradeManager.upgradeCardsParent.parent.gameObject;
    }

    public void ToggleMenu(bool menuIsOpen)
    {
        if (menuIsOpen)
        {
            if (SingletonBehaviour<SpecialAbilities>.HasInstance)
            {
                SingletonBehaviour<SpecialAbilities>.Instance.CancelAbilities();
            }
            SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(0.02f);
            isMenuOpen = true;
            SingletonBehaviour<UpgradeManager>.Instance.SetSelectableMoves();
            // && binds before ||, so passives are offered at levels 3, 7 and 11 and at multiples
            // of 3 above 13, such as 15 and 18. Other even levels above 0, such as 12, go to
            // mutation or upgrades, and remaining levels, such as 9, get upgrade cards.
            if (SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel > 13 && SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel % 3 == 0
                || SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel == 3
                || SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel == 7
                || SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel == 11)
            {
                _upgradeScreen.SetActive(true);
                _passiveManager.Choose3PassCardUpgrades();
            }
            else if (SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel % 2 == 0
                && SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel > 0)
            {
                SingletonBehaviour<UpgradeManager>.Instance.RemoveX();
                if (_mutateManager.CanMutate())
                {
                    _upgradeManager.MoveUp(-100);
                    _mutateManager.SetMutateScreen();
                }
                else
                {
                    _upgradeScreen.SetActive(true);
                    _upgradeManager.Choose3UpgradeCards(false);
                    _upgradeManager.MoveDown();
                }
            }
            else
            {
                SingletonBehaviour<UpgradeManager>.Instance.RemoveX();
                _upgradeScreen.SetActive(true);
                _upgradeManager.Choose3UpgradeCards(false);
                _upgradeManager.MoveDown();
            }
        }
        else
        {
            // Closing clears the passive and upgrade cards, turns mutation off and refreshes its
            // screen before moves become selectable again.
            SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(1);
            SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates = UpgradeScreenStates.Normal;
            _upgradeManager.RemoveUpgradeCards();
            _passiveManager.RemovePassiveCards();
            _mutateManager.isMutation = false;
            _mutateManager.SetMutateScreen();
            _upgradeScreen.SetActive(false);
            _upgradeManager.MoveDown();
            SingletonBehaviour<UpgradeManager>.Instance.SetSelectableMoves();
            // Cleared last, so Escape pausing stays blocked until the menu teardown has finished.
            isMenuOpen = false;
        }
    }
}
