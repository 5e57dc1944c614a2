/*
 * Drives one archetype card on the selection screen. ArchetypeManager assigns its archetype and
 * index, and the card colours itself from UnlockManager's unlocked flags. On hover it writes its
 * name, description and moves into the manager's shared texts. SelectCard saves the archetype and
 * starts the manager's transition, or shakes and plays a refusal sound when locked. Unlocked
 * archetypes flagged avoidWorking make CheckSelected move the card elsewhere, up to five times.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ArchetypeCard : MonoBehaviour
{
	public OfficeArchitype officeArchitype;
	[SerializeField] private GameObject _border;
	/// <summary>
	/// Guards the hover scale-up so repeated ScaleIncrease calls neither restart the tween nor
	/// replay the sound.
	/// </summary>
	private bool hasIncreased;

	[SerializeField] private EffectSoundBank _clickSound;
	[SerializeField] private EffectSoundBank _hoverOverSound;
	[SerializeField] private EffectSoundBank _noClickSound;
	[SerializeField] private EffectSoundBank _avoidSound;

	public int architypeNumber;

	private EventSystem eventSystem;
	public Color lockedColor;

	public string choicePrefix = "A";

	private int numberOfMoves;

	private int avoidedSelectionCount;

	private bool isUnlocked;

	/// <summary>
	/// Static, so all cards share it: a card that gains selection within 0.1 seconds of any card
	/// dodging skips its hover sound.
	/// </summary>
	private static float _avoidedTime;

	[SerializeField]
	private GameObject _trophy;

	void Awake()
	{
		_border.SetActive(false);
	}

	void Start()
	{
		eventSystem = FindObjectOfType<EventSystem>();
		this.GetComponent<Image>().sprite = officeArchitype.icon;
		numberOfMoves = officeArchitype.startingMoves.Count;

		if (UnlockManager.Instance.unlocked[architypeNumber] < 1)
		{
			this.GetComponent<Image>().color = lockedColor;
			isUnlocked = false;
		}
		else
		{
			this.GetComponent<Image>().color = Color.white;
			isUnlocked = true;
		}
		if (UnlockManager.Instance.trophyUnlock[architypeNumber] >= 1)
		{
			_trophy.SetActive(true);
		}
	}

	void Update()
	{

	}
	
	public void SelectCard()
	{
		if(UnlockManager.Instance.unlocked[architypeNumber] >= 1)
		{
			_clickSound.Play(transform.position);
			GameProgressManager.Instance.SaveArchitype(officeArchitype);
			ArchetypeManager.Instance.LoadNextScene();
		}
		else
		{
			_noClickSound.Play(transform.position);
			UIShake.Instance.ShakeRumble(0.2f, 0.5f, 2f, 1f);
		}
	}

	public void ScaleIncrease()
	{		
		if (UnlockManager.Instance.unlocked[architypeNumber] < 1 )
		{
			ArchetypeManager.Instance.UpdateMoves(officeArchitype);
			ArchetypeManager.Instance.archetypeName.text = "LOCKED";
			if (officeArchitype.isPromotionUnlock)
			{
				// With no promotions the text counts what remains, e.g. level 3 gives "Get 3
				// Promotions To Unlock"; otherwise it shows progress, e.g. "2 out of 5 Promotions
				// To Unlock".
				if (PlayerPromotion.overallPromotionLevel <= 0)
				{
					ArchetypeManager.Instance.archetypeDescription.text = "Get " 
					+ (officeArchitype.promotionLevel - PlayerPromotion.overallPromotionLevel).ToString() 
					+ " Promotions To Unlock";
				}
				else
				{
					ArchetypeManager.Instance.archetypeDescription.text =PlayerPromotion.overallPromotionLevel.ToString() 
					+ " out of " + officeArchitype.promotionLevel.ToString()
					+ " Promotions To Unlock";
				}
				
			}
			else
			{
				ArchetypeManager.Instance.archetypeDescription.text = officeArchitype.lockedDescription + " To Unlock";
			}
		}
		else
		{
			ArchetypeManager.Instance.UpdateMoves(officeArchitype);
			ArchetypeManager.Instance.archetypeName.text = choicePrefix + ") " + officeArchitype.name;
			ArchetypeManager.Instance.archetypeDescription.text = officeArchitype.description;
		}

		_border.SetActive( true);
		if (!hasIncreased)
		{
			this.transform.DOScale(1.2f, 0.25f * Time.timeScale);

			if (Time.time - _avoidedTime > 0.1f)
			{
				// Cards that will still dodge stay silent here, since CheckSelected plays the
				// avoid sound instead.
				if (!isUnlocked || !officeArchitype.avoidWorking || avoidedSelectionCount >= 5)
				{
					_hoverOverSound.Play(transform.position);	
				}
			}
			
			hasIncreased = true;
		}
	}
	
	public void DecreaseIncrease()
	{
		if(hasIncreased)
		{
			this.transform.DOScale(1f, 0.25f * Time.timeScale);
			hasIncreased = false;
			_border.SetActive(false);
		}
	}

	public void CheckSelected()
	{
		if(eventSystem.currentSelectedGameObject == this.gameObject && isUnlocked && officeArchitype.avoidWorking && avoidedSelectionCount < 5)
		{
			_avoidedTime = Time.time;
			_avoidSound.Play(transform.position);
			avoidedSelectionCount++;
			int siblingIndex = this.transform.GetSiblingIndex();
			// Integer Random.Range excludes its maximum, so slots 5 and up move to 0 to 3, and the
			// rest to 5 to 8.
			if (siblingIndex > 4)
			{
				this.transform.SetSiblingIndex(Random.Range(0, 4));
			}
			else
			{
				this.transform.SetSiblingIndex(Random.Range(5, 9));
			}

			// siblingIndex still holds the old slot, so selection passes to the card that shifted
			// into it.
			eventSystem.SetSelectedGameObject(this.transform.parent.GetChild(siblingIndex).gameObject);
		}
	}
}
