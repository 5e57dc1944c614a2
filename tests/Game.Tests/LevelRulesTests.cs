/*
 * Checks the office level's rules around fighting, mostly with one enemy placed at a chosen x and
 * health and given debug keys. KeypadPlus adds one to the combo. LeftControl with PageUp or
 * PageDown moves the hero one floor. Ten KeypadMinus presses kill the hero. The helpers drive
 * movement frame by frame: WalkUpTo and Climb repeat empty commands until a position is reached,
 * and the tests rely on each of those commands moving the game on. Results are read from
 * components, PlayerPrefs, scene names and the host's "look" text.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

// The office level's rules around the fight: the combo counter, damage numbers, the enemy health bar, falling out of
// the screen, the pacifist perk, colours, weather and camera, game over's buttons and the level's exits.
public class LevelRulesTests
{
    // --- Combo counter ---

    // One enemy of the given health in front of the hero (alone on its floor: no waves, no workers).
    static Unit Opponent(Host host, float x, float health = 30f)
    {
        // The enemy is spawned just above floor 0. Max and current health are set together so that
        // it starts full at the given value, 30 by default, which no hit in these tests can use
        // up. The 0.3 s wait lets it settle first.
        Unit enemy = UnityEngine.Object.Instantiate(Characters.Enemy, new Vector3(x, 0.1f, 0f), Quaternion.identity).GetComponent<Unit>();
        enemy.Health.maxHealth = health;
        enemy.Health.SetCurrentHealth(health);
        host.Do("wait 0.3");
        return enemy;
    }

    static void WalkUpTo(Host host, Unit enemy)
    {
        host.Do("hold Right");
        // This brings the gap back to the 0.7 that Opponent started from. The loop has no frame
        // limit, so an enemy that keeps moving away would keep it running.
        while (enemy.Position.x - Hero.Position.x > 0.7f)
        {
            host.Do("");
        }
        host.Do("release Right");
    }

    static TMPro.TMP_Text ComboText => ComboCounter.Instance.GetComponent<TMPro.TMP_Text>();

    [Fact]
    public void HitsBuildTheComboAndItsColourLevelAndAMissWithAnEnemyNearBreaksIt()
    {
        Host host = Level(alone: true, wait: 0.1f);
        Unit enemy = Opponent(host, 0.7f);
        enemy.AI.enabled = false; // a dummy: it does not hit back
        // Nine presses put the combo at 9, still level 0 and white. The punch then makes 10, which
        // reaches level 1 and turns the text yellow.
        for (int i = 0; i < 9; i++)
        {
            host.Do("press KeypadPlus");
        }
        host.Do("wait 0.3");
        Assert.Equal(0, ComboCounter.Instance.ComboLevel);
        Assert.Equal(Color.white, ComboText.color);

        host.Do("press Z");
        host.Do("wait 0.4");
        Assert.Contains("text Canvas/HUD/Combo: 10", host.Do("look"));
        Assert.Equal(1, ComboCounter.Instance.ComboLevel);
        Assert.Equal(Color.yellow, ComboText.color);
        float health = enemy.Health.CurrentHealth;
        WalkUpTo(host, enemy);
        Do(host, "press Z", "wait 0.4");
        // At combo level 1 the kick deals exactly 1 more than its base damage, and the combo
        // reaches 11.
        Assert.Equal(UpgradeManager.Instance.movesList[1].damageData.baseDamage + 1f, health - enemy.Health.CurrentHealth);
        Assert.Contains("text Canvas/HUD/Combo: 11", host.Do("look"));

        // Walking away and waiting does not reset the combo, which stays at 11.
        Do(host, "hold Left", "wait 0.2", "release Left", "wait 0.5");
        Assert.Contains("text Canvas/HUD/Combo: 11", host.Do("look"));
        // After the walk left the hero faces away, so this swing misses the nearby enemy. The miss
        // resets the combo to 0, level 0 and white.
        Do(host, "press Z", "wait 0.8");
        Assert.Contains("text Canvas/HUD/Combo: 0", host.Do("look"));
        Assert.Equal(0, ComboCounter.Instance.ComboLevel);
        Assert.Equal(Color.white, ComboText.color);
    }

    // Screaming Corpses: hitting a corpse makes the hero's next hit deal double damage (ComboCounter.SetDoubleDamageFor).
    [Fact]
    public void HittingACorpseWithScreamingCorpsesDoublesTheNextHitOnly()
    {
        PassiveCards perk = Assets.Perk("Screaming Corpses");
        perk.screamingCorpses = true;
        Host host = Level(change: state => state.passivesList.Add(perk), alone: true, wait: 0.1f);
        Unit enemy = Opponent(host, 0.7f);
        enemy.AI.enabled = false;
        // The corpse-to-be, at x -4, is away from the dummy. The 3 damage kills it, and that
        // killing blow must leave the multiplier at 1.
        Unit corpse = UnityEngine.Object.Instantiate(Characters.Enemy, new Vector3(-4f, 0.1f, 0f), Quaternion.identity).GetComponent<Unit>();
        host.Do("wait 0.3");
        corpse.Health.TakeDamage(new Damage(Hero, 3f, DamageType.Melee));
        host.Do("wait 0.5");
        Assert.Equal(1, ComboCounter.Instance.GetDamageMultiplier());

        // Hitting the dead body sets the multiplier to 2. The next punch takes 30 to 28 and uses
        // it up, and the swing after it takes 28 to 26.
        corpse.Health.TakeDamage(new Damage(Hero, 1f, DamageType.Melee));
        Assert.Equal(2, ComboCounter.Instance.GetDamageMultiplier());
        Do(host, "press Z", "wait 0.4");
        Assert.Equal(28f, enemy.Health.CurrentHealth);
        Assert.Equal(1, ComboCounter.Instance.GetDamageMultiplier());
        WalkUpTo(host, enemy);
        Do(host, "press Z", "wait 0.4");
        Assert.Equal(26f, enemy.Health.CurrentHealth);
    }

    // The archetypes' starting perks: the Jogger's ninja run, the Slob's body odour where it teleports, and the Caffeine
    // Addict's caffeine high (no damage taken while its next hit is doubled).
    [Fact]
    public void EachArchetypesStartingPerkActs()
    {
        // Each archetype gets a new Level. Archetype 1 runs in the ninja state. Archetype 2 uses
        // its Teleport move toward an enemy at 3.8, which then becomes Revulsed.
        Host host = Level(archetype: 1, alone: true, wait: 0.1f);
        Do(host, "hold Left", "wait 0.5");
        Assert.Equal("Run Ninja", State(Hero));

        host = Level(archetype: 2, moves: new[] { "Teleport" }, waves: false, alone: true, wait: 0.5f);
        Unit enemy = EnemyAt(host, 3.8f);
        Do(host, "press Z", "wait 0.35");
        Assert.Equal("Revulsed", State(enemy));

        PassiveCards perk = Assets.Perk("Screaming Corpses");
        perk.screamingCorpses = true;
        host = Level(archetype: 3, change: state => state.passivesList.Add(perk), alone: true, wait: 0.1f);
        // For archetype 3, the corpse of 3 health is killed and then hit, which makes the next hit
        // double. A 2-damage hit on the hero then costs no health but brings the multiplier back
        // to 1.
        Unit corpse = Opponent(host, -4f, 3f);
        corpse.Health.TakeDamage(new Damage(Hero, 3f, DamageType.Melee));
        host.Do("wait 0.5");
        corpse.Health.TakeDamage(new Damage(Hero, 1f, DamageType.Melee));
        Hero.Health.TakeDamage(new Damage(corpse, 2f, DamageType.Melee));
        Assert.Equal(Hero.Health.maxHealth, Hero.Health.CurrentHealth);
        Assert.Equal(1, ComboCounter.Instance.GetDamageMultiplier());
    }

    // --- Health: damage numbers and flash, the enemy health bar, falling out of the screen ---

    [Fact]
    public void AHitShowsItsDamageNumberRisingAndFlashesTheEnemy()
    {
        Host host = Level(alone: true, wait: 0.1f);
        Unit enemy = Opponent(host, 0.7f);
        enemy.AI.enabled = false;
        MeshRenderer head = enemy.Movement.Head.GetComponent<MeshRenderer>();
        Material normal = head.sharedMaterial;
        host.Do("press Z");
        // Frames are stepped until the punch lands, so the flash material is read on the first
        // frame of damage.
        while (enemy.Health.CurrentHealth == 30f)
        {
            host.Do("");
        }
        Material flash = head.sharedMaterial;
        Assert.NotSame(normal, flash);
        Assert.True(flash.GetColor("_EmissionColor").g > 0.8f, "no flash");
        Assert.Contains("text Effects/DamageNumber(Clone): 1", host.Do("look"));
        float y = UnityEngine.Object.FindObjectOfType<DamageNumber>().transform.position.y;
        host.Do("wait 0.5");
        // After 0.5 s the flash material is gone, the enemy's own material is back, and the number
        // has risen 0.2 (checked to one decimal). It is gone 0.6 s later.
        Assert.NotSame(flash, head.sharedMaterial);
        Assert.Equal("_enemyMaterial", head.sharedMaterial.name); // the enemy's own material again (CharacterColors)
        Assert.Equal(y + 0.2f, UnityEngine.Object.FindObjectOfType<DamageNumber>().transform.position.y, 1);
        host.Do("wait 0.6");
        Assert.DoesNotContain("DamageNumber", host.Do("look"));
    }

    [Fact]
    public void TheToughGuysHealthShowsOnTheEnemyBarOnceTheHeroIsOnItsFloorAndGoesTwoSecondsAfterItsDeath()
    {
        Host host = Level(change: state => state.maxXPPoints = 1000);
        GameObject toughGuy = EnemySpawner.Instance.enemyToughGuyPrefab[0];
        // The hero goes up to floor 1 before the tough guy (8 health) spawns on floor 0. The bar
        // stays empty until the hero comes back down to its floor.
        Do(host, "hold LeftControl", "press PageUp", "release LeftControl", "wait 0.5");
        Assert.Equal(1, Hero.Floor);
        Unit guy = UnityEngine.Object.Instantiate(toughGuy, new Vector3(-6f, 0.1f, 0f), Quaternion.identity).GetComponent<Unit>();
        host.Do("wait 0.5");
        Assert.Null(EnemyHealthBar.Instance.enemyHealth);
        Assert.False(EnemyHealthBar.Instance.barHolder.activeSelf);

        Do(host, "hold LeftControl", "press PageDown", "release LeftControl", "wait 0.5");
        Assert.Equal(0, Hero.Floor);
        Assert.Same(guy.Health, EnemyHealthBar.Instance.enemyHealth);
        Assert.True(EnemyHealthBar.Instance.barHolder.activeSelf);
        Assert.Equal(8f, guy.Health.maxHealth);

        int xp = Experience.Instance.XPPoints;
        // A kill of 8 damage gives 30 XP. The bar is still shown 1.8 s after the death and hidden
        // by 2.2 s.
        guy.Health.TakeDamage(new Damage(Hero, 8f, DamageType.Melee));
        Assert.Equal(xp + 30, Experience.Instance.XPPoints);
        host.Do("wait 1.8");
        Assert.True(EnemyHealthBar.Instance.barHolder.activeSelf);
        host.Do("wait 0.4");
        Assert.False(EnemyHealthBar.Instance.barHolder.activeSelf);
    }

    // The salary asked (difficulty 1) makes the office's enemies tougher: 3 health becomes 4.
    [Fact]
    public void AHigherDifficultyGivesTheOfficeEnemiesMoreHealth()
    {
        Level(wait: 0.5f, prefs: ("difficulty", 1));
        // Array.Find gives the first unit whose name starts with Worker, or null, in which case
        // the next line throws.
        Unit worker = Array.Find(UnityEngine.Object.FindObjectsOfType<Unit>(), u => u.name.StartsWith("Worker"));
        Assert.Equal(4f, worker.Health.maxHealth);
        Assert.Equal(4f, worker.Health.CurrentHealth);
    }

    [Fact]
    public void AnEnemyFallingOutOfTheScreenDiesAndGivesItsXP()
    {
        Host host = Level(change: state => state.maxXPPoints = 1000);
        // The enemy is spawned at y -12, below the screen. It is alive at 0.3 s and dead by 1.8 s,
        // giving 10 XP, and the hero must stay alive.
        Unit enemy = UnityEngine.Object.Instantiate(Characters.Enemy, new Vector3(-2f, -12f, 0f), Quaternion.identity).GetComponent<Unit>();
        host.Do("wait 0.3");
        Assert.True(enemy.Health.IsAlive);
        int xp = Experience.Instance.XPPoints;
        host.Do("wait 1.5");
        Assert.False(enemy.Health.IsAlive);
        Assert.Equal(xp + 10, Experience.Instance.XPPoints);
        Assert.True(Hero.Health.IsAlive);
    }

    // --- Pacifist perk ---

    // Up the floor's ladder (x = -4) to the next floor, or back down it.
    static void Climb(Host host, string key, float toY)
    {
        host.Do("hold " + key);
        // The loop steps frames until the torso's centre of mass passes toY, upward for Up and
        // downward otherwise. The 300-frame cap makes a stuck climb end so the asserts fail
        // instead of the loop running on.
        for (int i = 0; i < 300 && (key == "Up" ? Hero.Movement.Torso.worldCenterOfMass.y < toY : Hero.Movement.Torso.worldCenterOfMass.y > toY); i++)
        {
            host.Do("");
        }
        Do(host, "release " + key, "wait 1");
    }

    [Fact]
    public void APacifistSkippingAFloorGetsItsEnemiesXPAndHealthAndLosesThemGoingBack()
    {
        PassiveCards pacifist = Assets.Perk("Pacifist");
        pacifist.pacifist = true;
        Host host = Level(change: state => { state.maxXPPoints = 1000; state.passivesList.Add(pacifist); }, alone: true, wait: 0.1f);
        Unit enemy = Opponent(host, 6f);
        Unit other = UnityEngine.Object.Instantiate(Characters.Enemy, new Vector3(8f, 0.1f, 0f), Quaternion.identity).GetComponent<Unit>();
        enemy.AI.enabled = false;
        other.AI.enabled = false;
        // Both floor-0 enemies, at 6 and 8, have their AI off. The hero is placed at the ladder
        // with 5 health.
        Hero.Movement.CharacterPhysics.TeleportToPosition(Hero.Movement.Torso.rotation, new Vector3(-4f, 0.65f, 0f), true);
        host.Do("wait 0.5");
        Hero.Health.SetCurrentHealth(5f);
        int xp = Experience.Instance.XPPoints;

        Climb(host, "Up", 4.4f);
        Assert.Equal(1, Hero.Floor);
        // Skipping the two enemies gives 20 XP, 10 each as other's xpGained shows, and takes
        // health from 5 to 9. Each enemy is marked with SkippedEnemy.
        Assert.Equal(xp + 20, Experience.Instance.XPPoints);
        Assert.Equal(9f, Hero.Health.CurrentHealth);
        Assert.NotNull(enemy.GetComponent<SkippedEnemy>());
        Assert.Equal(10, other.GetComponent<SkippedEnemy>().xpGained);

        // Going back down to their floor takes back both the XP and the health and removes the
        // marker.
        Climb(host, "Down", 1f);
        Assert.Equal(0, Hero.Floor);
        Assert.Equal(xp, Experience.Instance.XPPoints);
        Assert.Equal(5f, Hero.Health.CurrentHealth);
        Assert.Null(enemy.GetComponent<SkippedEnemy>());
    }

    // --- Colours, weather and camera ---

    static Color SkyTop => GameObject.Find("SkyTop").GetComponent<SpriteRenderer>().color;

    static void UpFloors(Host host, int floors)
    {
        host.Do("hold LeftControl");
        for (int i = 0; i < floors; i++)
        {
            // Each PageUp with LeftControl held goes up one floor, and the 0.2 s wait lets the
            // move finish before the next press.
            Do(host, "press PageUp", "wait 0.2");
        }
        host.Do("release LeftControl");
    }

    [Fact]
    public void AFloorWithANewColourProfileBlendsToItAndItsStormFlashes()
    {
        Host host = Level();
        GameObject storm = GameObject.Find("Sky").transform.Find("Storm").gameObject;
        Assert.False(storm.activeSelf);
        // Three floors up is the Upper Office floor, which turns the storm on. After 1 s the sky's
        // top blue must be between 0.5 and 0.8, partway from day's 1 to night's 0.3.
        UpFloors(host, 3);
        Assert.Equal("Upper Office", LevelGenerator.Instance.GetFloor(Hero.Floor).FloorInfo.name);
        Assert.True(storm.activeSelf);
        Color day = new Color(0.5f, 0.7f, 1f);
        Color night = new Color(0.2f, 0.2f, 0.3f);
        host.Do("wait 1");
        Assert.InRange(SkyTop.b, night.b + 0.2f, day.b - 0.2f);
        GameObject flash = storm.transform.Find("LightningLight").gameObject;
        int flashes = 0;
        int longest = 0;
        int frames = 0;
        for (int i = 0; i < 300; i++)
        {
            host.Do("");
            // frames counts how many frames in a row the lightning light has been on. A flash is
            // counted when that run reaches 1, and longest keeps the longest run. Over 300 frames
            // there must be 1–6 flashes, none longer than 5 frames, and the blend must end at
            // exactly night.
            frames = flash.activeSelf ? frames + 1 : 0;
            flashes += frames == 1 ? 1 : 0;
            longest = Math.Max(longest, frames);
        }
        Assert.InRange(flashes, 1, 6);
        Assert.InRange(longest, 1, 5);
        Assert.Equal(night, SkyTop);

        // Two more floors reach floor 5, an Office floor, where the storm is off. The sky must be
        // back to day within 3.2 s.
        UpFloors(host, 2);
        Assert.Equal("Office", LevelGenerator.Instance.GetFloor(Hero.Floor).FloorInfo.name);
        Assert.False(storm.activeSelf);
        host.Do("wait 3.2");
        Assert.Equal(day, SkyTop);
    }

    [Fact]
    public void TheCameraFollowsTheHerosFloorAndShakesOnAHit()
    {
        Host host = Level(alone: true, wait: 0.1f);
        Unit enemy = Opponent(host, 0.7f);
        enemy.AI.enabled = false;
        Transform rig = GameObject.Find("CameraRig").transform;
        Transform camera = Camera.main.transform;
        // On floor 0 the rig is at y 2 and the camera sits on it to three decimals.
        Assert.Equal(2f, rig.position.y, 2);
        Assert.Equal(0f, (camera.position - rig.position).magnitude, 3);
        host.Do("press Z");
        while (enemy.Health.CurrentHealth == 30f)
        {
            host.Do("");
        }
        host.Do("wait 0.05");
        // The shake must already show 0.05 s after the hit lands and be gone 1 s later.
        Assert.True((camera.position - rig.position).magnitude > 0.01f, "no shake");
        host.Do("wait 1");
        Assert.Equal(0f, (camera.position - rig.position).magnitude, 3);

        // A light shake after a strong one has ended is light.
        CameraShake.Instance.ShakeY(0.5f, 4f);
        CameraShake.Instance.ShakeRumble(0.5f, 4f, 1f);
        host.Do("wait 1");
        // The strong shake ends first. The light one must then move the camera by 0.001–0.05 over
        // 30 frames, so none of the strong amplitude carries over.
        CameraShake.Instance.ShakeY(0.5f, 0.05f);
        CameraShake.Instance.ShakeRumble(0.5f, 0.05f, 1f);
        float largest = 0f;
        for (int i = 0; i < 30; i++)
        {
            host.Do("");
            largest = Math.Max(largest, (camera.position - rig.position).magnitude);
        }
        Assert.InRange(largest, 0.001f, 0.05f);

        UpFloors(host, 2);
        host.Do("wait 2");
        // Two floors up puts the rig at y 10, 8 higher than on floor 0.
        Assert.Equal(2, Hero.Floor);
        Assert.Equal(10f, rig.position.y, 1);
    }

    // --- Game over's other buttons (retry: OfficeTests) ---

    // The hero's death, then game over's cards once they are on.
    static string Die(Host host)
    {
        // The look is taken 3 s after the presses. The extra second before returning lets the
        // cards take input when a test uses them.
        for (int i = 0; i < 10; i++)
        {
            host.Do("press KeypadMinus");
        }
        Do(host, "wait 3");
        string look = host.Do("look");
        host.Do("wait 1");
        return look;
    }

    [Fact]
    public void GameOversChooseArchetypeCardLoadsTheArchetypeScreen()
    {
        Host host = Level();
        string look = Die(host);
        Assert.Contains("text Canvas/GameOverScreen/NewArchetype/Label: CHOOSE ARCHETYPE", look);
        Assert.DoesNotContain("SEE WHAT YOU UNLOCKED", look);
        // Right moves the selection to NewArchetype. Submitting loads the Archetype scene with The
        // Temp as the state's archetype.
        Do(host, "press Right");
        Assert.Contains("selected: Canvas/GameOverScreen/NewArchetype", host.Do("look"));
        host.Do("submit");
        Assert.Equal("Archetype", SceneManager.GetActiveScene().name);
        Assert.Equal("The Temp", GameProgressManager.CurrentGameState.architype.name);
    }

    [Fact]
    public void WithSomethingNewlyUnlockedGameOverOffersOnlyTheUnlocksCard()
    {
        // With overallPromoLevel at 5, the unlocks card is the only card and is selected at once,
        // and submitting loads Unlock.
        Host host = Level(prefs: ("overallPromoLevel", 5));
        string look = Die(host);
        Assert.Contains("selected: Canvas/GameOverScreen/Unlocks", look);
        Assert.DoesNotContain("RETRY", look);
        Assert.DoesNotContain("CHOOSE ARCHETYPE", look);
        host.Do("submit");
        Assert.Equal("Unlock", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnIntroLevelsGameOverOffersRetryAndQuitAndQuitQuits()
    {
        Host host = Level();
        // isIntro is set by name on the GameOverUI before the death, so the screen offers Quit
        // instead of the archetype card. Quitting ends the host.
        Scenes.Set(UnityEngine.Object.FindObjectOfType<GameOverUI>(), "isIntro", true);
        string look = Die(host);
        Assert.Contains("text Canvas/GameOverScreen/Quit/Label: QUIT", look);
        Assert.DoesNotContain("CHOOSE ARCHETYPE", look);
        Do(host, "select Quit", "submit");
        Assert.True(host.Done);
    }

    // --- The level's exits ---

    // Up to the roof (floor 8) with the debug key that clears each floor on the way; the hero lands at x.
    static void ClimbToTheRoof(Host host, float x)
    {
        // The hero is placed at x before eight floors up with LeftControl held, then Home before
        // the key is released.
        Hero.Movement.CharacterPhysics.TeleportToPosition(Quaternion.identity, new Vector3(x, 0.7f, 0f), true);
        Do(host, "wait 0.3", "hold LeftControl");
        for (int i = 0; i < 8; i++)
        {
            Do(host, "press PageUp", "wait 0.2");
        }
        Do(host, "press Home", "release LeftControl", "wait 1");
    }

    [Fact]
    public void WithEveryEnemyGoneTheRoofElevatorBecomesTheExitToTheBossLevel()
    {
        Host host = Level(change: state => state.maxXPPoints = 1000);
        Assert.DoesNotContain("EXIT", host.Do("look"));
        ClimbToTheRoof(host, 3f);
        Assert.Equal(8, Hero.Floor);
        Elevator exit = LevelGenerator.Instance.GetFloor(8).Elevator;
        Assert.True(exit.IsLevelExit);
        // From x 3, walking right for 0.9 s reaches the exit elevator, whose prompt then shows.
        // Riding it keeps the office scene for the first second and loads Boss by the next.
        Do(host, "hold Right", "wait 0.9", "release Right", "wait 0.3");
        Assert.Contains("HOLD C TO RIDE UP", host.Do("look"));
        Do(host, "hold C", "wait 0.5", "release C", "wait 0.5");
        Assert.Equal(Scenes.OfficeScene, SceneManager.GetActiveScene().name);
        host.Do("wait 1");
        Assert.Equal("Boss", SceneManager.GetActiveScene().name);
        // The XP saved in the game state must equal the live XP, and the run must have earned
        // some.
        Assert.Equal(GameProgressManager.CurrentGameState.xpPoints, Experience.Instance.XPPoints);
        Assert.True(GameProgressManager.CurrentGameState.xpPoints > 0);
    }

    [Fact]
    public void TheRoofsExitDoorOpensWhenEveryEnemyIsGoneAndTouchingItLoadsTheBossLevel()
    {
        Host host = Level();
        Assert.DoesNotContain("EXIT", host.Do("look"));
        ClimbToTheRoof(host, 3f);
        Assert.Contains("text Level/RoofFloor(Clone)/ExitDoor/OpenExit/Sign: EXIT", host.Do("look"));
        // From x 3, walking left for 0.8 s reaches the open door, and Boss is loaded within the
        // following second.
        Do(host, "hold Left", "wait 0.8", "release Left", "wait 1");
        Assert.Equal("Boss", SceneManager.GetActiveScene().name);
        Assert.Equal(GameProgressManager.CurrentGameState.xpPoints, Experience.Instance.XPPoints);
    }
}
