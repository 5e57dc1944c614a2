/*
 * Plays the nightmare and boss scenes and checks what happens at the end of a level: PlayerPrefs
 * flags, scene changes, wipes, speech bubbles, the boss's health thresholds, reinforcements and
 * the victory screen. Text is checked in the host's "look" output, where each line names an
 * object's path and its text. Units are found by name among all loaded Units. Hit applies damage
 * directly through TakeDamage with the target's head, so threshold tests need no fighting.
 * HitDownTo turns a target health into the damage needed to reach it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

// The nightmare and the boss level, played through the example's own scenes and commands.
public class LevelEndTests
{
    /// <summary>
    /// First throws when no unit has that name, so a unit that was never spawned fails the test
    /// here.
    /// </summary>
    static Unit Named(string name) => UnityEngine.Object.FindObjectsOfType<Unit>().First(u => u.name == name);

    /// <summary>
    /// Only spawned copies of the Enemy prefab have this name, so the boss and the scene's own
    /// units are not counted.
    /// </summary>
    static int Reinforcements => UnityEngine.Object.FindObjectsOfType<Unit>().Count(u => u.name == "Enemy(Clone)");

    // A punch of the hero's on the target's head, as its fist deals it.
    static void Hit(Unit target, float damage)
    {
        Rigidbody head = target.Movement.Head;
        target.Health.TakeDamage(new Damage(Hero, damage, DamageType.Melee, head, head.position, Vector3.zero, null, 0f));
    }

    static void HitDownTo(Unit target, float health)
    {
        // For example, the boss at 18 health brought down to 14 takes a hit of 4.
        Hit(target, target.Health.CurrentHealth - health);
    }

    [Fact]
    public void NightmareIsMarkedSeenAfterSixSecondsThenWipesToTheOffice()
    {
        // The flag must still be 0 at 5.5 s and 1 by 6.1 s, while the scene is still Nightmare.
        // The wipe is then under way at 6.4 s, and the office is loaded by 6.9 s.
        Host host = Scene("Nightmare");
        host.Do("wait 5.5");
        Assert.Equal(0, PlayerPrefs.GetInt("Has_Been_Through_Nightmare"));
        Assert.NotEqual(GameObject.Find("LampLeft").GetComponent<Light>().color, GameObject.Find("LampRight").GetComponent<Light>().color);
        host.Do("wait 0.6");
        Assert.Equal(1, PlayerPrefs.GetInt("Has_Been_Through_Nightmare"));
        Assert.Equal("Nightmare", ActiveScene);
        host.Do("wait 0.3");
        Transform hole = GameObject.Find("Hole").transform;
        Assert.True(SceneFadeOutWipe.Instance.IsFading);
        Assert.InRange(hole.localScale.x, 0.01f, 0.5f);
        // With a precision of 1, both values are rounded to one decimal place, so the hole stays
        // centred on the hero's torso.
        Assert.Equal(UnitManager.Instance.GetHero().Movement.Torso.position.x, hole.position.x, 1);
        host.Do("wait 0.5");
        Assert.Equal("Office", ActiveScene);
    }

    [Fact]
    public void LeavingTheNightmareEarlyAlsoMarksItSeen()
    {
        Host host = Scene("Nightmare");
        host.Do("wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("Has_Been_Through_Nightmare"));
        // Loading another scene after only 1 s must still set the flag, within 0.1 s.
        SceneManager.LoadScene("Title");
        host.Do("wait 0.1");
        Assert.Equal("Title", ActiveScene);
        Assert.Equal(1, PlayerPrefs.GetInt("Has_Been_Through_Nightmare"));
    }

    [Fact]
    public void BossThresholdsTalkRageDropAPresentAndHisDeathBringsVictory()
    {
        // At difficulty 2 the boss has 19 health. The hero's long invulnerability keeps the
        // reinforcements from ending the run while the thresholds are walked down.
        Host host = Scene("Boss", ("difficulty", 2));
        host.Do("wait 0.5");
        Unit boss = Named("Boss");
        Assert.Equal(19f, boss.Health.maxHealth);
        Assert.Same(boss.Health, EnemyHealthBar.Instance.enemyHealth);
        UnitManager.Instance.GetHero().Health.SetInvulnerable(1000f);

        // The health steps are 19 to 18 (SECURITY!), 14 (rage), 9 (present and storm), 4 (the last
        // taunt) and 0 (death). Each line is checked after the hit that crosses its threshold.
        Hit(boss, 1f);
        Assert.Contains("Boss/SpeechBubble/Text: SECURITY!", host.Do("look"));
        HitDownTo(boss, 14f);
        // The output of this wait carries the log line for the rage movement state, played within
        // 0.8 s of the boss reaching 14.
        string look = host.Do("wait 0.8");
        Assert.Contains("Play movement state  Boss Rage", look);
        look = host.Do("look");
        Assert.Contains("NOW I'M ANGRY!", look);
        Assert.Contains("Boss: Enemy, floor 0", look);
        Assert.Equal("Boss Rage", boss.Movement.CurrentMovementState.name);
        // The bar fill is 14/19 ≈ 0.7368, compared at two decimal places, so 0.74.
        Assert.Equal(14f / 19f, EnemyHealthBar.Instance.barFill.localScale.x, 2);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BonusPresent>());
        Assert.Null(GameObject.Find("Storm"));
        HitDownTo(boss, 9f);
        look = host.Do("look");
        Assert.Contains("TAKE A BONUS AND GET OUT!", look);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BonusPresent>());
        Assert.NotNull(GameObject.Find("Storm"));
        HitDownTo(boss, 4f);
        Assert.Contains("YOU'LL NEVER WORK IN THIS TOWN AGAIN!", host.Do("look"));

        // VICTORY must be absent before the last hit, so it appears only when the boss dies.
        Assert.DoesNotContain("VICTORY", host.Do("look"));
        HitDownTo(boss, 0f);
        host.Do("wait 1");
        look = host.Do("look");
        Assert.Contains("MY... CORNER... OFFICE...", look);
        Assert.Contains("VICTORY! THE CORNER OFFICE IS YOURS", look);
        Assert.Contains("selected: Canvas/VictoryScreen/SeeUnlocks", look);
        Assert.True(VictoryScreen.Instance.HasWon);
        Assert.True(Time.timeScale < 0.5f);
        Assert.Equal(1, PlayerPromotion.bossesDefeated);
        Assert.Equal(1, PlayerPrefs.GetInt("Trophy 0"));
        Assert.Equal(1, PlayerPrefs.GetInt("MinimumWage"));
        // Submitting the selected button loads Unlock at once and brings the time scale back from
        // the slow motion to 0.9–1.
        host.Do("submit");
        Assert.Equal("Unlock", ActiveScene);
        Assert.InRange(Time.timeScale, 0.9f, 1f);
        host.Do("wait 0.1");
        Assert.Contains("UnlockCard(Clone)/Name: Caffeine Addict", host.Do("look"));
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock 3"));
    }

    [Fact]
    public void ReinforcementsComeByTheBossHealth()
    {
        // Timeline: no reinforcements by 1.5 s and two by 3.5 s. After the boss is brought down to
        // 5, there are five within the next 10 s.
        Host host = Scene("Boss");
        UnitManager.Instance.GetHero().Health.SetInvulnerable(1000f);
        host.Do("wait 1.5");
        Assert.Equal(0, Reinforcements);
        host.Do("wait 2");
        Assert.Equal(2, Reinforcements);
        HitDownTo(Named("Boss"), 5f);
        host.Do("wait 10");
        Assert.Equal(5, Reinforcements);
    }

    // No elevator brings the hero back on the roof: falling off it ends the run.
    [Fact]
    public void AHeroFallingOffTheRoofGetsGameOver()
    {
        Host host = Scene("Boss");
        // Do runs the commands in order. One second of walking left takes the hero off the roof's
        // edge, and it must be dead within the next 9 s.
        Do(host, "hold Left", "wait 1", "release Left", "wait 9");
        Assert.False(Hero.Health.IsAlive);
        Assert.Contains("GameOverScreen/Heading: GAME OVER", host.Do("look"));
    }

    [Fact]
    public void TheHelicopterBringsTheFallenBossBack()
    {
        Host host = Scene("Boss");
        host.Do("wait 0.5");
        Unit boss = Named("Boss");
        // The boss is teleported to x 10, 8 below the roof. Within 0.3 s it must be clinging to
        // the helicopter above y 4, at about 6 from the centre on either side (hence Math.Abs;
        // precision 0 rounds to whole units).
        boss.Movement.CharacterPhysics.TeleportToPosition(Quaternion.identity, new Vector3(10f, -8f, 0f), true);
        host.Do("wait 0.3");
        Assert.Equal("Cling To Helicopter", boss.Movement.CurrentMovementState.name);
        Assert.Equal(6f, Math.Abs(boss.Position.x), 0);
        Assert.True(boss.Position.y > 4f);
        // Three seconds later the boss is back on floor 0, at standing height, alive and out of
        // the clinging state.
        host.Do("wait 3");
        Assert.Equal(0, boss.Floor);
        Assert.InRange(boss.Position.y, 0.3f, 1f);
        Assert.True(boss.Health.IsAlive);
        Assert.NotEqual("Cling To Helicopter", boss.Movement.CurrentMovementState.name);
    }

    [Fact]
    public void NpcsTalkOnTheirTimersAndTheReceptionistTurnsWhenHit()
    {
        Host host = Scene("Boss");
        // The speech timers: no bubble at 0.4 s, the secretary's line by 0.9 s without the boss's,
        // and the boss's taunt by 1.7 s, while it plays Boss Taunt.
        host.Do("wait 0.4");
        Assert.DoesNotContain("SpeechBubble", host.Do("look"));
        host.Do("wait 0.5");
        string look = host.Do("look");
        Assert.Contains("Secretary/SpeechBubble/Text: MR. BIGGS WILL SEE YOU NOW.", look);
        Assert.DoesNotContain("Boss/SpeechBubble", look);
        host.Do("wait 0.8");
        Assert.Contains("Boss/SpeechBubble/Text: SO YOU'RE THE NEW HIRE? YOU'RE FIRED!", host.Do("look"));
        Assert.Equal("Boss Taunt", Named("Boss").Movement.CurrentMovementState.name);

        Unit secretary = Named("Secretary");
        Assert.Equal(FactionType.Neutral, secretary.Faction);
        // One hit is enough to turn the neutral secretary into an enemy and make her speak.
        Hit(secretary, 1f);
        Assert.Contains("Secretary/SpeechBubble/Text: HOW DARE YOU!", host.Do("look"));
        Assert.Equal(FactionType.Enemy, secretary.Faction);
    }

    [Fact]
    public void ABossWhoseDeathEndsTheLevelWipesToTheNextScene()
    {
        Host host = Scene("Boss");
        host.Do("wait 0.5");
        Unit boss = Named("Boss");
        // The test takes the boss's last CharacterHealthTrigger as its death trigger. It switches
        // that trigger's private fields by name from victory and slow motion to ending the level.
        CharacterHealthTrigger death = boss.GetComponents<CharacterHealthTrigger>().Last();
        Scenes.Set(death, "_victory", false);
        Scenes.Set(death, "_timeSlow", false);
        Scenes.Set(death, "_endLevel", true);
        HitDownTo(boss, 0f);
        host.Do("wait 0.3");
        Assert.True(SceneFadeOutWipe.Instance.IsFading);
        Assert.Equal("Boss", ActiveScene);
        // The wipe is still in the boss scene at 0.3 s, and Unlock is loaded by 1.3 s.
        host.Do("wait 1");
        Assert.Equal("Unlock", ActiveScene);
    }
}
