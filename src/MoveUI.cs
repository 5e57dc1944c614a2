/*
 * Drives one move card on the upgrade and mutation screens, reading its ammo and its move from the
 * UpgradeManager lists at moveIndex. Start shows or hides the ammo bar and, after a short wait,
 * fills it and marks whether the hero can use the move. Selecting the card enlarges it and plays a
 * hover sound. Submitting it purges, swaps or mutates the move, depending on the current screen
 * state. Submission is ignored until SwitchOnCard has waited half a second and set _canInteract.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#pragma warning disable 0649
public class MoveUI : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler {

	public int moveIndex;

	/// <summary>
	/// Stops the card from scaling up twice and lets OnDeselect undo only what OnSelect did.
	/// </summary>
	private bool hasIncreased = false;
	public Transform ammoBar;
	public GameObject unavailableX;
    public Image moveImage;
    public float currentAmmo;
	public float maxAmmo;

    [SerializeField]
    public Color[] moveBackgroundUI;

	[SerializeField]
	private Gradient gradient;

    [SerializeField]
    private EffectSoundBank _hoverOverSound;
    [SerializeField]
    private EffectSoundBank _clickSound;

    [SerializeField]
    private EffectSoundBank _mutateHover;

    [SerializeField]
    private EffectSoundBank _mutateClick;

    [SerializeField]
    private GameObject cardBorder;

    [SerializeField]
    private Selectable _selectable;

    /// <summary>
    /// Stays false until SwitchOnCard finishes, so OnSubmit does nothing on a fresh card.
    /// </summary>
    private bool _canInteract;

    void Awake() {
		this.unavailableX.SetActive(false);

    }

    // Use this for initialization
    void Start () {

        // If this slot has no ammo entry, or its entry has a maximum of 0, the move has no ammo to
        // show.
        if(moveIndex >= SingletonBehaviour<UpgradeManager>.Instance.moveAmmo.Count ||  SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].maxAmmo == 0) {
            ammoBar.parent.gameObject.SetActive(false);
            return;
        }

        ammoBar.parent.gameObject.SetActive(true);

        StartCoroutine(SetAmmoBar());

    }

    public void OnSubmit(BaseEventData eventData) {
        if (_canInteract) {
            if (SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates == UpgradeScreenStates.Purge) {
                _clickSound.Play(transform.position);
                SingletonBehaviour<UpgradeManager>.Instance.PurgeMove(moveIndex);
            }
            if (SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates == UpgradeScreenStates.Swap) {
                // The first card submitted in swap state becomes swapMoves1, and a different card
                // becomes swapMoves2. Submitting the same card again adds nothing, and SwapMoves
                // runs on every submission either way.
                if (SingletonBehaviour<UpgradeManager>.Instance.swapMoves1 == null) {
                    SingletonBehaviour<UpgradeManager>.Instance.swapMoves1 = this.gameObject;
                    GetComponent<Image>().material = SingletonBehaviour<UpgradeManager>.Instance.selectedMaterial;
                } else if (SingletonBehaviour<UpgradeManager>.Instance.swapMoves1 != this.gameObject) {
                    SingletonBehaviour<UpgradeManager>.Instance.swapMoves2 = this.gameObject;
                    GetComponent<Image>().material = SingletonBehaviour<UpgradeManager>.Instance.selectedMaterial;
                }
                SingletonBehaviour<UpgradeManager>.Instance.SwapMoves();
                _clickSound.Play(transform.position);
            }
            // Mutation runs only for moves that have a combined move to turn into.
            if (SingletonBehaviour<MutateManager>.Instance.isMutation && SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex].combinedMove != null) {
                SingletonBehaviour<MutateManager>.Instance.MutateMove(moveIndex, this);

                _mutateClick.Play(transform.position);
            }


            cardBorder.SetActive(false);
        }
       
    }

    public void OnSelect(BaseEventData eventData) {
        // The card enlarges and plays the hover sound only once per selection, and only while an
        // upgrade state or mutation is active.
        if (!hasIncreased) {
            if (SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates != UpgradeScreenStates.None  || SingletonBehaviour<MutateManager>.Instance.isMutation) {
                transform.DOScale(1.25f, 0.0025f);
                hasIncreased = true;

                cardBorder.SetActive(true);

                if (SingletonBehaviour<MutateManager>.Instance.isMutation) {
                    _mutateHover.Play(transform.position);
                } else {
                    _hoverOverSound.Play(transform.position);
                }
            }
        }
        // The mutation panel refreshes on every selection, even when the card is already enlarged.
        if (SingletonBehaviour<MutateManager>.Instance.isMutation) {
            SingletonBehaviour<MutateManager>.Instance.ShowUI(moveIndex);
        }
        
    }

    public void OnDeselect(BaseEventData eventData) {
        if (hasIncreased) {
            transform.DOScale(1f, 0.0025f);
            hasIncreased = false;

            unavailableX.SetActive(false);

            cardBorder.SetActive(false);
        }
    }

    public void UpdateBar() {
        if (SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].maxAmmo == 0) {
            ammoBar.parent.gameObject.SetActive(false);

            return;
        }

        if (moveIndex < SingletonBehaviour<UpgradeManager>.Instance.moveAmmo.Count && SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].maxAmmo > 0) {

            maxAmmo = SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].maxAmmo;

            // Fill width and colour come from current ammo over maximum ammo, so 3 of 4 gives a
            // bar 0.75 wide and the gradient colour at 0.75.
            float lerp = currentAmmo / maxAmmo;

            if (maxAmmo > 0) {
                currentAmmo = SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].currentAmmo;
                lerp = currentAmmo / maxAmmo;

                ammoBar.transform.localScale = new Vector3(lerp, 1f, 1f);
            }

            ammoBar.GetComponent<Image>().color = gradient.Evaluate(lerp);
        }

    }


    public void UpdateCanBePerformed() {

        CharacterMovement heroMovement = SingletonBehaviour<UnitManager>.Instance.GetHero().Movement;

        if(heroMovement != null) {
            // The X shows when the hero is dead, when the slot has no move, or when the hero can't
            // perform the move. With no hero movement the X keeps its last state.
            if (heroMovement.Health.IsAlive && moveIndex < SingletonBehaviour<UpgradeManager>.Instance.movesList.Count && heroMovement.CanPerformThisMove(SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex], moveIndex)) {
				unavailableX.SetActive(false);
			} else {
				unavailableX.SetActive(true);
			}
        }
    }

    public void ReloadAmmo() {


        SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].currentAmmo = SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].maxAmmo; 
        if (SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].maxAmmo > 0) {
            // The bar tweens to full over half a second multiplied by Time.timeScale.
            ammoBar.transform.DOScaleX(1f, 0.5f * Time.timeScale);
            ammoBar.GetComponent<Image>().color = gradient.Evaluate(1f);
        }

        // Refilled ammo may make the move usable again, so availability is checked again here.
        UpdateCanBePerformed();
    }

    public void AddOneAmmo() {

        Debug.Log("Add one ammo "+moveIndex);
        // Capped at the maximum, so 4 of 4 stays 4.
        SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].currentAmmo = Mathf.Min(SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].maxAmmo, SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].currentAmmo + 1); ;
        if (SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].maxAmmo > 0) {
            UpdateBar();
        }
        UpdateCanBePerformed();
    }

    private IEnumerator SetAmmoBar() {
        //Delay so that the unit manager has set up the hero
        yield return new WaitForSeconds(0.01f);
        UpdateBar();
        UpdateCanBePerformed();
    }

	public void ViewAmmoBar(bool hideBar) {

		// Hiding always wins. Showing only happens for moves with ammo; otherwise the bar is left
		// as it is.
		if (SingletonBehaviour<UpgradeManager>.Instance.moveAmmo[moveIndex].maxAmmo > 0 && !hideBar) {
			ammoBar.parent.gameObject.SetActive(true);
		}
		if (hideBar) {
			ammoBar.parent.gameObject.SetActive(false);
		}
	}

    public void SetSelectableMove() {
        if (SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates != UpgradeScreenStates.None  || SingletonBehaviour<MutateManager>.Instance.isMutation) {
            StartCoroutine(SwitchOnCard());
        } else {
            // Outside the upgrade and mutation states the card can't be selected, and _canInteract
            // keeps its last value.
            _selectable.enabled = false;
        }
    }

    public void SwitchOff() {
        _selectable.enabled = false;
    }

    public IEnumerator SwitchOnCard() {
        if (_selectable != null) {
            _selectable.enabled = false;
        }

        _canInteract = false;

        // This is a realtime wait, so the half-second lockout still runs when the game's time
        // scale is slowed or stopped.
        yield return new WaitForSecondsRealtime(0.5f);

        if (_selectable != null) {
            _selectable.enabled = true;
        }

        _canInteract = true;


    }
}
