/*
 * Runs a mutation screen where a move in the UpgradeManager's movesList is swapped for its
 * combinedMove. CanMutate scans the list and sets isMutation, and SetMutateScreen then shows or
 * hides the screen from that flag, so CanMutate must run first for the flag to be current. While
 * the screen is open, ShowUI previews the highlighted move beside its combined result. MutateMove
 * writes the combined move into the slot, refreshes that move's UI, restores time scale, resumes
 * the upgrade flow and closes the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class MutateManager : SingletonBehaviour<MutateManager>
{
    [SerializeField]
    private GameObject _mutationScreen;
    [SerializeField]
    private Image _mutationIcon;
    [SerializeField]
    private TMP_Text _mutationName;
    [SerializeField]
    private Image _moveIcon;
    [SerializeField]
    private TMP_Text _moveName;
    /// <summary>
    /// Set by CanMutate, cleared by MutateMove, and read by SetMutateScreen.
    /// </summary>
    public bool isMutation = false;
    [SerializeField]
    private Sprite _noMove;
    [SerializeField]
    private GameObject _mutateDescription;
    [SerializeField]
    private TMP_Text _mutateDescriptionText;
    void Start()
    {
		
	}

	void Update()
	{
		
	}

	public void SetMutateScreen()
	{
		if (isMutation)
		{
            _mutationScreen.SetActive(true);
            // Sets both the default and the current selection to the first move entry, so keyboard
            // or controller navigation starts there; moveUIList needs at least one element.
            SingletonBehaviour<UpgradeManager>.Instance.eventSystem.firstSelectedGameObject = SingletonBehaviour<UpgradeManager>.Instance.moveUIList[0].gameObject;
            SingletonBehaviour<UpgradeManager>.Instance.eventSystem.SetSelectedGameObject(SingletonBehaviour<UpgradeManager>.Instance.moveUIList[0].gameObject);
            // The opening preview is always slot 0; with no combined move it shows the _noMove
            // sprite and a blank name.
            if (SingletonBehaviour<UpgradeManager>.Instance.movesList[0].combinedMove != null)
            {
                _mutationIcon.sprite = SingletonBehaviour<UpgradeManager>.Instance.movesList[0].combinedMove.icon;
                _mutationName.text = SingletonBehaviour<UpgradeManager>.Instance.movesList[0].combinedMove.moveName;
            }
            else
            {
                _mutationIcon.sprite = _noMove;
                _mutationName.text = "";
            }
        }
		else
		{
            _mutationScreen.SetActive(false);
        }
    }

    public void MutateMove(int moveIndex, MoveUI moveUI)
    {
        // The combined move is read before the slot is overwritten, so the old move's link decides
        // the replacement.
        CharacterMovementState move = SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex].combinedMove;
        SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex] = move;
        // The passed UI is refreshed so its bar, ammo and availability match the new move.
        moveUI.UpdateBar();
        moveUI.ReloadAmmo();
        moveUI.UpdateCanBePerformed();
        // Restores normal time scale and resumes the upgrade flow; isMutation is cleared last, so
        // the screen opens again only after a new CanMutate call.
        SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(1);
        SingletonBehaviour<UpgradeManager>.Instance.MoveDown();
        StartCoroutine(SingletonBehaviour<Experience>.Instance.UnPauseUpgrade());
        SingletonBehaviour<UpgradeManager>.Instance.ResetMoveListUI();
        _mutationScreen.SetActive(false);
        isMutation = false;
    }

    public bool CanMutate()
    {
        // Stops at the first move with a combined move; an empty list or one with no combined
        // moves gives false.
        for (int i = 0; i < SingletonBehaviour<UpgradeManager>.Instance.movesList.Count; i++)
        {
            if (SingletonBehaviour<UpgradeManager>.Instance.movesList[i].combinedMove != null)
            {
                isMutation = true;
                return true;
            }
        }
        isMutation = false;
        return false;
    }

    public void ShowUI(int moveIndex)
    {
        if (SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex].combinedMove != null)
        {
            _mutationIcon.sprite = SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex].combinedMove.icon;
            _mutationName.text = SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex].combinedMove.moveName;
            // A null or empty description hides the panel; otherwise the panel shows the text.
            if (SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex].combinedMove.moveDescription.IsNullOrEmpty())
            {
                _mutateDescription.SetActive(false);
            }
            else
            {
                Debug.Log("No Description");
                _mutateDescription.SetActive(true);
                _mutateDescriptionText.text = SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex].combinedMove.moveDescription;
            }
        }
        else
        {
            // With no combined move, the preview shows the placeholder sprite and the fixed name
            // "NoUpgrade".
            _mutationIcon.sprite = _noMove;
            _mutationName.text = "NoUpgrade";
        }
        // The current move's icon and name are shown whether or not it has a combined move.
        _moveIcon.sprite = SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex].icon;
        _moveName.text = SingletonBehaviour<UpgradeManager>.Instance.movesList[moveIndex].moveName;
    }
}
