/*
 * Shows one passive card in the upgrade choice and applies its effect when submitted. On Start the
 * card registers in activePassiveList, shows the asset's icon and name, and enables interaction
 * after a delay. Selecting the card shows its description, and submitting adds it to the active
 * upgrades, adjusts health and combo, clears the cards and resumes the upgrade flow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
public class PassiveUI : MonoBehaviour, ISelectHandler, ISubmitHandler
{
    public PassiveCards passiveCardstats;
    public TMP_Text cardName;
    [SerializeField]
    private EffectSoundBank _clickSound;
    private bool _canInteract;
    void Start()
    {
        SingletonBehaviour<PassiveManager>.Instance.activePassiveList.Add(gameObject);
        GetComponent<Image>().sprite = passiveCardstats.passiveIcon;
        // Shows the ScriptableObject's asset name rather than a separate field.
        cardName.text = passiveCardstats.name;
        StartCoroutine(ActivateCard());
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (_canInteract)
        {
            SingletonBehaviour<PassiveManager>.Instance.activePassiveUpgrades.Add(passiveCardstats);
            // The extra health is added before CalculateHeroMaxHealth, so the recalculated max and
            // the health bar include the bonus.
            SingletonBehaviour<UnitManager>.Instance.GetHero().Health.extraHealth += passiveCardstats.increaseMaxHealth;
            SingletonBehaviour<PassiveManager>.Instance.CalculateHeroMaxHealth();
            SingletonBehaviour<HealthBar>.Instance.UpdateHealthBar(SingletonBehaviour<UnitManager>.Instance.GetHero().Health.CurrentHealth, SingletonBehaviour<UnitManager>.Instance.GetHero().Health.maxHealth);
            SingletonBehaviour<PassiveManager>.Instance.SetComboMultiplier();
            if (!passiveCardstats.canRepeat)
            {
                SingletonBehaviour<PassiveManager>.Instance.passiveList.Remove(passiveCardstats);
            }
            SingletonBehaviour<PassiveManager>.Instance.RemovePassiveCards();
            // The coroutine runs on the Experience component, so it depends on that object's
            // lifetime rather than this card's.
            SingletonBehaviour<Experience>.Instance.StartCoroutine(SingletonBehaviour<Experience>.Instance.UnPauseUpgrade());
            if (passiveCardstats.increaseAmmoSupply > 0)
            {
                SingletonBehaviour<UpgradeManager>.Instance.IncreaseMaxAmmo(passiveCardstats.increaseAmmoSupply);
            }
            _clickSound.Play(transform.position);
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        SingletonBehaviour<PassiveManager>.Instance.cardDescription.text = passiveCardstats.description;
    }

    private IEnumerator ActivateCard()
    {
        // Realtime waiting ignores Time.timeScale, and submits in the first half second are
        // ignored.
        yield return new WaitForSecondsRealtime(0.5f);
        _canInteract = true;
    }
}
