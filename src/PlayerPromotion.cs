/*
 * Keeps the player's promotion progress and stores it in PlayerPrefs. On Start it copies the door
 * level from the current game state when one exists, then loads the saved values. Saving writes
 * all five keys together and flushes them to disk. Resetting zeroes only the level and the boss
 * count, then saves.
 */
using UnityEngine;

public class PlayerPromotion : SingletonBehaviour<PlayerPromotion> {
    public int promotionLevel;

    public int promotionDoorLevel;

    public bool hasUnlocked;

    /// <summary>
    /// These static fields are shared by every instance, while the instance fields belong to this
    /// component alone.
    /// </summary>
    public static int bossesDefeated;
    public static int overallPromotionLevel;
    public static string friendsName;

    public int difficultyLevel;

    public bool IsActive {
        get { return gameObject.activeSelf; }
    }

    // Start is called before the first frame update
    void Start() {
        if(GameProgressManager.CurrentGameState != null) {
            promotionDoorLevel = GameProgressManager.CurrentGameState.promotionDoorLevel;
            Debug.Log("GameProgressManager.CurrentGameState.promotionLevel " + GameProgressManager.CurrentGameState.promotionLevel + 
                " GameProgressManager.CurrentGameState.promotionDoorLevel " + GameProgressManager.CurrentGameState.promotionDoorLevel);
        }
        // A key that was never saved reads as 0, or as an empty string for the name, so a first
        // run starts from zero.
        LoadPlayerPromotion();
        hasUnlocked = false;
    }

    // Update is called once per frame
    void Update() {

    }

    public void SavePlayerPromotion() {

        PlayerPrefs.SetInt("promoLevel", promotionLevel);

        PlayerPrefs.SetInt("BossesDefeated", bossesDefeated);
        PlayerPrefs.SetInt("overallPromoLevel", overallPromotionLevel);

        PlayerPrefs.SetString("friendName", friendsName);
        PlayerPrefs.SetInt("difficulty", difficultyLevel);

        PlayerPrefs.Save();

    }

    public void LoadPlayerPromotion() {
        promotionLevel = PlayerPrefs.GetInt("promoLevel");
        bossesDefeated = PlayerPrefs.GetInt("BossesDefeated");
        overallPromotionLevel = PlayerPrefs.GetInt("overallPromoLevel");
        friendsName = PlayerPrefs.GetString("friendName");
        difficultyLevel = PlayerPrefs.GetInt("difficulty");
    }

    public void ResetPromotion() {
        // Overall level, friend's name and difficulty are left as they are, and the save writes
        // them back unchanged.
        promotionLevel = 0;
        bossesDefeated = 0;
        SavePlayerPromotion();
    }
}
