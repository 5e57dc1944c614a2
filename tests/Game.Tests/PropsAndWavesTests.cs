/*
 * Each test starts an office level through Play.Level, drives the hero with keys and timed waits
 * through the Host, and then checks the units, presents and props it finds in the live scene.
 * Units and On pick objects out of the scene by name and floor; On counts a floor as a 4-unit band
 * of height. Every test builds its own level (EachPresentGivesItsReward builds one per present
 * kind), so prefs and the seeded Random start fresh each time. Private prefab and chance fields
 * are read by reflection or set through Scenes.Set to force one outcome, and four of the six tests
 * end by checking that PlayerLoop counted no exceptions.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

// Enemy waves beyond the plain one, bonus presents and props, played through the example's Office scene.
public class PropsAndWavesTests
{
    /// <summary>
    /// Both the GameObject name and the Unit's Floor must match, and spawned units carry "(Clone)"
    /// in their names, so callers pass names such as "Enemy(Clone)"; the array is empty when
    /// nothing matches.
    /// </summary>
    static Unit[] Units(string name, int floor)
    {
        return UnityEngine.Object.FindObjectsOfType<Unit>().Where(u => u.name == name && u.Floor == floor).ToArray();
    }

    /// <summary>
    /// The floor is floor(y / 4): y 5.0 gives 1.25, so floor 1, and y -0.5 gives floor -1. If
    /// several components match, FindObjectsOfType's order decides which one is returned; if none
    /// match, the result is null.
    /// </summary>
    static T On<T>(int floor) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => Mathf.FloorToInt(c.transform.position.y / 4f) == floor);
    }

    // Seed 7 (Level's) builds no ambush floor low down; seed 1 builds one right above the lobby (floor 1).
    [Fact]
    public void SleepersWakeWhenTheHeroArrivesThenTheDelayedEnemiesAndALateHealthPresentCome()
    {
        Host host = Level(seed: 1);
        Hero.Health.SetInvulnerable(1000f); // unhurt, so the present for clearing the floor is no health present
        // The sleepers are counted only after this wait, and no delayed enemy may exist yet,
        // because the hero has not reached their floor.
        host.Do("wait 3");
        Unit[] sleepers = Units("Sleeper", 1);
        Assert.Equal(2, sleepers.Length);
        Assert.All(sleepers, s => Assert.Equal("Idle", s.Movement.CurrentMovementState.name));
        Assert.Contains(sleepers, s => Mathf.Abs(s.Position.x + 2.5f) < 0.3f);
        Assert.Empty(Units("Enemy(Clone)", 1));
        // The debug keys take the hero up to floor 1, which the next assert confirms; arriving
        // there is what wakes the sleepers and starts the delayed spawn.
        Do(host, "hold LeftControl", "press PageUp", "release LeftControl", "wait 1");
        Assert.Equal(1, Hero.Floor);
        Assert.All(sleepers, s => Assert.True(s.AI.enabled && s.Movement.enabled));
        Assert.All(sleepers, s => Assert.Equal("Run", s.Movement.CurrentMovementState.name));
        host.Do("wait 2.2");
        Assert.Equal(2, Units("Enemy(Clone)", 1).Length);
        Assert.True(On<DelayedSpawnEnemies>(1).HasFinished);
        // Ctrl+Home clears the floor. At 10 s no health present exists yet, but by 11.5 s one has
        // come.
        Do(host, "hold LeftControl", "press Home", "release LeftControl", "wait 10");
        Assert.Null(GameObject.Find("PresentHealth(Clone)"));
        host.Do("wait 1.5");
        // With precision 0 both sides are rounded, so the present's y / 4 must land in 0.5 to 1.5;
        // for example y 4.4 gives 1.1, which rounds to 1.
        Assert.Equal(1, On<BonusPresent>(1).transform.position.y / 4f, 0);
        Assert.NotNull(GameObject.Find("PresentHealth(Clone)"));
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void ANeutralWaveWalksOutOfTheFloorsElevator()
    {
        Host host = Level();
        Do(host, "hold LeftControl", "press Home", "release LeftControl");
        int enemies = UnitManager.Instance.noOfEnemies;
        // The wave is sent to the floor that height 0.5 falls in, which is floor 0, where the
        // neutrals are then counted. noOfEnemies is read after the floor is cleared and must not
        // change, so the neutrals do not count as enemies.
        EnemySpawner.Instance.SpawnNeutralWave(LevelGenerator.Instance.GetFloor(0.5f));
        host.Do("wait 3");
        Unit[] neutrals = Units("Neutral(Clone)", 0);
        Assert.Equal(3, neutrals.Length);
        Assert.All(neutrals, n => Assert.Equal(FactionType.Neutral, n.Faction));
        Assert.Equal(enemies, UnitManager.Instance.noOfEnemies);
    }

    // (Ctrl+Home, the debug key, keeps clearing the floor of the waves meanwhile.)
    [Fact]
    public void APresentAppearsAfterThePromotionDoorOpensAndVanishesAfter25Seconds()
    {
        Host host = Level();
        // LeftControl is never released in this test, so every later Home press is still
        // Ctrl+Home.
        Do(host, "hold LeftControl", "press Home", "press K", "wait 1");
        Assert.True(Experience.Instance.IsPromotionDoorActive);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BonusPresent>());
        BonusPresent present = null;
        // This polls for up to 60 frames and stops at the first present found.
        for (int i = 0; i < 60 && present == null; i++)
        {
            host.Do("");
            present = UnityEngine.Object.FindObjectOfType<BonusPresent>();
        }
        Assert.NotNull(present);
        // After 7 × 2 s = 14 s the timer text reads 10. Five more rounds bring the total to 24 s,
        // when the present is still there, and one more second (25 s) removes it.
        for (int i = 0; i < 7; i++)
        {
            Do(host, "press Home", "wait 2");
        }
        Assert.Contains("text " + present.name + "/Timer: 10", host.Do("look"));
        for (int i = 0; i < 5; i++)
        {
            Do(host, "press Home", "wait 2");
        }
        Assert.NotNull(present);
        host.Do("wait 1");
        // The == here is UnityEngine.Object's overload, which is true once the object is
        // destroyed.
        Assert.True(present == null);
    }

    // Each present kind, touched by the hero (the Caffeine Addict: Punch, then Coffee Throw with 5 cups).
    [Fact]
    public void EachPresentGivesItsReward()
    {
        // Each entry holds a private PresentSpawner field name, read at 264, an optional setup run
        // before the present is placed, and a check of the reward.
        var kinds = new (string prefab, Action<Host> before, Action<Host> check)[]
        {
            ("_promotionPresentPrefab", null, h => Assert.Equal(1, PlayerPromotion.Instance.promotionLevel)),
            ("_purgePresentPrefab", null, h =>
            {
                Assert.Equal(UpgradeScreenStates.Purge, UpgradeManager.Instance.upgradeScreenStates);
                Assert.Contains("CHOOSE A MOVE TO REMOVE", h.Do("look"));
                Assert.True(Time.timeScale < 0.5f);
            }),
            ("_swapPresentPrefab", null, h =>
            {
                Assert.Equal(UpgradeScreenStates.Swap, UpgradeManager.Instance.upgradeScreenStates);
                Assert.Contains("CHOOSE TWO MOVES TO SWAP", h.Do("look"));
            }),
            ("_healthPresentPrefab", h => Do(h, "press KeypadMinus", "press KeypadMinus", "press KeypadMinus", "press KeypadMinus", "press KeypadMinus", "press KeypadMinus"),
                h => Assert.Equal(9f, Hero.Health.CurrentHealth)),
            ("_ammoPresentPrefab", h =>
            {
                // The first Z plays Punch and the second plays Coffee Throw, leaving 4 of its 5
                // cups; the ammo present must bring them back to 5.
                Do(h, "press Z", "wait 0.6", "press Z", "wait 0.6");
                Assert.Equal(4f, UpgradeManager.Instance.moveAmmo[1].currentAmmo);
            }, h => Assert.Equal(5f, UpgradeManager.Instance.moveAmmo[1].currentAmmo)),
            ("_trapPresentPrefab", null, h =>
            {
                h.Do("wait 3.5");
                Assert.Equal(5, Units("Enemy(Clone)", 0).Length);
            }),
            ("_xpPresentPrefab", null, h => Assert.True(Experience.Instance.HasDoubleXPModifier)),
        };
        foreach (var (prefab, before, check) in kinds)
        {
            // Archetype 3 is the Caffeine Addict. A fresh level for each kind keeps the rewards
            // from mixing.
            Host host = Level(3);
            Do(host, "hold LeftControl", "press Home", "release LeftControl");
            before?.Invoke(host);
            // If the field name does not exist, GetField returns null and this line throws.
            BonusPresent kind = (BonusPresent)typeof(PresentSpawner).GetField(prefab, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PresentSpawner.Instance);
            BonusPresent present = UnityEngine.Object.Instantiate(kind, Hero.Position + new Vector3(1.2f, 0f, 0f), Quaternion.identity);
            present.SetFloor(LevelGenerator.Instance.GetFloor(0.5f));
            // The present stands 1.2 to the hero's right, so walking right for 0.8 s takes the
            // hero into it; collecting it destroys the object.
            Do(host, "wait 0.4", "hold Right", "wait 0.8", "release Right", "wait 0.2");
            Assert.True(present == null, prefab + " was not collected");
            check(host);
            Assert.Equal(0, PlayerLoop.exceptionCount);
        }
    }

    [Fact]
    public void AJumpFlickersTheLampAndRunningIntoTheCoolerBreaksItDroppingAPresent()
    {
        Host host = Level();
        HangingLamp lamp = On<HangingLamp>(0);
        BreakableProp cooler = On<BreakableProp>(0);
        // Setting the chance to 1 makes breaking the cooler always drop a present.
        Scenes.Set(cooler, "_chanceToSpawnPresent", 1f);
        // Pieces is looked up while the cooler still exists, so it can be checked after the cooler
        // is destroyed.
        Transform pieces = cooler.transform.Find("Pieces");
        Do(host, "hold LeftControl", "press Home", "release LeftControl", "press Space");
        // The search starts at 1.5, the lamp's resting intensity (see 291), and keeps the lowest
        // intensity over 40 frames; a flicker must reach 0.
        float least = 1.5f;
        for (int i = 0; i < 40; i++)
        {
            host.Do("");
            least = Mathf.Min(least, lamp.light.intensity);
        }
        Assert.Equal(0f, least);
        host.Do("wait 1");
        Assert.Equal(1.5f, lamp.light.intensity);
        Do(host, "hold LeftControl", "hold Right");
        // The hero holds Ctrl+Right, pressing Home every 30 frames to keep the floor clear, until
        // the cooler is gone or 240 frames have passed.
        for (int i = 0; i < 240 && cooler != null; i++)
        {
            host.Do(i % 30 == 0 ? "press Home" : "");
        }
        Do(host, "release Right", "release LeftControl");
        Assert.True(cooler == null);
        // With precision 0 the hero's x must round to 9, that is, lie between 8.5 and 9.5.
        Assert.Equal(8.8f, Hero.Position.x, 0);
        Assert.True(pieces.gameObject.activeInHierarchy);
        Assert.NotNull(GameObject.Find("PresentHealth(Clone)"));
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void AThrownCoffeeCupShattersTheWindow()
    {
        Host host = Level(3);
        GlassShatter glass = On<GlassShatter>(0);
        // Walking left for 2.5 s brings the hero near the window, whose collider is still on.
        Do(host, "hold LeftControl", "press Home", "release LeftControl", "hold Left", "wait 2.5", "release Left");
        Assert.True(glass.GetComponent<BoxCollider>().enabled);
        // The first Z plays Punch and the second throws the cup. Afterwards the glass loses its
        // collider and renderer, its Shards children are reparented, and at least one shard is
        // moving faster than 0.5.
        Do(host, "press Z", "wait 0.6", "press Z", "wait 0.5");
        Assert.False(glass.GetComponent<BoxCollider>().enabled);
        Assert.Null(glass.GetComponent<MeshRenderer>());
        Assert.Equal(0, glass.transform.Find("Shards").childCount);
        Assert.Contains(glass.transform.parent.GetComponentsInChildren<Rigidbody>(), b => b.name.StartsWith("Shard") && b.velocity.magnitude > 0.5f);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }
}
