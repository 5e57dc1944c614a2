/*
 * Builds the archetype selection screen. Start creates one ArchetypeCard per entry in
 * UnlockManager's archetype list, labels them A, B, C and so on, and selects and enlarges the
 * first. When hovered, cards call UpdateMoves and write the shared name and description texts. A
 * confirmed pick calls LoadNextScene. Until LoadNextScene sets _hasExited, Update puts selection
 * back on the first card whenever it leaves the cards.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ArchetypeManager : SingletonBehaviour<ArchetypeManager>
{

	[SerializeField]
	private SceneReference _nightmareScene;
	
	[SerializeField]
	private SceneReference _nextScene;

	[SerializeField]
	private ArchetypeScreenTransition _transition;
	
	public GameObject emptyArchetypeCard;
	public GameObject emptyMoveCard;

	public GameObject movesParent;

	public Transform architypesParent;

	/// <summary>
	/// Images of the move icons now shown; UpdateMoves destroys and clears them before building the
	/// next set.
	/// </summary>
	List<Image> _architypeMoves = new List<Image>();

	List<GameObject> _cardObjects = new List<GameObject>();

	public TMP_Text archetypeName;
	public TMP_Text archetypeDescription;

	private EventSystem eventSystem;

	private GameObject _firstArchetypeCard;
	
	[SerializeField] private EffectSoundBank _appearSound;

	bool _hasExited;
	
	[SerializeField] private TMP_Text _passiveDescription;
	[SerializeField] private Image _passiveIcon;
	[SerializeField] private TMP_Text _passiveHeading;
	
	void Start()
	{
		eventSystem = FindObjectOfType<EventSystem>();

		for(int x = 0; x <  UnlockManager.Instance._archetypes.Length; x++)
		{
			var newArchetype = Instantiate(emptyArchetypeCard, this.transform.position, this.transform.rotation);
			_cardObjects.Add(newArchetype);

			newArchetype.transform.SetParent(architypesParent);
			newArchetype.GetComponent<ArchetypeCard>().officeArchitype = UnlockManager.Instance._archetypes[x];
			newArchetype.GetComponent<ArchetypeCard>().architypeNumber = x;

			var card = newArchetype.GetComponent<ArchetypeCard>();
			// Letters follow card order, and every index from 10 upward shares "K".
			card.choicePrefix = x switch
			{
				0 => "A",
				1 => "B",
				2 => "C",
				3 => "D",
				4 => "E",
				5 => "F",
				6 => "G",
				7 => "H",
				8 => "I",
				9 => "J",
				_ => "K"
			};
		
			// SetParent keeps world scale by default, so local scale is reset to 1 afterwards.
			newArchetype.transform.localScale = new Vector3(1, 1, 1);

			if(x == 0)
			{
				_firstArchetypeCard = newArchetype;
				eventSystem.firstSelectedGameObject = newArchetype;
				eventSystem.SetSelectedGameObject(newArchetype);
				// ScaleIncrease fills the texts and moves; the next lines rewrite them with a
				// fixed "A" prefix, which replaces "LOCKED" if the first archetype is locked.
				newArchetype.GetComponent<ArchetypeCard>().ScaleIncrease();
				UpdateMoves(newArchetype.GetComponent<ArchetypeCard>().officeArchitype);
				archetypeName.text = "A) " + newArchetype.GetComponent<ArchetypeCard>().officeArchitype.name;
				archetypeDescription.text = newArchetype.GetComponent<ArchetypeCard>().officeArchitype.description;
			}
		}
		_appearSound.Play(transform.position);
	}

	public void SelectFirstArchetype()
	{
		eventSystem.firstSelectedGameObject = _firstArchetypeCard;
		eventSystem.SetSelectedGameObject(_firstArchetypeCard);
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Backspace))
		{
			// Clearing this flag makes ArchetypeScreenTransition load the nightmare scene rather
			// than gameplay on the next pick.
			PlayerPrefs.SetInt("Has_Been_Through_Nightmare", 0);
		}

		bool isCursorInCards = false;

		for (int i = 0; i < _cardObjects.Count; i++)
		{
			if (eventSystem.currentSelectedGameObject == _cardObjects[i])
			{
				isCursorInCards = true;	
			}
		}

		// _hasExited stops this once the transition starts, so selection is left alone while the
		// scene changes.
		if(!isCursorInCards && !_hasExited)
		{
			Debug.LogError("Lost selection ");
			eventSystem.SetSelectedGameObject(_cardObjects[0]);
		}
	}

	public void UpdateMoves(OfficeArchitype selectedArchitype)
	{
		for (int i = 0; i < _architypeMoves.Count; i++)
		{
			Destroy(_architypeMoves[i].gameObject);
		}
		_architypeMoves.Clear();

		for(int x = 0; x < selectedArchitype.startingMoves.Count; x++)
		{
			
			var newMove = Instantiate(emptyMoveCard, this.transform.position, this.transform.rotation);
			newMove.transform.SetParent(movesParent.transform);
			// GetComponentsInChildren lists the root's own Image first, so index 1 is the first
			// Image beneath it.
			newMove.GetComponentsInChildren<Image>()[1].sprite = selectedArchitype.startingMoves[x].icon;
			newMove.transform.localScale = new Vector3(1, 1, 1);

			_architypeMoves.Add(newMove.GetComponent<Image>());
		}

		// Only the first starting passive is shown; with none, the heading, text and icon are all
		// hidden.
		if (selectedArchitype.startingPassives.Count >= 1)
		{
			_passiveHeading.enabled = true;
			_passiveDescription.enabled = true;
			_passiveIcon.enabled = true;
			
			_passiveDescription.text = selectedArchitype.startingPassives[0].name ?? "";
			_passiveIcon.sprite = selectedArchitype.startingPassives[0].passiveIcon;
		}
		else
		{
			_passiveHeading.enabled = false;
			_passiveDescription.enabled = false;
			_passiveIcon.enabled = false;
		}
	}

	public void LoadNextScene()
	{
		_hasExited = true;
		_transition.StartTransition();
	}
}
