/*
 * Defines a passive upgrade card as an asset that can be created from the editor's asset menu.
 * Each card holds its icon and description, numeric bonuses, effect flags, category flags and
 * repeat limits. PassiveUI reads its icon, name, description, max-health bonus, ammo bonus and
 * canRepeat flag.
 */
using UnityEngine;
[CreateAssetMenu]
public class PassiveCards : ScriptableObject
{
    public Sprite passiveIcon;
    /// <summary>
    /// The inspector shows this text field with 5 to 10 visible lines.
    /// </summary>
    [TextArea(5, 10)]
    public string description;
    public int increaseMaxHealth;
    public float stealHealth;
    public float stealHealthGroin;
    public int reduceDamage;
    public float groinPainTime;
    public float comboEfficiency;
    public bool increaseHealthCombo;
    public bool increaseMaxHealthPerMove;
    public int increasePunchDamage;
    public int increaseKickDamage;
    public bool enemiesStickToWalls;
    public bool lucky7DoubleDamage;
    public bool corpsesCanFart;
    public bool luckyBullet;
    public bool ninjaRun;
    public bool bodyOdour;
    public bool canMissAttackWithoutBreakingCombo;
    public bool reRollsHeal;
    public bool pacifist;
    public bool clumsyEnemies;
    public int increaseAmmoSupply;
    public bool drunkenMaster;
    public bool caffeineHigh;
    public bool scrounger;
    public bool screamingCorpses;
    public bool moreEnemies;
    public bool loudMouth;
    public bool isPassiveDiversifier;
    public bool isPassiveBasic;
    public bool isPassiveHumour;
    /// <summary>
    /// When false, PassiveUI removes the card from PassiveManager's passiveList once it is picked.
    /// </summary>
    public bool canRepeat;
    public int maxPromotionLevel = 9999;
}
