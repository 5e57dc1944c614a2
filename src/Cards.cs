/*
 * Gives selection feedback for a card. On select it enlarges the card, shows the border and
 * notifies any UpgradeCard or ReRollCard on the object; on deselect it restores them. Input stays
 * off for the first half second of real time, so a newly spawned card cannot be clicked at once.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cards : MonoBehaviour, ISelectHandler
, IDeselectHandler
{
	public CardState cardState;

	bool _hasIncreased;

	[SerializeField] private EffectSoundBank _hoverOverSound;

	[SerializeField]
	private float _scaledUpSize = 1.25f;

	[SerializeField] private GameObject cardBorder;
	
	private Selectable _selectable;
	private Button _button;
	private UpgradeCard _upgradeCard;

	private ReRollCard _rerollCard;

	// Start is called before the first frame update
	void Start()
	{
		// Cards can be spawned with a zero scale, so reset it.
		this.transform.localScale = new Vector3(1, 1, 1);
		
		// Upgrade and passive cards use a Button, other states a plain Selectable; SwitchOnCard
		// re-enables whichever was found.
		if (cardState == CardState.Upgrade || cardState == CardState.PassiveCard)
		{
			_button = this.GetComponent<Button>();
			_upgradeCard = this.GetComponent<UpgradeCard>();
			_button.enabled = false;
		}
		else
		{
			_selectable = this.GetComponent<Selectable>();
			_selectable.enabled = false;
		}

		_rerollCard = this.GetComponent<ReRollCard>();

		StartCoroutine(SwitchOnCard());
	}


	public void OnSelect(BaseEventData eventData)
	{
		if (!_hasIncreased)
		{
			// With time stopped, SetUpdate(true) runs the tween on unscaled time; otherwise the
			// duration is multiplied by timeScale.
			if (Time.timeScale <= 0)
			{
				this.transform.DOScale(_scaledUpSize, 0.15f).SetUpdate(true);
			}
			else
			{	
				this.transform.DOScale(_scaledUpSize, 0.15f * Time.timeScale);
			}
			
			_hoverOverSound.Play(transform.position);	
			_hasIncreased = true;

			cardBorder.SetActive(true);

			if (_upgradeCard != null)
			{
				_upgradeCard.IsSelected();
			}

			if (_rerollCard != null)
			{
				_rerollCard.IsSelected();
			}
		}
	}

	public void OnDeselect(BaseEventData eventData)
	{
		if(_hasIncreased)
		{
			if (Time.timeScale <= 0)
			{
				this.transform.DOScale(1, 0.15f).SetUpdate(true);
			}
			else
			{
				this.transform.DOScale(1, 0.15f * Time.timeScale);
			}
			
			_hasIncreased = false;
			cardBorder.SetActive(false);
		}
	}
	
	public IEnumerator SwitchOnCard()
	{
		if (_selectable != null)
		{
			_selectable.enabled = false;
		}

		if (_button != null)
		{
			_button.enabled = false;
		}
		// Realtime wait, so the delay still passes while timeScale is 0.
		yield return new WaitForSecondsRealtime(0.5f);
		if (_selectable != null)
		{
			_selectable.enabled = true;
		}

		if (_button != null)
		{
			_button.enabled = true;
			_button.interactable = true;
		}
	}
}
