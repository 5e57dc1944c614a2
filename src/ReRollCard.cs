/*
 * Handles the reroll card in the upgrade choice. It shows the remaining rerolls and accepts
 * submission after 0.4 realtime seconds. A submit asks UpgradeManager and PassiveManager to reroll
 * and plays a sound at the camera.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
public class ReRollCard : MonoBehaviour, ISubmitHandler
{
    [SerializeField]
    private TMP_Text reRollNumber;
    [SerializeField]
    private EffectSoundBank rerollSound;
    private bool _canInteract;
    void Start()
    {
        // The count is read only once, at Start.
        reRollNumber.text = SingletonBehaviour<UpgradeManager>.Instance.numberOfReRolls.ToString();
        StartCoroutine(ActivateCard());
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (_canInteract)
        {
            SingletonBehaviour<UpgradeManager>.Instance.ReRoll();
            SingletonBehaviour<PassiveManager>.Instance.PerformReroll();
            rerollSound.Play(Camera.main.transform.position);
        }
    }

    public void IsSelected()
    {
        // Sets the shared card description shown while this card is selected.
        SingletonBehaviour<UpgradeManager>.Instance.SetCardDesciption("Reroll for 3 new options");
    }

    private IEnumerator ActivateCard()
    {
        yield return new WaitForSecondsRealtime(0.4f);
        _canInteract = true;
    }
}
