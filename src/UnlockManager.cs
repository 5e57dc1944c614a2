/*
 * Keeps unlock state in PlayerPrefs: per-archetype unlock flags and trophy flags, indexed in
 * parallel with _archetypes, plus a minimumWage counter. An archetype becomes unlockable once the
 * overall promotion level and the bosses defeated both reach its thresholds.
 * CheckIfSomethingNewIsUnlocked tests for that and UnlockArchetypes applies it. Every change ends
 * in SaveUnlocks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockManager : SingletonBehaviour<UnlockManager>
{
    /// <summary>
    /// A value of 1 or more means unlocked. Missing PlayerPrefs keys load as 0, which means locked.
    /// </summary>
    public int[] unlocked;

    public OfficeArchitype[] _archetypes;
    public CharacterMovementState[] _alwaysUnlockedMoves;

    public int[] trophyUnlock;
    /// <summary>
    /// SalaryCard.Fail compares this against a card's difficulty level. RaiseWage raises it by one.
    /// </summary>
    public int minimumWage;

    // Start is called before the first frame update
    void Start()
    {
        LoadUnlocks();
        for (int i = 0; i < _archetypes.Length; i++)
        {
            if(unlocked[i] >= 1)
            {
                Debug.Log(_archetypes[i].name);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // F12 marks every archetype unlocked and saves the result.
        if (Input.GetKeyDown(KeyCode.F12))
        {
            for (int i = 0; i < _archetypes.Length; i++)
            {
                unlocked[i] = 1;
            }

            SaveUnlocks();
        }
    }

    public bool CheckIfSomethingNewIsUnlocked()
    {
        for (int i = 0; i < _archetypes.Length; i++)
        {
            if (PlayerPromotion.overallPromotionLevel >= _archetypes[i].promotionLevel && PlayerPromotion.bossesDefeated >= _archetypes[i].bossLevel && unlocked[i] < 1)
            {
                return true;
            }
        }

        return false;
    }

    public void UnlockArchetypes()
    {
        for (int i = 0; i < _archetypes.Length; i++)
        {
            if (PlayerPromotion.overallPromotionLevel >= _archetypes[i].promotionLevel && PlayerPromotion.bossesDefeated >= _archetypes[i].bossLevel && unlocked[i] < 1)
            {
                unlocked[i] = 1;
            }
        }

        SaveUnlocks();
    }


    public void SaveUnlocks()
    {
        for (int i = 0; i < unlocked.Length; i++)
        {
            // Archetypes flagged as always unlocked are never written or read, so their array
            // value stays as set in the inspector.
            if (!_archetypes[i].unlocked)
            {
                PlayerPrefs.SetInt("Unlock " + i.ToString(), unlocked[i]);
            }

            PlayerPrefs.SetInt("Trophy " + i.ToString(), trophyUnlock[i]);
        }

        PlayerPrefs.SetInt("MinimumWage", minimumWage);

        PlayerPrefs.Save();
    }

    public void LoadUnlocks()
    {
        for (int i = 0; i < unlocked.Length; i++)
        {
            if (!_archetypes[i].unlocked)
            {
                unlocked[i] = PlayerPrefs.GetInt("Unlock " + i.ToString());
            }
                

            // Grows trophyUnlock to match unlocked before writing to it. Every entry is then
            // filled from PlayerPrefs in this same loop.
            if (trophyUnlock.Length < unlocked.Length)
                trophyUnlock = new int[unlocked.Length];

            trophyUnlock[i] = PlayerPrefs.GetInt("Trophy " + i.ToString());
            
        }
        minimumWage = PlayerPrefs.GetInt("MinimumWage");
    }

    public void UnlockTrophy()
    {
        for (int i = 0; i < _archetypes.Length; i++)
        {
            // Marks the trophy for whichever archetype the current run uses.
            if (GameProgressManager.CurrentGameState.architype == _archetypes[i])
            {
                trophyUnlock[i] = 1;
            }
        }

        SaveUnlocks();
    }

    public void RaiseWage()
    {
        minimumWage += 1;
        SaveUnlocks();
    }
}
