/*
 * Plays the office level through a host made by Level(...), whose options give an empty level
 * (alone), a starting wait, a change to the starting game state or PlayerPrefs values. Most tests
 * use keys as shortcuts: LeftControl with Home kills the floor-0 worker, with PageUp moves the
 * hero up a floor, with L gives a promotion and with Backspace clears the combo. KeypadMinus hurts
 * the hero, KeypadPlus adds combo and special meter, K fills the XP bar, P places a present and F1
 * switches slow time. Each test then checks singletons such as LevelGenerator, UnitManager,
 * Experience, PlayerPromotion and GameProgressManager, along with the host's look text. Several
 * tests end by checking that PlayerLoop counted no exceptions during play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

// The office level, played through the example's Office scene and commands.
public class OfficeTests
{
    [Fact]
    public void FloorsAreBuiltUpwardAndRemovedBelowAsTheHeroClimbs()
    {
        Host host = Level();
        // At the start, floors exist from below y = 0 up past y = 26 but not yet at y = 30.
        Assert.NotNull(LevelGenerator.Instance.GetFloor(-2f));
        Assert.NotNull(LevelGenerator.Instance.GetFloor(26f));
        Assert.Null(LevelGenerator.Instance.GetFloor(30f));
        Assert.Contains("unit Worker(Clone): Enemy, floor 0", host.Do("look"));
        // LeftControl stays held for the whole loop, so each PageUp is the shortcut that moves the
        // hero up one floor; five presses give floor 5.
        Do(host, "hold LeftControl");
        for (int i = 0; i < 5; i++)
        {
            Do(host, "press PageUp", "wait 0.2");
        }
        Assert.Equal(5, Hero.Floor);
        // Climbing removes the floor below the start and builds new ones higher up, so the level
        // lives in a moving band of floors.
        Assert.Null(LevelGenerator.Instance.GetFloor(-2f));
        Assert.NotNull(LevelGenerator.Instance.GetFloor(34f));
        Assert.True(GameObject.Find("Storm").activeSelf);
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void WavesComeOutOfElevatorsWhileFewerThanFourEnemiesLive()
    {
        Host host = Level();
        // At the start no spawned enemy exists; within three seconds the elevators have added
        // some, bringing the count to at least four.
        Assert.DoesNotContain("Enemy(Clone)", host.Do("look"));
        host.Do("wait 3");
        Assert.Contains("unit Enemy(Clone): Enemy", host.Do("look"));
        Assert.True(UnitManager.Instance.noOfEnemies >= 4);
    }

    [Fact]
    public void AKilledEnemyGivesExperienceAndLeavesTheCount()
    {
        // Raising maxXPPoints to 100 means the kill's 10 XP leaves the bar far from full, so no
        // promotion gets in the way.
        Host host = Level(change: state => state.maxXPPoints = 100);
        int enemies = UnitManager.Instance.noOfEnemies;
        Do(host, "hold LeftControl", "press Home", "release LeftControl");
        Assert.Equal(10, Experience.Instance.XPPoints);
        Assert.Equal(enemies - 1, UnitManager.Instance.noOfEnemies);
        // The killed worker stays in the scene, listed at 0 of 3 health in its Death state, even
        // though it no longer counts as an enemy.
        Assert.Contains("unit Worker(Clone): Enemy, floor 0, at", host.Do("look"));
        Assert.Contains("health 0/3, Death", host.Do("look"));
    }

    [Fact]
    public void TheClearedFloorOpensTheElevatorAndHoldingCRidesUpSavingProgress()
    {
        Host host = Level(change: state => state.maxXPPoints = 100);
        // After the floor's only worker is killed, running right 1.5 seconds reaches the open
        // elevator, whose prompt is checked next.
        Do(host, "wait 1", "hold LeftControl", "press Home", "release LeftControl", "hold Right", "wait 1.5", "release Right", "wait 0.5");
        Assert.Contains("HOLD C TO RIDE UP", host.Do("look"));
        Do(host, "hold C", "wait 0.5", "release C", "wait 2");
        Assert.Equal(1, Hero.Floor);
        // The ride writes the 10 XP earned and the two starting moves into CurrentGameState.
        Assert.Equal(10, GameProgressManager.CurrentGameState.xpPoints);
        Assert.Equal(new[] { "Punch", "Kick" }, GameProgressManager.CurrentGameState.movesList.ConvertAll(m => m.moveName));
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    [Fact]
    public void AfterEachRideTheHeroRunsOutOfTheElevatorAtItsNormalSpeed()
    {
        // The first second of running from the start is the normal distance; Right goes back into the elevator.
        Host host = Level(alone: true, wait: 0.5f);
        Do(host, "hold Right", "wait 1");
        float normal = Hero.Position.x;
        Do(host, "wait 0.5", "release Right", "wait 0.5");
        // On each of floors 1 and 2, one second of running left from the elevator must cover the
        // starting run's distance within half a unit. Right then walks back in for the next ride.
        for (int floor = 1; floor <= 2; floor++)
        {
            Do(host, "hold C", "wait 0.5", "release C", "wait 2");
            Assert.Equal(floor, Hero.Floor);
            float x = Hero.Position.x;
            Do(host, "hold Left", "wait 1", "release Left");
            Assert.InRange(x - Hero.Position.x, normal - 0.5f, normal + 0.5f);
            Do(host, "hold Right", "wait 1", "release Right", "wait 0.5");
        }
    }

    [Fact]
    public void AFullXPBarOpensThePromotionDoorAndEnteringItOffersUpgrades()
    {
        Host host = Level();
        // K after the kill fills the XP bar; the door must be active before walking left into it.
        Do(host, "hold LeftControl", "press Home", "release LeftControl", "press K", "wait 2");
        Assert.True(Experience.Instance.IsPromotionDoorActive);
        Assert.Contains("PROMOTION", host.Do("look"));
        Do(host, "hold Left", "wait 2", "release Left", "wait 0.3");
        Assert.Equal(1, PlayerPromotion.Instance.promotionLevel);
        Assert.True(PauseMenuContoller.Instance.isMenuOpen);
        string look = host.Do("look");
        Assert.Contains("YOU GOT A PROMOTION! CHOOSE AN UPGRADE", look);
        Assert.Contains("selected: Canvas/UpgradeScreen/Cards/UpgradeCard(Clone)", look);
        // The card to be chosen is read from the EventSystem's current selection before
        // submitting, so the expected move list can name it.
        string chosen = EventSystemCard().moveSet.moveName;
        Do(host, "wait 0.6", "submit", "wait 3");
        Assert.Equal(new[] { "Punch", "Kick", chosen }, UpgradeManager.Instance.movesList.ConvertAll(m => m.moveName));
        Assert.Equal(3, UpgradeManager.Instance.moveUIList.Count);
        Assert.False(PauseMenuContoller.Instance.isMenuOpen);
        // After the first promotion, MaxXPPoints is 30 and the game runs at about full speed
        // again.
        Assert.Equal(30, Experience.Instance.MaxXPPoints);
        Assert.True(Time.timeScale > 0.9f);
        Assert.Equal(1, PlayerPrefs.GetInt("promoLevel"));
        Assert.Equal(0, PlayerLoop.exceptionCount);
    }

    static UpgradeCard EventSystemCard()
    {
        return UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UpgradeCard>();
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        Host host = Level();
        host.Do("press Escape");
        // Pausing sets timeScale to exactly 0; the second Escape sets it back to exactly 1.
        Assert.Equal(0f, Time.timeScale);
        string look = host.Do("look");
        Assert.Contains("PAUSED", look);
        Assert.Contains("selected: Canvas/PauseScreen/MainMenu", look);
        host.Do("press Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("PAUSED", host.Do("look"));
    }

    [Fact]
    public void TheHerosDeathShowsGameOverAndRetryRestartsTheLevel()
    {
        Host host = Level();
        // Ten KeypadMinus presses bring the hero's health to zero.
        for (int i = 0; i < 10; i++)
        {
            host.Do("press KeypadMinus");
        }
        Assert.False(Hero.Health.IsAlive);
        // For a second after its death the hero still counts where it lies (the spawners and the promotion doors ask).
        Assert.Equal(Hero.Movement.GetFollowPosition, UnitManager.Instance.GetHeroCenter());
        host.Do("wait 3");
        string look = host.Do("look");
        // Three seconds after death the game-over screen counts no promotions and selects Retry; a
        // further second passes before Retry is submitted.
        Assert.Contains("YOU GOT 0 PROMOTIONS", look);
        Assert.Contains("selected: Canvas/GameOverScreen/Retry", look);
        Do(host, "wait 1", "submit");
        Assert.Equal(Scenes.OfficeScene, SceneManager.GetActiveScene().name);
        Assert.True(Hero.Health.IsAlive);
        // The restarted level keeps the archetype already chosen.
        Assert.Equal("The Temp", GameProgressManager.CurrentGameState.architype.name);
    }

    [Fact]
    public void TheThirdPromotionOffersAMutationAndTheFourthPerks()
    {
        Host host = Level();
        // Two promotions, each followed by a short wait and a submit, come before the third, which
        // is the one checked.
        Do(host, "hold LeftControl", "press L", "wait 0.6", "submit", "wait 1", "press L", "wait 0.6", "submit", "wait 1");
        Do(host, "press L", "wait 0.6");
        Assert.Contains("MUTATION! CHOOSE A MOVE TO MUTATE", host.Do("look"));
        Do(host, "select MoveCard(Clone)#2", "submit", "wait 1");
        // MoveCard #2 stands for the second move, Kick, in the Punch/Kick list, so the mutation
        // replaces index 1 with Flying Kick.
        Assert.Equal("Flying Kick", UpgradeManager.Instance.movesList[1].moveName);
        Do(host, "press L", "wait 0.6");
        Assert.Contains("selected: Canvas/UpgradeScreen/Cards/PerkCard(Clone)", host.Do("look"));
        Do(host, "submit", "wait 1");
        // The fourth promotion's perk card adds exactly one passive upgrade.
        Assert.Single(PassiveManager.Instance.activePassiveUpgrades);
        Assert.Equal(4, PlayerPromotion.Instance.promotionLevel);
    }

    [Fact]
    public void APresentGivesItsReward()
    {
        Host host = Level();
        Do(host, "hold LeftControl", "press Home", "release LeftControl", "press P", "wait 0.5");
        // The present appears at x = 4, to one decimal place, after the kill and P.
        Assert.Equal(4f, UnityEngine.Object.FindObjectOfType<BonusPresent>().transform.position.x, 1);
        Do(host, "hold Right", "wait 0.8", "release Right", "wait 0.3");
        // Running into the present removes it and gives one promotion, which opens the upgrade
        // menu.
        Assert.Null(UnityEngine.Object.FindObjectOfType<BonusPresent>());
        Assert.Equal(1, PlayerPromotion.Instance.promotionLevel);
        Assert.True(PauseMenuContoller.Instance.isMenuOpen);
    }

    [Fact]
    public void AFullSpecialMeterAndXGiveSlowMotion()
    {
        Host host = Level();
        // Two KeypadPlus presses fill the special meter; X then holds timeScale at 0.4, and slow
        // motion is over six seconds later.
        Do(host, "press KeypadPlus", "press KeypadPlus");
        Assert.Contains("SPECIAL READY", host.Do("look"));
        Do(host, "press X", "wait 1");
        Assert.True(SpecialAbilities.Instance.IsInSlowMo);
        Assert.Equal(0.4f, Time.timeScale, 2);
        Assert.Contains("SLOW MOTION", host.Do("look"));
        Do(host, "wait 5");
        Assert.False(SpecialAbilities.Instance.IsInSlowMo);
        Assert.Equal(1f, Time.timeScale);

        // A promotion while time slows down ends the slow motion: the upgrade screen's pause holds.
        Do(host, "press KeypadPlus", "press KeypadPlus", "press X", "wait 0.1", "hold LeftControl", "press L", "release LeftControl", "wait 1");
        Assert.True(PauseMenuContoller.Instance.isMenuOpen);
        Assert.False(SpecialAbilities.Instance.IsInSlowMo);
        Assert.True(TimeManager.Instance.IsPaused, "time runs at " + Time.timeScale);
    }

    [Fact]
    public void TheFriendsNameShowsUpperCaseOnTheSign()
    {
        // The friend's name is given as a PlayerPrefs value before the level starts and appears in
        // capitals on the sign.
        Host host = Level(prefs: ("friendName", "Alexandr"));
        Assert.Contains("text FriendSign: ALEXANDR", host.Do("look"));
    }

    [Fact]
    public void DebugKeysChangeTimeAddComboAndRestart()
    {
        Host host = Level();
        // F1 switches timeScale to 0.1, and pressing it again restores 1.
        host.Do("press F1");
        Assert.Equal(0.1f, Time.timeScale, 3);
        host.Do("press F1");
        Assert.Equal(1f, Time.timeScale);
        host.Do("press KeypadPlus");
        Assert.Contains("text Canvas/HUD/Combo: 1", host.Do("look"));
        Do(host, "hold LeftControl", "press Backspace", "release LeftControl");
        Assert.Contains("text Canvas/HUD/Combo: 0", host.Do("look"));
    }
}
