/*
 * Keeps the hero's ordered move set in three parallel lists that share indices: move definitions,
 * one on-screen MoveUI slot per move, and one Ammo per move. Any add, remove or swap has to change
 * all three at the same position. Start restores these lists from the saved game state and builds
 * a pool of candidate upgrade moves. Choose3UpgradeCards draws three cards from that pool, or
 * passive cards at higher promotion levels, and adds a re-roll card while re-rolls remain.
 * PurgeMove and SwapMoves edit the lists, then ResetMoveListUI rebuilds the slots and MoveDown
 * collapses the panel. Update highlights the slot being performed and shows the purge or swap
 * prompt for the current screen state.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Other code reaches this component through SingletonBehaviour&lt;UpgradeManager&gt;.Instance, and
/// MoveUp uses that path on itself.
/// </summary>
public class UpgradeManager : SingletonBehaviour<UpgradeManager>
{
    /// <summary>
    /// The run's moves in order. Entry i matches moveUIList[i] and moveAmmo[i]. When saved state
    /// exists, Start replaces whatever the Inspector put here.
    /// </summary>
    public List<CharacterMovementState> movesList = new();
    /// <summary>
    /// Slots are appended by AddMoveToMoveListUI. After ResetMoveListUI, each slot's moveIndex
    /// equals its position in this list.
    /// </summary>
    [HideInInspector] public List<MoveUI> moveUIList = new();
    /// <summary>
    /// A maxAmmo above zero marks an ammo-limited move, and every ammo routine below uses that test
    /// to skip unlimited entries.
    /// </summary>
    [HideInInspector] public List<Ammo> moveAmmo = new();
    /// <summary>
    /// Pool of candidate moves for upgrade cards. Each drawn move is removed, so the three cards in
    /// one draw never repeat a move. The pool is rebuilt on a fresh draw, or on a re-roll that
    /// finds fewer than three entries left.
    /// </summary>
    private List<CharacterMovementState> _upgradeCardOptions = new();
    /// <summary>
    /// This class only destroys and clears these cards; it never adds entries itself.
    /// </summary>
    public List<UpgradeCard> currentUpgradesList = new();

    public GameObject upgradeCardPrefab;
    public Transform upgradeCardsParent;

    /// <summary>
    /// Indexed directly by Choose3UpgradeCards: entry 0 is the low-health card, entries 1 to 3
    /// rotate one at a time, and entries 2 to 4 form the three-passive row. So five entries are
    /// needed once promotion level reaches 5.
    /// </summary>
    [SerializeField] GameObject[] _passiveCards;
    /// <summary>
    /// Not random despite the name: a counter that starts at 0 and is advanced deterministically by
    /// Choose3UpgradeCards, which reads it modulo 6 and modulo 3.
    /// </summary>
    private int passiveUpgradeCardChoiceRandomIndex;
    /// <summary>
    /// Counts the cards shown by the single-passive branch. Its parity lets the low-health card
    /// appear at most on every other such pick.
    /// </summary>
    private int passiveUpgradeCardCount;

    [SerializeField] private GameObject _moveSetCardPrefab;
    public Material selectedMaterial;
    [SerializeField] private Material highlightedMaterial;

    /// <summary>
    /// Together with swapMoves2, set by code outside this class. SwapMoves acts only when both are
    /// set and clears both afterwards.
    /// </summary>
    [HideInInspector] public GameObject swapMoves1;
    [HideInInspector] public GameObject swapMoves2;
    public UpgradeScreenStates upgradeScreenStates;

    [SerializeField] private GameObject purgeText;
    [SerializeField] private GameObject swapText;

    [SerializeField] public TMP_Text cardDescription;

    [HideInInspector] public EventSystem eventSystem;

    [SerializeField] private GameObject ammoParent;
    [SerializeField] private GameObject blankAmmo;

    [SerializeField] private EffectSoundBank _moveUpSound;

    /// <summary>
    /// Start resets this to 3, whatever value the Inspector holds.
    /// </summary>
    public int numberOfReRolls = 3;
    [SerializeField] private GameObject reRollPrefab;
    /// <summary>
    /// Holds only the most recent re-roll card, which RemoveUpgradeCards destroys.
    /// </summary>
    [HideInInspector] ReRollCard currentReRollCard;

    [SerializeField] private Transform _moveListParentTransform;

    /// <summary>
    /// Copies the saved moves, builds one slot and one ammo entry per move, restores the saved
    /// ammo, then seeds the card pool from unlocked moves.
    /// </summary>
    private void Start()
    {
        eventSystem = FindObjectOfType<EventSystem>();

        numberOfReRolls = 3;

        if (GameProgressManager.CurrentGameState != null)
        {
            // Copying into this list means later Add or RemoveAt calls here leave the saved
            // state's own list object unchanged.
            movesList.Clear(); // Clear the list before copying from CurrentGameState
            foreach (var move in GameProgressManager.CurrentGameState.movesList)
            {
                movesList.Add(move);
            }

            // The slot and the ammo entry are added in the same iteration, so the UI and ammo
            // lists stay index-aligned with movesList.
            for (int i = 0; i < movesList.Count; i++)
            {
                AddMoveToMoveListUI(movesList[i].icon);
                AddAmmo(movesList[i]);
            }

            // AddAmmo fills each entry to max; the saved amounts then overwrite it. movesAmmoList
            // must hold at least as many entries as there are moves.
            for (int i = 0; i < moveAmmo.Count; i++)
            {
                moveAmmo[i].currentAmmo = GameProgressManager.CurrentGameState.movesAmmoList[i];
                moveUIList[i].currentAmmo = moveAmmo[i].currentAmmo;
                moveUIList[i].UpdateBar();
            }

            SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.SetupArchitype(GameProgressManager.CurrentGameState.architype);
        }
        else
        {
            Debug.LogError("There needs to be a Game Progress Manager with progress in the scene!!!");
        }

        // The screen starts in Normal, so no purge or swap prompt is shown until another state is
        // set.
        upgradeScreenStates = UpgradeScreenStates.Normal;

        // plus always unlocked moves that you choose from on a level
        for (int i = 0; i < SingletonBehaviour<UnlockManager>.Instance._alwaysUnlockedMoves.Length; i++)
        {
            if (!_upgradeCardOptions.Contains(SingletonBehaviour<UnlockManager>.Instance._alwaysUnlockedMoves[i]))
            {
                _upgradeCardOptions.Add(SingletonBehaviour<UnlockManager>.Instance._alwaysUnlockedMoves[i]);
                Debug.Log("Add move " + SingletonBehaviour<UnlockManager>.Instance._alwaysUnlockedMoves[i].name);
            }
        }

        // plus always unlocked moves of unlocked architecture
        for (int a = 0; a < SingletonBehaviour<UnlockManager>.Instance._archetypes.Length; a++)
        {
            // unlocked is read at the same index as _archetypes; a value of 1 or more counts the
            // archetype as unlocked, and its starting moves join the pool.
            if (SingletonBehaviour<UnlockManager>.Instance.unlocked[a] >= 1)
            {
                for (int m = 0; m < SingletonBehaviour<UnlockManager>.Instance._archetypes[a].startingMoves.Count; m++)
                {
                    if (!_upgradeCardOptions.Contains(SingletonBehaviour<UnlockManager>.Instance._archetypes[a].startingMoves[m]))
                    {
                        _upgradeCardOptions.Add(SingletonBehaviour<UnlockManager>.Instance._archetypes[a].startingMoves[m]);
                    }
                }
            }
        }

        for (int i = 0; i < moveUIList.Count; i++)
        {
            moveUIList[i].UpdateBar();
        }
        // Max health is recalculated only after the restored move list is in place.
        SingletonBehaviour<PassiveManager>.Instance.CalculateHeroMaxHealth();
    }

    /// <summary>
    /// Runs each frame: it restyles the move slots and then sets the purge and swap prompts.
    /// </summary>
    private void Update()
    {
        // The modulo wraps an index past the end back into range. For example, 7 with 5 moves
        // gives slot 2. movesList must not be empty here, since the modulo divides by its count.
        int index = SingletonBehaviour<UnitManager>.Instance.GetCurrentlyPerformingMoveOrMoveIndex() % movesList.Count;

        if (!SingletonBehaviour<PauseMenuContoller>.Instance.isMenuOpen)
        {
            for (int i = 0; i < moveUIList.Count; i++)
            {
                // The active slot is scaled to 1.14 and gets the first background color and
                // selectedMaterial on its icon.
                if (i == index)
                {
                    moveUIList[i].transform.localScale = new Vector3(1.14f, 1.14f);
                    MoveUI moveUI = moveUIList[i].GetComponent<MoveUI>();
                    moveUIList[i].GetComponent<Image>().color = moveUI.moveBackgroundUI[0];
                    moveUI.moveImage.material = selectedMaterial;
                    moveUIList[i].UpdateCanBePerformed();
                }
                else
                {
                    // A slot whose Image already uses highlightedMaterial keeps its look. Every
                    // other inactive slot returns to scale 1, no material and the second
                    // background color.
                    if (moveUIList[i].GetComponent<Image>().material != highlightedMaterial)
                    {
                        moveUIList[i].transform.localScale = new Vector3(1f, 1f);
                        moveUIList[i].GetComponent<Image>().material = null;
                        MoveUI moveUI = moveUIList[i].GetComponent<MoveUI>();
                        moveUIList[i].GetComponent<Image>().color = moveUI.moveBackgroundUI[1];
                    }
                }
            }
        }
        else
        {
            // While the pause menu is open, no slot is treated as active, so every slot that is
            // not highlighted gets the inactive style.
            for (int i = 0; i < moveUIList.Count; i++)
            {
                if (moveUIList[i].GetComponent<Image>().material != highlightedMaterial)
                {
                    moveUIList[i].transform.localScale = new Vector3(1f, 1f);
                    moveUIList[i].GetComponent<Image>().material = null;
                    MoveUI moveUI = moveUIList[i].GetComponent<MoveUI>();
                    moveUIList[i].GetComponent<Image>().color = moveUI.moveBackgroundUI[1];
                }
            }
        }

        // In Purge and Swap, the prompt for that state is shown and every slot is marked
        // selectable again each frame.
        if (upgradeScreenStates == UpgradeScreenStates.Purge)
        {
            purgeText.SetActive(true);
            swapText.SetActive(false);
            SetSelectableMoves();
        }
        else if (upgradeScreenStates == UpgradeScreenStates.Swap)
        {
            purgeText.SetActive(false);
            swapText.SetActive(true);
            SetSelectableMoves();
        }
        else
        {
            purgeText.SetActive(false);
            swapText.SetActive(false);
        }
    }

    /// <summary>
    /// Creates one slot at the end of moveUIList and gives it the next index. The pop animation's
    /// 0.15 s is multiplied by Time.timeScale, so at a time scale of 0.5 it lasts 0.075 s.
    /// </summary>
    public void AddMoveToMoveListUI(Sprite iconSprite)
    {
        GameObject moveUI = Instantiate(_moveSetCardPrefab, this.transform.position, this.transform.rotation);
        moveUI.transform.SetParent(_moveListParentTransform);
        moveUI.transform.localScale = new Vector3(1f, 1f);
        moveUI.transform.DOPunchScale(new Vector3(1.25f, 1.25f), 0.15f * Time.timeScale, 10, 1f);
        MoveUI moveUIScript = moveUI.GetComponent<MoveUI>();
        moveUIScript.moveImage.sprite = iconSprite;
        moveUIList.Add(moveUIScript);
        moveUIScript.moveIndex = moveUIList.Count - 1;
    }

    /// <summary>
    /// Appends one ammo entry for a move. The passive bonus only applies to limited moves: max 4
    /// with a bonus of 2 gives 6, while -1 stays -1. With fullyLoaded false, currentAmmo keeps the
    /// prefab's value.
    /// </summary>
    public void AddAmmo(CharacterMovementState move, bool fullyLoaded = true)
    {
        GameObject newAmmo = Instantiate(blankAmmo, ammoParent.transform).gameObject;

        Ammo ammo = newAmmo.GetComponent<Ammo>();
        ammo.isGun = move.isGun;
        ammo.maxAmmo = move.maxAmmo + (move.maxAmmo > 0 ? SingletonBehaviour<PassiveManager>.Instance.ExtraAmmo() : 0); // Infinite ammo is -1
        if (fullyLoaded)
        {
            ammo.currentAmmo = ammo.maxAmmo;
        }
        moveAmmo.Add(ammo);
    }


    /// <summary>
    /// With reRolled false, the pool is rebuilt and the combined flag cleared. With reRolled true,
    /// the reduced pool is kept, so a re-roll avoids the moves just offered unless fewer than three
    /// remain.
    /// </summary>
    public void Choose3UpgradeCards(bool reRolled)
    {
        if (!reRolled)
        {
            _wasLevel2 = false;
        }
        
        // Any cards from the previous draw are destroyed before new ones are created.
        if (currentUpgradesList.Count > 0)
        {
            for (int i = 0; i < currentUpgradesList.Count; i++)
            {
                Destroy(currentUpgradesList[i].gameObject);
            }
            currentUpgradesList.Clear();
        }

        // Unlike Start, this rebuild also adds the current archetype's common moves.
        if (!reRolled || _upgradeCardOptions.Count < 3)
        {
            _upgradeCardOptions.Clear();
            // plus always unlocked moves that you choose from on a level
            for (int i = 0; i < SingletonBehaviour<UnlockManager>.Instance._alwaysUnlockedMoves.Length; i++)
            {
                if (!_upgradeCardOptions.Contains(SingletonBehaviour<UnlockManager>.Instance._alwaysUnlockedMoves[i]))
                {
                    _upgradeCardOptions.Add(SingletonBehaviour<UnlockManager>.Instance._alwaysUnlockedMoves[i]);
                }
            }

            // plus always unlocked moves of unlocked architecture
            for (int a = 0; a < SingletonBehaviour<UnlockManager>.Instance._archetypes.Length; a++)
            {
                if (SingletonBehaviour<UnlockManager>.Instance.unlocked[a] >= 1)
                {
                    for (int m = 0; m < SingletonBehaviour<UnlockManager>.Instance._archetypes[a].startingMoves.Count; m++)
                    {
                        if (!_upgradeCardOptions.Contains(SingletonBehaviour<UnlockManager>.Instance._archetypes[a].startingMoves[m]))
                        {
                            _upgradeCardOptions.Add(SingletonBehaviour<UnlockManager>.Instance._archetypes[a].startingMoves[m]);
                        }
                    }
                }
            }

            for (int m = 0; m < GameProgressManager.CurrentGameState.architype.commonMoves.Count; m++)
            {
                if (!_upgradeCardOptions.Contains(GameProgressManager.CurrentGameState.architype.commonMoves[m]))
                {
                    _upgradeCardOptions.Add(GameProgressManager.CurrentGameState.architype.commonMoves[m]);
                }
            }
        }

        // Reload moves are offered only to a hero with at least 3 ammo-limited moves, or at least
        // 6 if a reload is already owned. With 4 such moves, a reload is dropped if one is owned
        // and kept if not. The loop runs backward so RemoveAt does not skip entries.
        for (int i = _upgradeCardOptions.Count - 1; i >= 0; i--)
        {
            if (_upgradeCardOptions[i] is ReloadMovementState)
            {
                if (!HasMovesNeedingAmmo(3) || (AlreadyHasReload() && !HasMovesNeedingAmmo(6)))
                {
                    _upgradeCardOptions.RemoveAt(i);
                }
            }
        }

        // From promotion level 5, each of the three slots may be a passive card instead of a move
        // card.
        if (SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel >= 5)
        {
            bool passivesShown = false;
            // combined makes move cards show a move's combinedMove when it has one. It is true
            // after a combined draw that is being re-rolled, or above level 16.
            bool combined = _wasLevel2 || SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel > 16;
            for (int i = 0; i < 3; i++)
            {
                // When the counter modulo 6 equals 2, it is not advanced until the third slot, so
                // all three slots show _passiveCards[2], [3] and [4]. The next branch can push the
                // counter into this case mid-draw: from 1 to 2 on the first slot, making slots two
                // and three show [3] and [4].
                if (passiveUpgradeCardChoiceRandomIndex % 6 == 2)
                {
                    GameObject upgradeCard = Instantiate(_passiveCards[2 + i], upgradeCardsParent.transform.position, this.transform.rotation);
                    upgradeCard.transform.SetParent(upgradeCardsParent);
                    upgradeCard.transform.localScale = new Vector3(1f, 1f, 1f);
                    upgradeCard.GetComponent<UpgradeCard>().Setup();
                    if (i == 0)
                    {
                        eventSystem.firstSelectedGameObject = upgradeCard;
                        eventSystem.SetSelectedGameObject(upgradeCard);
                        upgradeCard.GetComponent<UpgradeCard>().IsFirstSelected();
                    }
                    else if (i == 2)
                    {
                        passiveUpgradeCardChoiceRandomIndex++;
                    }
                }
                
                else if (SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel % 2 == 1 && !passivesShown)
                {
                    int index;

                    // Below 51% health, and on an even pick count, the low-health card 0 is shown
                    // and the counter is not advanced.
                    var heroBelowHalfHealth = SingletonBehaviour<UnitManager>.Instance.GetHero().Health.NormalizedHealth < 0.51f;
                    if (heroBelowHalfHealth && passiveUpgradeCardCount % 2 == 0)
                    {
                        index = 0;
                    }
                    else
                    {
                        // A counter that is a multiple of 3 turns combined on for the rest of this
                        // draw's move cards and for a re-roll of it.
                        if (passiveUpgradeCardChoiceRandomIndex % 3 == 0)
                        {
                            combined = true;
                        }
                        
                        // Cycles through entries 1, 2 and 3. For example, a counter of 4 gives
                        // index 2 and becomes 5.
                        index = 1 + passiveUpgradeCardChoiceRandomIndex % 3;
                        passiveUpgradeCardChoiceRandomIndex++;
                    }

                    GameObject upgradeCard = Instantiate(_passiveCards[index], upgradeCardsParent.transform.position, this.transform.rotation);
                    upgradeCard.transform.SetParent(upgradeCardsParent);
                    upgradeCard.transform.localScale = new Vector3(1f, 1f, 1f);
                    upgradeCard.GetComponent<UpgradeCard>().Setup();
                    if (i == 0)
                    {
                        eventSystem.firstSelectedGameObject = upgradeCard;
                        eventSystem.SetSelectedGameObject(upgradeCard);
                        upgradeCard.GetComponent<UpgradeCard>().IsFirstSelected();
                    }
                    
					passiveUpgradeCardCount++; // Increment the count after choosing a passive card
                    passivesShown = true;
                }
                else
                {
                    // Random.Range with ints excludes the upper bound, so any pool entry can be
                    // drawn. The pool must hold an entry for each move card drawn.
                    int index = Random.Range(0, _upgradeCardOptions.Count);
                    GameObject upgradeCard = Instantiate(upgradeCardPrefab, upgradeCardsParent.transform.position, this.transform.rotation);
                    upgradeCard.GetComponent<UpgradeCard>().moveSet = combined && _upgradeCardOptions[index].combinedMove != null ?
                        _upgradeCardOptions[index].combinedMove : _upgradeCardOptions[index];
                    // Every copy of the drawn move leaves the pool, so later slots in this draw
                    // cannot offer it again.
                    RemoveUpgradeCardFromList(_upgradeCardOptions[index], ref _upgradeCardOptions);
                    upgradeCard.transform.SetParent(upgradeCardsParent);
                    upgradeCard.transform.localScale = new Vector3(1f, 1f, 1f);
                    upgradeCard.GetComponent<UpgradeCard>().Setup();
                    if (i == 0)
                    {
                        eventSystem.firstSelectedGameObject = upgradeCard;
                        eventSystem.SetSelectedGameObject(upgradeCard);
                        upgradeCard.GetComponent<UpgradeCard>().IsFirstSelected();
                    }
                }
            }

            // Saving combined keeps a re-roll of this draw combined; a fresh draw clears it at its
            // start.
            _wasLevel2 = combined;
        }
        else
        {
            // Below promotion level 5, all three slots are plain move cards and combinedMove is
            // never used.
            for (int i = 0; i < 3; i++)
            {
                int index = Random.Range(0, _upgradeCardOptions.Count);
                GameObject upgradeCard = Instantiate(upgradeCardPrefab, upgradeCardsParent.transform.position, this.transform.rotation);
                upgradeCard.GetComponent<UpgradeCard>().moveSet = _upgradeCardOptions[index];
                RemoveUpgradeCardFromList(_upgradeCardOptions[index], ref _upgradeCardOptions);
                upgradeCard.transform.SetParent(upgradeCardsParent);
                upgradeCard.transform.localScale = new Vector3(1f, 1f, 1f);
                upgradeCard.GetComponent<UpgradeCard>().Setup();
                if (i == 0)
                {
                    eventSystem.firstSelectedGameObject = upgradeCard;
                    eventSystem.SetSelectedGameObject(upgradeCard);
                    upgradeCard.GetComponent<UpgradeCard>().IsFirstSelected();
                }
            }
        }

        // The re-roll card is placed after the three cards and only while re-rolls remain.
        if (numberOfReRolls > 0)
        {
            GameObject reRollCard = Instantiate(reRollPrefab, upgradeCardsParent.transform.position, this.transform.rotation);
            reRollCard.transform.SetParent(upgradeCardsParent);
            reRollCard.transform.localScale = new Vector3(1f, 1f, 1f);
            currentReRollCard = reRollCard.GetComponent<ReRollCard>();
        }
    }

    /// <summary>
    /// Removes every occurrence of the move. Walking from the end lets RemoveAt run without
    /// skipping the next entry.
    /// </summary>
    private void RemoveUpgradeCardFromList(CharacterMovementState upgradeCard, ref List<CharacterMovementState> cardOptions)
    {
        for (int i = cardOptions.Count - 1; i >= 0; --i)
        {
            if (cardOptions[i] == upgradeCard)
            {
                cardOptions.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Clears the shown cards, the re-roll card and the description text, but leaves the candidate
    /// pool as it is.
    /// </summary>
    public void RemoveUpgradeCards()
    {
        for (int i = 0; i < currentUpgradesList.Count; i++)
        {
            Destroy(currentUpgradesList[i].gameObject);
        }
        currentUpgradesList.Clear();

        if (currentReRollCard != null)
        {
            Destroy(currentReRollCard.gameObject);
        }

        cardDescription.text = "";
    }

    /// <summary>
    /// Rebuilds all slots from movesList, so indices and moveIndex run 0 to n-1 in list order.
    /// moveAmmo must be at least as long as movesList. The panel ends collapsed through MoveDown.
    /// </summary>
    public void ResetMoveListUI()
    {
        for (int i = 0; i < moveUIList.Count; i++)
        {
            Destroy(moveUIList[i].gameObject);
        }
        moveUIList.Clear();
        for (int i = 0; i < movesList.Count; i++)
        {
            AddMoveToMoveListUI(movesList[i].icon);
        }
        for (int i = 0; i < moveUIList.Count; i++)
        {
            moveUIList[i].currentAmmo = moveAmmo[i].currentAmmo;
            moveUIList[i].maxAmmo = moveAmmo[i].maxAmmo;
            moveUIList[i].UpdateBar();
            moveUIList[i].UpdateCanBePerformed();
        }
        MoveDown();
    }

    /// <summary>
    /// moveIndex must point at the same move in all three lists, since the entry is removed from
    /// each at that position.
    /// </summary>
    public void PurgeMove(int moveIndex)
    {
        GameObject moveToPurge = moveUIList[moveIndex].gameObject;
        // The hero's current move index is read before the removal and written back after it.
        int index = SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.GetCurrentMoveListIndex();
        movesList.RemoveAt(moveIndex);
        SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.SetMoveListIndexTo(index);
        moveAmmo.RemoveAt(moveIndex);
        // The slot leaves moveUIList before it is destroyed, so ResetMoveListUI does not destroy
        // it a second time.
        moveUIList.RemoveAt(moveIndex);
        Destroy(moveToPurge);
        ResetMoveListUI();
        // The coroutine runs on the Experience instance, so it survives this object's own changes.
        SingletonBehaviour<Experience>.Instance.StartCoroutine(SingletonBehaviour<Experience>.Instance.UnPauseUpgrade());
        SingletonBehaviour<PassiveManager>.Instance.CalculateHeroMaxHealth();
    }

    /// <summary>
    /// Swaps two moves chosen in the swap screen. Example: slots with indices 1 and 3 exchange
    /// movesList[1] and [3], and their moveIndex becomes 3 and 1. moveAmmo[3] then gets the ammo
    /// that was at 1, so each ammo entry follows its move.
    /// </summary>
    public void SwapMoves()
    {
        if (swapMoves1 != null && swapMoves2 != null)
        {
            int swap1Index = swapMoves1.GetComponent<MoveUI>().moveIndex;
            CharacterMovementState swappedMove = movesList[swap1Index];
            Ammo swapp1Ammo = moveAmmo[swapMoves1.GetComponent<MoveUI>().moveIndex];
            Ammo swapp2Ammo = moveAmmo[swapMoves2.GetComponent<MoveUI>().moveIndex];
            movesList[swapMoves1.GetComponent<MoveUI>().moveIndex] = movesList[swapMoves2.GetComponent<MoveUI>().moveIndex];
            movesList[swapMoves2.GetComponent<MoveUI>().moveIndex] = swappedMove;
            swapMoves1.GetComponent<MoveUI>().moveIndex = swapMoves2.GetComponent<MoveUI>().moveIndex;
            swapMoves2.GetComponent<MoveUI>().moveIndex = swap1Index;
            moveAmmo[swapMoves1.GetComponent<MoveUI>().moveIndex] = swapp1Ammo;
            moveAmmo[swapMoves2.GetComponent<MoveUI>().moveIndex] = swapp2Ammo;
            swapMoves1.GetComponent<MoveUI>().UpdateBar();
            swapMoves1.GetComponent<MoveUI>().UpdateCanBePerformed();
            swapMoves2.GetComponent<MoveUI>().UpdateBar();
            swapMoves2.GetComponent<MoveUI>().UpdateCanBePerformed();

            // The slots are rebuilt so icons match the new order, then the screen returns to
            // Normal and the upgrade pause ends.
            ResetMoveListUI();
            upgradeScreenStates = UpgradeScreenStates.Normal;
            SingletonBehaviour<Experience>.Instance.StartCoroutine(SingletonBehaviour<Experience>.Instance.UnPauseUpgrade());
            swapMoves1 = null;
            swapMoves2 = null;
        }
    }

    /// <summary>
    /// Slides the panel to yPos and sizes the slots for the current state, so upgradeScreenStates
    /// should be set before calling. Normal uses 100 px cells; Purge and Swap use larger 150 px
    /// cells.
    /// </summary>
    public void MoveUp(int yPos)
    {
        this.transform.DOLocalMoveY(yPos, 0.25f * Time.timeScale);
        _moveUpSound.Play(this.transform.position);

        if (upgradeScreenStates == UpgradeScreenStates.Normal)
        {
            _moveListParentTransform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(100, 100);
            _moveListParentTransform.GetComponent<GridLayoutGroup>().spacing = new Vector2(20, 20);
            for (int i = 0; i < moveUIList.Count; i++)
            {
                MoveUI moveUIScript = moveUIList[i].GetComponent<MoveUI>();
                moveUIScript.moveImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
                moveUIScript.moveImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100);
            }
        }
        else
        {
            _moveListParentTransform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(150, 150);
            _moveListParentTransform.GetComponent<GridLayoutGroup>().spacing = new Vector2(30, 30);
            for (int i = 0; i < moveUIList.Count; i++)
            {
                MoveUI moveUIScript = moveUIList[i].GetComponent<MoveUI>();
                moveUIScript.moveImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150);
                moveUIScript.moveImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150);
            }
        }

        for (int i = 0; i < moveUIList.Count; i++)
        {
            moveUIList[i].transform.localScale = new Vector3(1f, 1f);
            moveUIList[i].GetComponent<Image>().material = null;
            moveUIList[i].ViewAmmoBar(true);
            // In Purge or Swap, the first slot gets UI focus so controller navigation starts on a
            // move.
            if (i == 0 && upgradeScreenStates != UpgradeScreenStates.Normal)
            {
                eventSystem.SetSelectedGameObject(SingletonBehaviour<UpgradeManager>.Instance.moveUIList[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Slides the panel to a fixed -460 and shrinks the cells to 50 px with ammo bars hidden. The
    /// grid spacing is left as MoveUp set it.
    /// </summary>
    public void MoveDown()
    {
        this.transform.DOLocalMoveY(-460, 0.25f * Time.timeScale);
        _moveListParentTransform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(50, 50);
        for (int i = 0; i < moveUIList.Count; i++)
        {
            moveUIList[i].ViewAmmoBar(false);
            MoveUI moveUIScript = moveUIList[i].GetComponent<MoveUI>();
            moveUIScript.moveImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50);
            moveUIScript.moveImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50);
        }
    }

	/// <summary>
	/// Updates the cap and the gun flag for a new move on an existing entry. currentAmmo is left
	/// unchanged.
	/// </summary>
	public void SetAmmo(Ammo moveAmmoVar, CharacterMovementState moveSet)
	{
        moveAmmoVar.maxAmmo = moveSet.maxAmmo + (moveSet.maxAmmo > 0 ? SingletonBehaviour<PassiveManager>.Instance.ExtraAmmo() : 0); // Infinite ammo is -1
		moveAmmoVar.isGun = moveSet.isGun;
	}
    /// <summary>
    /// Sets current ammo to the cap. On an unlimited entry that would be -1, which is why
    /// ReloadAllAmmo skips caps of zero or less.
    /// </summary>
    public void ReloadAmmo(Ammo moveAmmoVar)
    {
        moveAmmoVar.currentAmmo = moveAmmoVar.maxAmmo;
    }

    /// <summary>
    /// The slot refresh uses the same index as the ammo entry, which relies on the lists being
    /// aligned.
    /// </summary>
    public void ReloadAllAmmo()
    {
        for (int i = 0; i < moveAmmo.Count; i++)
        {
            if (moveAmmo[i].maxAmmo > 0)
            {
                ReloadAmmo(moveAmmo[i]);
                moveUIList[i].UpdateBar();
                moveUIList[i].UpdateCanBePerformed();
            }
        }
    }

    /// <summary>
    /// Checks the ammo entries first, at or below 70% of max: with a max of 10, a current of 7
    /// counts. It then checks the slots' own copies, below 66%: a current of 6 out of 10 counts.
    /// </summary>
    public bool HasMissingAmmo()
    {
        foreach (Ammo ammo in moveAmmo)
        {
            if (ammo.maxAmmo > 0 && ammo.currentAmmo <= 0.7f * ammo.maxAmmo)
            {
                return true;
            }
        }

        foreach (MoveUI moveUI in moveUIList)
        {
            if (moveUI.currentAmmo < 0.66f * moveUI.maxAmmo && moveUI.maxAmmo > 0)
            {
                return true;
            }
        }

        return false;
    }



    /// <summary>
    /// Each re-roll uses one of the remaining re-rolls and redraws from the reduced pool. The
    /// re-roll card is only offered while the count is above zero.
    /// </summary>
    public void ReRoll()
    {
        numberOfReRolls--;
        RemoveUpgradeCards();
        Choose3UpgradeCards(true);
    }

    /// <summary>
    /// Hides each slot's unavailable marker.
    /// </summary>
    public void RemoveX()
    {
        for (int i = 0; i < moveUIList.Count; i++)
        {
            moveUIList[i].unavailableX.SetActive(false);
        }
    }

    /// <summary>
    /// Update calls this every frame while in Purge or Swap.
    /// </summary>
    public void SetSelectableMoves()
    {
        for (int i = 0; i < moveUIList.Count; i++)
        {
            moveUIList[i].SetSelectableMove();
        }
    }

    /// <summary>
    /// A gun is any move with isGun set; the result is true when the count reaches requiredCount.
    /// </summary>
    public bool HasGuns(int requiredCount)
    {
        var howManyGuns = 0;
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].isGun)
            {
                howManyGuns++;
            }
        }

        return howManyGuns >= requiredCount;
    }

    /// <summary>
    /// Checks the move's runtime type, so subclasses of ReloadMovementState count as well.
    /// </summary>
    public bool AlreadyHasReload()
    {
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i] is ReloadMovementState)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Written at the end of the promotion branch in Choose3UpgradeCards and cleared at the start
    /// of every fresh draw.
    /// </summary>
    private bool _wasLevel2;
    /// <summary>
    /// Substring matches on the lowercased animation state name, so a name such as "BigShout"
    /// counts.
    /// </summary>
    public bool HasVocalAttack()
    {
        for (int i = 0; i < movesList.Count; i++)
        {
            var moveName = movesList[i].fullBodyAnimationState.ToLower();
            if (moveName.Contains("shout") || moveName.Contains("brag"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts moves with a positive maxAmmo. The reload filter in Choose3UpgradeCards calls it with
    /// 3 and 6.
    /// </summary>
    public bool HasMovesNeedingAmmo(int requiredCount)
    {
        var howManyHave = 0;
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].maxAmmo > 0)
            {
                howManyHave++;
            }
        }

        return howManyHave >= requiredCount;
    }

    /// <summary>
    /// Moves without damageData are never counted; only a Leg damage source counts as a kick.
    /// </summary>
    public bool HasKicks(int requiredCount)
    {
        var howManyHave = 0;
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].damageData != null && movesList[i].damageData.sourceType == DamageSourceType.Leg)
            {
                howManyHave++;
            }
        }

        return howManyHave >= requiredCount;
    }

    /// <summary>
    /// A Leg move counts only if its extra force pushes up by more than 2. A y value of exactly 2
    /// does not count.
    /// </summary>
    public bool HasGroinKick(int requiredCount)
    {
        var howManyHave = 0;
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].damageData != null && movesList[i].damageData.sourceType == DamageSourceType.Leg &&
                movesList[i].damageData.extraForce.y > 2f)
            {
                howManyHave++;
            }
        }

        return howManyHave >= requiredCount;
    }

    /// <summary>
    /// Counts moves whose damage source is Arm, skipping moves without damageData.
    /// </summary>
    public bool HasPunches(int requiredCount)
    {
        var howManyHave = 0;
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].damageData != null && movesList[i].damageData.sourceType == DamageSourceType.Arm)
            {
                howManyHave++;
            }
        }

        return howManyHave >= requiredCount;
    }

    /// <summary>
    /// Substring matches on the lowercased animation state name; "black" matches anywhere in that
    /// name.
    /// </summary>
    public bool HasDodge()
    {
        for (int i = 0; i < movesList.Count; i++)
        {
            var moveName = movesList[i].fullBodyAnimationState.ToLower();
            if (moveName.Contains("dodge") || moveName.Contains("teleport") || moveName.Contains("black"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Requires an exact, case-sensitive match of the whole animation state name.
    /// </summary>
    public bool HasEggMayo()
    {
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].fullBodyAnimationState == "FartEggMayo")
            {
                return true;
            }
        }

     
        return false;
    }

    /// <summary>
    /// A case-sensitive substring test, so "Sip" matches but a lowercase "sip" does not.
    /// </summary>
    public bool HasCaffeine()
    {
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].fullBodyAnimationState.Contains("Sip"))
            {
                return true;
            }
        }

     
        return false;
    }

    /// <summary>
    /// Moves with a null animation state are skipped; any other name is lowercased and tested for
    /// each keyword.
    /// </summary>
    public bool HasAnyGrossMove()
    {
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].fullBodyAnimationState != null)
            {
                if (movesList[i].fullBodyAnimationState.ToLower().Contains("fart") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("burp") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("banana") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("filth") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("garbage") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("trash"))
                {
                    return true;
                }
            }
        }
     
        return false;
    }

    /// <summary>
    /// Uses the same null-skipping substring test with a different keyword set.
    /// </summary>
    public bool HasEgoMove()
    {
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].fullBodyAnimationState != null)
            {
                if (movesList[i].fullBodyAnimationState.ToLower().Contains("brag") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("shout") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("mob") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("gossip"))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same null-skipping substring test with tool keywords.
    /// </summary>
    public bool HasAnyToolMove()
    {
        for (int i = 0; i < movesList.Count; i++)
        {
            if (movesList[i].fullBodyAnimationState != null)
            {
                if (movesList[i].fullBodyAnimationState.ToLower().Contains("stapler") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("stapler") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("hammer") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("axe") ||
                    movesList[i].fullBodyAnimationState.ToLower().Contains("chainsaw"))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Calls SwitchOff on every slot in list order.
    /// </summary>
    public void SwitchOffMoves()
    {
        for (int i = 0; i < moveUIList.Count; i++)
        {
            moveUIList[i].SwitchOff();
        }
    }

    /// <summary>
    /// The panel holding the description text is hidden for a null or empty string and shown
    /// otherwise. The text is assigned in both cases.
    /// </summary>
    public void SetCardDesciption(string description)
    {
        if (string.IsNullOrEmpty(description))
        {
            cardDescription.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            cardDescription.transform.parent.gameObject.SetActive(true);
        }

        cardDescription.text = description;
    }

    /// <summary>
    /// Raises both cap and current ammo on every limited entry and on each slot's copy. For
    /// example, 3 of 5 with amount 2 becomes 5 of 7, while unlimited entries stay as they are.
    /// </summary>
    public void IncreaseMaxAmmo(int amount)
    {
        for (int i = 0; i < moveAmmo.Count; i++)
        {
            if (moveAmmo[i].maxAmmo > 0)
            {
                moveAmmo[i].maxAmmo += amount;
                moveAmmo[i].currentAmmo += amount;
            }
        }

        for (int i = 0; i < moveUIList.Count; i++)
        {
            if (moveUIList[i].maxAmmo > 0)
            {
                moveUIList[i].maxAmmo += amount;
                moveUIList[i].currentAmmo += amount;
            }
        }
    }
}
