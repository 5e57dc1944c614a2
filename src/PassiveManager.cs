/*
 * Holds the passive upgrades picked during the current run and answers gameplay queries about
 * them. On Start it copies the saved passives from the game state, hides the description panel,
 * and applies max health and ammo bonuses. Choose3PassCardUpgrades narrows the full passive pool
 * by repeat rules, promotion level and the moves or passives already owned, then deals up to three
 * distinct random cards under the upgrade cards parent. Most other methods scan
 * activePassiveUpgrades on every call, either reporting whether any passive has a flag or summing
 * a numeric field, and several heal the hero directly.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class PassiveManager : SingletonBehaviour<PassiveManager>
{
    public List<PassiveCards> passiveList = new();
    public GameObject emptyPassiveCard;
    public List<PassiveCards> activePassiveUpgrades = new();
    public List<GameObject> activePassiveList = new();
    /// <summary>
    /// Last combo count that IncreaseHealthCombo acted on, so healing is granted once per new count
    /// rather than once per frame.
    /// </summary>
    int currentCombo;
    /// <summary>
    /// Max health from the previous CalculateHeroMaxHealth call; it starts at 0, so the first call
    /// heals by the whole new maximum.
    /// </summary>
    int _lastCalculatedMaxHealth;
    EventSystem eventSystem;
    public TMP_Text cardDescription;
    [SerializeField]
    private Rigidbody _luckyBulletPrefab;
    /// <summary>
    /// Floor on which HasMoreEnemies last returned true; with the initial -1 the first qualifying
    /// floor is 2, since the test is floor &gt;= -1 + 3.
    /// </summary>
    private int _highestExtraEnemyFloor = -1;
    [SerializeField]
    private EffectSoundBank _moveUpSound;
    /// <summary>
    /// Becomes true once a clumsy enemies card has been dealt; until then such cards get extra
    /// weight in the offer pool.
    /// </summary>
    bool _hasShownClumsyEnemies;
    void Start()
    {
        eventSystem = FindObjectOfType<EventSystem>();
        // Entries are added to a separate list, so passives gained later in the run do not change
        // the saved game state list.
        for (int i = 0; i < GameProgressManager.CurrentGameState.passivesList.Count; i++)
        {
            activePassiveUpgrades.Add(GameProgressManager.CurrentGameState.passivesList[i]);
        }
        Debug.Log("Got passives " + activePassiveUpgrades.Count);
        // The description text's parent is the panel that frames the cards; it stays hidden until
        // cards are offered.
        cardDescription.transform.parent.gameObject.SetActive(false);
        CalculateHeroMaxHealth();
        CalculateMaxAmmo();
    }

    void Update()
    {
        // The combo count is read every frame, but IncreaseHealthCombo only acts when the count is
        // above 5 and differs from the last handled one.
        int comboCount = SingletonBehaviour<UnitManager>.Instance.GetCurrentlyPerformingMoveOrMoveIndex();
        IncreaseHealthCombo(comboCount);
    }

    /// <summary>
    /// Shows the description panel, destroys any earlier cards, builds an eligible pool and deals
    /// up to three cards from it.
    /// </summary>
    public void Choose3PassCardUpgrades()
    {
        cardDescription.transform.parent.gameObject.SetActive(true);
        //Destroy old Cards
        if (activePassiveList.Count > 0)
        {
            RemovePassiveCards();
        }
        List<PassiveCards> filteredList = new List<PassiveCards>();

        for (int i = 0; i < passiveList.Count; i++)
        {
            // Repeatable passives are always eligible and others only while not owned; in both
            // cases the promotion level must be below the card's maxPromotionLevel.
            if (passiveList[i].canRepeat || !activePassiveUpgrades.Contains(passiveList[i]))
            {
                if (SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel < passiveList[i].maxPromotionLevel)
                {
                    filteredList.Add(passiveList[i]);
                }
            }
        }

        // Each block from here removes cards whose effect needs a move or passive the player
        // lacks; the loops run backwards so RemoveAt never skips the element after a removed one.
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasGuns(2))
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].luckyBullet)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        if (!SingletonBehaviour<UpgradeManager>.Instance.HasMovesNeedingAmmo(3))
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].increaseAmmoSupply > 0)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        if (!SingletonBehaviour<UpgradeManager>.Instance.HasKicks(2))
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].increaseKickDamage > 0)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        if (!SingletonBehaviour<UpgradeManager>.Instance.HasGroinKick(1))
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                // A card with either groin field is removed; the else-if keeps one index from
                // being removed twice in the same pass.
                if (filteredList[i].groinPainTime > 0f)
                {
                    filteredList.RemoveAt(i);
                }
                else if (filteredList[i].stealHealthGroin > 0)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        // Clumsy enemies stays in the pool only if the player has a dodge, any gross move or
        // drunken master.
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasDodge()
            && !SingletonBehaviour<UpgradeManager>.Instance.HasAnyGrossMove()
            && !HasDrunkenMaster()
           )
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].clumsyEnemies)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }
        else if (!_hasShownClumsyEnemies)
        {
            // Each clumsy card is appended a second time to raise its draw odds; the loop starts
            // from the old last index, so appended copies are not visited again. With 10 cards and
            // one clumsy, the pool becomes 11 and the first draw picks it with chance 2/11.
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].clumsyEnemies)
                {
                    filteredList.Add(filteredList[i]);
                }
            }
        }

        if (!SingletonBehaviour<UpgradeManager>.Instance.HasPunches(2))
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].increasePunchDamage > 0)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        // The reroll healing card needs at least two rerolls available.
        if (SingletonBehaviour<UpgradeManager>.Instance.numberOfReRolls < 2)
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].reRollsHeal)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        if (!SingletonBehaviour<UpgradeManager>.Instance.HasAnyGrossMove())
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].bodyOdour)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        if (!SingletonBehaviour<UpgradeManager>.Instance.HasAnyToolMove())
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].enemiesStickToWalls)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        if (!SingletonBehaviour<UpgradeManager>.Instance.HasEggMayo())
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].corpsesCanFart)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        if (!SingletonBehaviour<UpgradeManager>.Instance.HasCaffeine())
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].caffeineHigh)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        // Scrounger is offered only with a reload move or some extra ammo from passives.
        if (!SingletonBehaviour<UpgradeManager>.Instance.AlreadyHasReload()
            && ExtraAmmo() == 0)
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].scrounger)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        if (!SingletonBehaviour<UpgradeManager>.Instance.HasVocalAttack())
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].loudMouth)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        // Removing invalid upgrades
        if (CanMissOneMove())
        {
            // Drunken master and missing an attack without breaking the combo exclude each other:
            // owning either removes the other from the pool.
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].drunkenMaster)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        if (HasDrunkenMaster())
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].canMissAttackWithoutBreakingCombo)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        // More enemies needs an ego move or drunken master.
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasEgoMove() && !HasDrunkenMaster())
        {
            for (int i = filteredList.Count - 1; i >= 0; i--)
            {
                if (filteredList[i].moreEnemies)
                {
                    filteredList.RemoveAt(i);
                }
            }
        }

        // Spawning Cards
        for (int i = 0; i < 3 && filteredList.Count > 0; i++)
        {
            // Up to three draws; when the pool runs out first, fewer than three cards are dealt.
            // The integer Random.Range excludes its upper bound, so the index is always valid.
            int randomPassiveIndex = Random.Range(0, filteredList.Count);
            GameObject emptyPassiveCardObj = Instantiate(emptyPassiveCard, transform.position, transform.rotation);
            emptyPassiveCardObj.transform.SetParent(SingletonBehaviour<UpgradeManager>.Instance.upgradeCardsParent);
            // Sets x and y scale back to 1 after reparenting under the cards container.
            emptyPassiveCardObj.transform.localScale = new Vector3(1f, 1f);
            PassiveCards randomPassiveCard = filteredList[randomPassiveIndex];
            emptyPassiveCardObj.GetComponent<PassiveUI>().passiveCardstats = randomPassiveCard;

            // Every copy of the chosen card is removed, including the extra clumsy copy, so one
            // offer never shows the same card twice.
            for (int j = filteredList.Count - 1; j >= 0; j--)
            {
                if (filteredList[j] == randomPassiveCard)
                {
                    filteredList.RemoveAt(j);
                }
            }
            // The first dealt card gets UI focus so it can be picked with keyboard or controller.
            if (i == 0)
            {
                eventSystem.firstSelectedGameObject = emptyPassiveCardObj;
                eventSystem.SetSelectedGameObject(emptyPassiveCardObj);
            }
            // Once shown, clumsy enemies stops being weighted up in later offers.
            if (randomPassiveCard.clumsyEnemies)
            {
                _hasShownClumsyEnemies = true;
            }
        }
        _moveUpSound.Play(transform.position);
        filteredList.Clear();
    }

    /// <summary>
    /// Destroys the card objects in activePassiveList, empties it, and clears and hides the
    /// description panel.
    /// </summary>
    public void RemovePassiveCards()
    {
        for (int i = 0; i < activePassiveList.Count; i++)
        {
            Destroy(activePassiveList[i]);
        }
        activePassiveList.Clear();
        cardDescription.text = null;
        cardDescription.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Heals 0.1 once for each new combo count above 5. Several increaseHealthCombo passives do not
    /// stack: the loop only sets a flag. For example, counts 6 then 7 heal twice, while a count
    /// held at 7 heals once.
    /// </summary>
    void IncreaseHealthCombo(int comboCount)
    {
        if (comboCount > 5 && currentCombo != comboCount)
        {
            bool isIncreasingHealthCombo = false;
            for (int i = 0; i < activePassiveUpgrades.Count; i++)
            {
                if (activePassiveUpgrades[i].increaseHealthCombo)
                {
                    isIncreasingHealthCombo = true;
                }
            }
            if (isIncreasingHealthCombo)
            {
                SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(0.1f);
            }
            currentCombo = comboCount;
        }
    }

    /// <summary>
    /// Returns one bonus point per increaseMaxHealthPerMove passive for each move; two such
    /// passives with 4 moves give 8.
    /// </summary>
    public int CalculateIncreasedMaxHealth(int movesListCount)
    {
        int extraHealth = 0;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].increaseMaxHealthPerMove)
            {
                extraHealth++;
            }
        }
        return extraHealth * movesListCount;
    }

    public bool HasNinjaRun()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].ninjaRun)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasDrunkenMaster()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].drunkenMaster)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only while the combo damage multiplier is above 1 and a caffeineHigh passive is owned.
    /// </summary>
    public bool HasCaffeineHigh()
    {
        if (SingletonBehaviour<ComboCounter>.Instance.GetDamageMultiplier() > 1)
        {
            for (int i = 0; i < activePassiveUpgrades.Count; i++)
            {
                if (activePassiveUpgrades[i].caffeineHigh)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Fires at most once every three floors: returning true records the floor, so a true on floor
    /// 2 makes floor 5 the next one that can qualify. A second call on the same floor returns
    /// false.
    /// </summary>
    public bool HasMoreEnemies()
    {
        int currentFloor = SingletonBehaviour<UnitManager>.Instance.GetHero().Floor;
        if (currentFloor >= _highestExtraEnemyFloor + 3)
        {
            for (int i = 0; i < activePassiveUpgrades.Count; i++)
            {
                if (activePassiveUpgrades[i].moreEnemies)
                {
                    _highestExtraEnemyFloor = currentFloor;
                    return true;
                }
            }
        }
        return false;
    }

    public bool HasLoudMouth()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].loudMouth)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsAScrounger()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].scrounger)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// New max is the archetype's starting health plus the per-move bonus plus the hero's
    /// extraHealth. Only an increase heals: going from 20 to 24 heals 4, while a drop just lowers
    /// maxHealth.
    /// </summary>
    public void CalculateHeroMaxHealth()
    {
        int newMaxHealth = GameProgressManager.CurrentGameState.architype.startingHealth
            + CalculateIncreasedMaxHealth(SingletonBehaviour<UpgradeManager>.Instance.movesList.Count)
            + SingletonBehaviour<UnitManager>.Instance.GetHero().Health.extraHealth;

        SingletonBehaviour<UnitManager>.Instance.GetHero().Health.maxHealth = newMaxHealth;

        if (newMaxHealth > _lastCalculatedMaxHealth)
        {
            SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(newMaxHealth - _lastCalculatedMaxHealth);
        }

        _lastCalculatedMaxHealth = newMaxHealth;
    }

    /// <summary>
    /// Passes each positive ammo bonus to IncreaseMaxAmmo one passive at a time; no total is
    /// computed here.
    /// </summary>
    public void CalculateMaxAmmo()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].increaseAmmoSupply > 0)
            {
                SingletonBehaviour<UpgradeManager>.Instance.IncreaseMaxAmmo(activePassiveUpgrades[i].increaseAmmoSupply);
            }
        }
    }

    /// <summary>
    /// Resets to a base of 0.1 before adding, so repeated calls do not accumulate; two passives
    /// with 0.05 each give 0.2.
    /// </summary>
    public void SetComboMultiplier()
    {
        SingletonBehaviour<ComboCounter>.Instance.comboMultiplier = 0.1f;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            SingletonBehaviour<ComboCounter>.Instance.comboMultiplier += activePassiveUpgrades[i].comboEfficiency;
        }
    }

    /// <summary>
    /// Plain sum over all passives; 0 when none add groin pain time.
    /// </summary>
    public float ExtraGroinPain()
    {
        float extraGroinPain = 0f;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            extraGroinPain += activePassiveUpgrades[i].groinPainTime;
        }
        return extraGroinPain;
    }

    /// <summary>
    /// Total ammo bonus; Choose3PassCardUpgrades also uses it to decide whether scrounger can be
    /// offered.
    /// </summary>
    public int ExtraAmmo()
    {
        int extraAmmo = 0;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            extraAmmo += activePassiveUpgrades[i].increaseAmmoSupply;
        }
        return extraAmmo;
    }

    /// <summary>
    /// Reports only whether any passive has a reduceDamage amount; the amount itself is not
    /// returned.
    /// </summary>
    public bool ReduceDamage()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].reduceDamage > 0)
            {
                return true;
            }
        }
        return false;
    }

    public bool EnemiesStickToWalls()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].enemiesStickToWalls)
            {
                return true;
            }
        }
        return false;
    }

    public bool ScreamingCorpses()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].screamingCorpses)
            {
                return true;
            }
        }
        return false;
    }

    public bool DoesHeroSmellBad()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].bodyOdour)
            {
                return true;
            }
        }
        return false;
    }

    public bool CanMissOneMove()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].canMissAttackWithoutBreakingCombo)
            {
                return true;
            }
        }
        return false;
    }

    public bool CanCorpsesFart()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].corpsesCanFart)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsPacifist()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].pacifist)
            {
                return true;
            }
        }
        return false;
    }

    public bool EnemiesAreClumsy()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].clumsyEnemies)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Heals 6 for each reRollsHeal passive, so two of them heal 12 per reroll.
    /// </summary>
    public void PerformReroll()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].reRollsHeal)
            {
                SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(6f);
            }
        }
    }

    /// <summary>
    /// Heals by the summed stealHealth of every passive; the call happens even when the sum is 0.
    /// </summary>
    public void VampirePassive()
    {
        float healthSteal = 0;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            healthSteal += activePassiveUpgrades[i].stealHealth;
        }
        SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(healthSteal);
    }

    public bool HasGroinVampirePassive()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].stealHealthGroin > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike VampirePassive, healing is skipped when the summed groin steal is 0.
    /// </summary>
    public void GroinVampirePassive()
    {
        float healthSteal = 0;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            healthSteal += activePassiveUpgrades[i].stealHealthGroin;
        }
        if (healthSteal > 0)
        {
            SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(healthSteal);
        }
    }

    public void ConsiderSpawningLuckyBullet(Vector3 pos)
    {
        // Each luckyBullet passive adds 0.2 chance; two of them give a 40% spawn chance.
        float luckyBulletChance = 0;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            luckyBulletChance += activePassiveUpgrades[i].luckyBullet ? 0.2f : 0;
        }

        if (Random.value < luckyBulletChance)
        {
            Rigidbody bullet = Instantiate(_luckyBulletPrefab, pos, Quaternion.identity);
            // Launches the bullet upward at 3 plus a random offset built from Random.onUnitSphere,
            // then adds a random spin and a random roll around z so spawned bullets vary.
            bullet.velocity = (Vector3.up * 3f) + Random.onUnitSphere.WithZ(0f).MultiplyY(0.6f);
            bullet.angularVelocity = Random.onUnitSphere * 10;
            bullet.transform.Rotate(0f, 0f, Random.value * 360f, Space.Self);
        }
    }
}
