/*
 * Builds the office level's data objects in code: floor infos, colour profiles, perks and upgrade
 * moves, with plain values and no art. Floor puts a ColorsProfile from Colors into a new
 * FloorInfo. Perks and UpgradeMoves fetch each named object through Assets and then write its card
 * description; for a perk, a setter lambda also writes one effect field. UpgradeMoves links the
 * kick, pistol and fart moves to their combined versions before it returns the list.
 */
using System.Collections.Generic;
using UnityEngine;

// The office level's data assets (floor infos, colour profiles, perks, upgrade moves), plain values, blank art.
public static class LevelAssets
{
    /// <summary>
    /// Returns a material built with a null shader, so it has nothing but a name.
    /// </summary>
    public static Material Mat(string name)
    {
        return new Material((Shader)null) { name = name };
    }

    public static FloorInfo Floor(string name, FloorHolder[] prefabs, GameObject[] workers, bool elevator, bool hideLadders, ColorsProfile colors)
    {
        // CreateInstance makes a new FloorInfo on each call, so two calls with the same name give
        // two separate objects that share only the passed-in arrays and profile.
        FloorInfo info = ScriptableObject.CreateInstance<FloorInfo>();
        info.name = name;
        info.floorPrefabs = prefabs;
        info.workingEnemyPrefabs = workers;
        info.alwaysUseElevator = elevator;
        info.hideLadders = hideLadders;
        info.colorProfile = colors;
        return info;
    }

    /// <summary>
    /// Derives every sky shade from one colour. Unity's Color * float scales all four channels,
    /// alpha included. For example, sky (0.8, 0.6, 0.4, 1) gives a bottom of (0.4, 0.3, 0.2, 0.5)
    /// and ambient light of (0.24, 0.18, 0.12, 0.3). Fog keeps the sky colour unchanged and the sun
    /// stays white.
    /// </summary>
    public static ColorsProfile Colors(string name, Color sky, bool storm)
    {
        ColorsProfile profile = ScriptableObject.CreateInstance<ColorsProfile>();
        profile.name = name;
        profile.skyColorTop = sky;
        profile.skyColorBottom = sky * 0.5f;
        profile.ambientLight = sky * 0.3f;
        profile.fogColor = sky;
        profile.sunLightColor = Color.white;
        profile.activateStorm = storm;
        return profile;
    }

    // The perks offered on the perk screen (PassiveManager.passiveList); the names are what the cards show.
    public static List<PassiveCards> Perks()
    {
        // Twenty-two cards, each built by Perk. Each lambda writes one effect field; for example,
        // Thick Skin sets increaseMaxHealth to 5. Every other field stays as Assets.Perk returned
        // it.
        return new List<PassiveCards>
        {
            Perk("Thick Skin", "+5 MAX HEALTH", p => p.increaseMaxHealth = 5),
            Perk("Team Player", "COMBO LEVELS UP FASTER", p => p.comboEfficiency = 0.1f),
            Perk("Vampire", "HEAL 1 FOR EACH KILL", p => p.stealHealth = 1f),
            Perk("Thick Hide", "TAKE 1 LESS DAMAGE", p => p.reduceDamage = 1),
            Perk("Pacifist", "SKIPPING A FLOOR REWARDS ITS ENEMIES' XP", p => p.pacifist = true),
            Perk("Groin Vampire", "HEAL 1 FOR EACH HIT IN THE GROIN", p => p.stealHealthGroin = 1f),
            Perk("Low Blow", "HITS IN THE GROIN STUN 1 S LONGER", p => p.groinPainTime = 1f),
            Perk("Second Wind", "HEAL A LITTLE WITH EACH MOVE AFTER THE FIFTH", p => p.increaseHealthCombo = true),
            Perk("Well Rounded", "+1 MAX HEALTH FOR EACH MOVE YOU HAVE", p => p.increaseMaxHealthPerMove = true),
            Perk("Iron Fist", "ARM ATTACKS DO 1 MORE DAMAGE", p => p.increasePunchDamage = 1),
            Perk("Steel Toes", "KICKS DO 1 MORE DAMAGE", p => p.increaseKickDamage = 1),
            Perk("Rotten Corpses", "KILLED ENEMIES MAY FART", p => p.corpsesCanFart = true),
            Perk("Lucky Bullet", "1 IN 5 KILLS TOSSES UP A LUCKY BULLET", p => p.luckyBullet = true),
            Perk("Second Chance", "ONE MISSED ATTACK DOESN'T BREAK YOUR COMBO", p => p.canMissAttackWithoutBreakingCombo = true),
            Perk("Retail Therapy", "EACH REROLL HEALS 6", p => p.reRollsHeal = true),
            Perk("Clumsy Enemies", "ENEMIES SLIP WHEN THEY MISS OR LAND", p => p.clumsyEnemies = true),
            Perk("Bigger Clips", "+2 AMMO FOR EACH MOVE WITH AMMO", p => p.increaseAmmoSupply = 2),
            Perk("Drunken Master", "BREAKING A COMBO OF 5+ BLASTS AWAY AND PANICS THE ENEMIES", p => p.drunkenMaster = true),
            Perk("Scrounger", "TWO PRESENTS AFTER A PROMOTION DOOR", p => p.scrounger = true),
            Perk("Screaming Corpses", "HITTING A CORPSE DOUBLES YOUR NEXT HIT", p => p.screamingCorpses = true),
            Perk("Overtime", "A BONUS WAVE WHEN YOU CLEAR A FLOOR, EVERY 3 FLOORS", p => p.moreEnemies = true),
            Perk("Loud Mouth", "SHOUTS REACH FURTHER AND PUSH HARDER", p => p.loudMouth = true),
        };
    }

