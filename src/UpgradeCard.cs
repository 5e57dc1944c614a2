/*
 * One choice on the level-up screen: either a move to add or a passive effect chosen by
 * upgradeCardTypes. Setup fills the card's name, icon and description. Start registers the card
 * with UpgradeManager and enables input after half a second, and OnSubmit applies the choice. Most
 * choices end the pause through a coroutine on Experience. Purge and Swap instead hide the upgrade
 * screen and switch UpgradeManager into a move-picking state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UpgradeCard : MonoBehaviour, ISubmitHandler
{
    public CharacterMovementState moveSet;
    public GameObject moveSetCards;
    public Image iconPlaceHolder;

    [SerializeField] EffectSoundBank _clickSound;
    public TMP_Text cardName;
    public Sprite passiveIcon;
    public Ammo currentAmmo;

    /// <summary>
    /// Filled by Setup and sent to UpgradeManager whenever the card is selected.
    /// </summary>
    string _description = "";
    bool _canInteract = false;
    bool _hasBeenSelectedFirst = false;

    public enum UpgradeCardTypes { Move, FullHealth, Purge, Swap, ExtraXP, ExtraRerolls};
    public UpgradeCardTypes upgradeCardTypes;

    /// <summary>
    /// A non-null moveSet wins regardless of upgradeCardTypes. A Move card with no moveSet matches
    /// no branch and keeps its prefab text and icon.
    /// </summary>
    public void Setup()
    {
        Debug.Log("Setup " + (iconPlaceHolder != null) + " upgradeCardTypes " + upgradeCardTypes + " moveSet " + (moveSet != null));

        
        if (moveSet != null)
        {
            iconPlaceHolder.sprite = moveSet.icon;
            cardName.text = moveSet.moveName.ToUpper();
            _description = moveSet.moveDescription;
        }
        else if (upgradeCardTypes == UpgradeCardTypes.FullHealth)
        {
            cardName.text = "FULL HEALTH";
            iconPlaceHolder.sprite = passiveIcon;
            _description = "100% HEALTH";

        }
        else if (upgradeCardTypes == UpgradeCardTypes.ExtraXP)
        {
            cardName.text = "FAST TRACK";
            iconPlaceHolder.sprite = passiveIcon;
            _description = "DOUBLE XP GAINED FOR 2 MINUTES";

        }
        else if (upgradeCardTypes == UpgradeCardTypes.Purge)
        {
            cardName.text = "REMOVE MOVE";
            iconPlaceHolder.sprite = passiveIcon;
            _description = "CHOOSE A MOVE AND REMOVE IT";

        }
        else if (upgradeCardTypes == UpgradeCardTypes.Swap)
        {
            cardName.text = "SWAP MOVE";
            iconPlaceHolder.sprite = passiveIcon;
            _description = "SWAP THE POSITION OF TWO OF YOUR MOVES";
        }
        else if (upgradeCardTypes == UpgradeCardTypes.ExtraRerolls)
        {
            cardName.text = "EXTRA REROLLS";
            iconPlaceHolder.sprite = passiveIcon;
            _description = "GAIN 3 MORE REROLLS";

        }
    }

    void Start()
    {
        StartCoroutine(ActivateCard());
        
        // Every started card joins currentUpgradesList. Only a taken move card removes itself from
        // it.
        SingletonBehaviour<UpgradeManager>.Instance.currentUpgradesList.Add(this);

        // If IsFirstSelected ran before Start, the description is shown here once, after the card
        // has registered.
        if (_hasBeenSelectedFirst)
        {
            SingletonBehaviour<UpgradeManager>.Instance.SetCardDesciption(_description);
            _hasBeenSelectedFirst = false;
        }
    }

    public void IsSelected()
    {
        SingletonBehaviour<UpgradeManager>.Instance.SetCardDesciption(_description);
    }

    public void IsFirstSelected()
    {
        _hasBeenSelectedFirst = true;       
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // Submits within 0.5 real seconds of Start are ignored until ActivateCard sets this flag.
        if (_canInteract)
        {
            if (moveSet != null)
            {
                Transform movesListParent = SingletonBehaviour<UpgradeManager>.Instance.GetComponent<Transform>();
                // The hero's current move slot is read before the move is added and set back
                // afterwards, so the current slot stays the same.
                int openMoveSlot = SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.GetCurrentMoveListIndex();

                SingletonBehaviour<UpgradeManager>.Instance.movesList.Add(moveSet);                
                SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.SetMoveListIndexTo(openMoveSlot);
                SingletonBehaviour<UpgradeManager>.Instance.AddAmmo(moveSet, true);

                // This coroutine is started on Experience rather than on this card. The card is
                // destroyed below, and Unity stops coroutines owned by a destroyed object.
                SingletonBehaviour<Experience>.Instance.StartCoroutine(SingletonBehaviour<Experience>.Instance.UnPauseUpgrade());
                SingletonBehaviour<UpgradeManager>.Instance.currentUpgradesList.Remove(this);

                _clickSound.Play(transform.position);

                SingletonBehaviour<UpgradeManager>.Instance.ResetMoveListUI();
                SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates = UpgradeScreenStates.Normal;
                // Only the move branch destroys the card and removes it from the list. Max health
                // is recalculated after the move list changes.
                Destroy(gameObject);
                SingletonBehaviour<PassiveManager>.Instance.CalculateHeroMaxHealth();

            }
            else if (upgradeCardTypes == UpgradeCardTypes.FullHealth)
            {
                SingletonBehaviour<UnitManager>.Instance.GetHero().Health.Reset();

                SingletonBehaviour<Experience>.Instance.StartCoroutine(SingletonBehaviour<Experience>.Instance.UnPauseUpgrade());


                _clickSound.Play(transform.position);

            }
            else if (upgradeCardTypes == UpgradeCardTypes.ExtraXP)
            {
                // Doubling ends 121 seconds of game time from now. For example, if started at
                // Time.time 300, it lasts until 421.
                SingletonBehaviour<Experience>.Instance.DoubleXPUntil(Time.time + 2*60 + 1);
                SingletonBehaviour<Experience>.Instance.StartCoroutine(SingletonBehaviour<Experience>.Instance.UnPauseUpgrade());

                _clickSound.Play(transform.position);
            }
            else if (upgradeCardTypes == UpgradeCardTypes.Purge)
            {
                // The cards are cleared and the screen is hidden, but no unpause is started here.
                // The Purge state together with MoveUp(0) leaves control with UpgradeManager.
                SingletonBehaviour<UpgradeManager>.Instance.RemoveUpgradeCards();
                SingletonBehaviour<Experience>.Instance.upgradeScreen.SetActive(false);


                SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates = UpgradeScreenStates.Purge;

                SingletonBehaviour<UpgradeManager>.Instance.MoveUp(0);

                _clickSound.Play(transform.position);
            }
            else if (upgradeCardTypes == UpgradeCardTypes.Swap)
            {
                SingletonBehaviour<UpgradeManager>.Instance.RemoveUpgradeCards();
                SingletonBehaviour<Experience>.Instance.upgradeScreen.SetActive(false);

                SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates = UpgradeScreenStates.Swap;

                SingletonBehaviour<UpgradeManager>.Instance.MoveUp(0);

                _clickSound.Play(transform.position);
            }
            else if (upgradeCardTypes == UpgradeCardTypes.ExtraRerolls)
            {
                // Adds three rerolls to UpgradeManager's counter before unpausing.
                SingletonBehaviour<UpgradeManager>.Instance.numberOfReRolls += 3;
                SingletonBehaviour<Experience>.Instance.StartCoroutine(SingletonBehaviour<Experience>.Instance.UnPauseUpgrade());

                _clickSound.Play(transform.position);
            }
        }

    }

    IEnumerator ActivateCard()
    {
        // The wait uses real time, so it is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(0.5f);
        _canInteract = true;
    }
}