    /// <summary>
    /// Takes the card by name from Assets.Perk, writes the description the card shows, and then
    /// applies the effect setter to that same object.
    /// </summary>
    static PassiveCards Perk(string name, string description, System.Action<PassiveCards> set)
    {
        PassiveCards perk = Assets.Perk(name);
        perk.description = description;
        set(perk);
        return perk;
    }

    // Moves every run can pick on the upgrade screen (UnlockManager._alwaysUnlockedMoves); a combined move is a mutation.
    public static CharacterMovementState[] UpgradeMoves()
    {
        // Kick gets Flying Kick as its combined move before the array is built, and the array
        // returns this same kick object.
        CharacterMovementState kick = Move("Kick", "A KICK THAT LIFTS THE ENEMY OFF ITS FEET");
        kick.combinedMove = Move("Flying Kick", "A KICK WITH A RUN-UP");
        // Pistol and Fart are reached through Assets.Move, which leaves their own descriptions
        // untouched here. Pistol's description is written later by the Move call in the array,
        // while Fart is not in the returned array at all; only its combined move is set.
        Assets.Move("Pistol").combinedMove = Move("Machine Gun", "THREE SHOTS AT A TIME");
        Assets.Move("Fart").combinedMove = Move("Egg Mayo Fart", "A FART THAT FIRES POO BEHIND YOU"); // the Slob's move
        // Twenty moves with Punch first. Each one goes through Move, so each gets the description
        // shown on the upgrade screen.
        return new[] { Move("Punch", "A QUICK PUNCH"), kick, Move("Slap", "A SLAP, LEFT THEN RIGHT"), Move("Dropkick", "JUMP AT THE ENEMY FEET FIRST"),
            Move("Headbutt", "A QUICK BLOW WITH THE HEAD"), Move("Shout", "A SHOUT THAT BLOWS THE ENEMIES IN FRONT BACK"),
            Move("Gossip", "THE ENEMIES IN FRONT TURN ON ONE OF THEM"), Move("Yawn", "PUTS THE ENEMIES AROUND YOU TO SLEEP"),
            Move("Teleport", "TAKES YOU 3 STEPS AHEAD IN A FLASH"), Move("Pistol", "SHOOTS THE ENEMY IN FRONT, 6 ROUNDS"),
            Move("Mail Bomb", "THROWS A PARCEL THAT EXPLODES, 2 OF THEM"), Move("Reload", "ONE MORE ROUND FOR 2 OF YOUR MOVES"),
            Move("Mob Justice", "THE FLOOR TURNS ON ONE WORKER, WHO FLEES"), Move("Levitate", "LIFTS EVERY ENEMY ON THE FLOOR"),
            Move("Earthquake", "JUMP AND SLAM THE FLOOR, KNOCKING ENEMIES OVER"), Move("Mind Blast", "GIVES EVERY ENEMY ON THE FLOOR A HEADACHE"),
            Move("Black Hole", "PULLS THE ENEMIES AROUND YOU IN"), Move("Thunder Clap", "A CLAP THAT KNOCKS DOWN THE ENEMIES AROUND YOU"),
            Move("Coffee Break", "DOUBLE XP FOR THE NEXT 3 KILLS"), Move("Force Push", "PUSHES THE ENEMIES IN FRONT AWAY") };
    }

    /// <summary>
    /// Same pattern as Perk: the object comes from Assets.Move and only moveDescription is written,
    /// so its combat data stays as Assets built it.
    /// </summary>
    static CharacterMovementState Move(string name, string description)
    {
        CharacterMovementState move = Assets.Move(name);
        move.moveDescription = description;
        return move;
    }
}
