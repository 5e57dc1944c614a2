/*
 * Drives the menu scenes (title, story, salary and archetype choice, settings, unlock and loading
 * screens) through a host made by Scene(name, prefs...). The host takes text commands such as
 * look, press, submit, select, type, wait, choose and click, and the tests check the text that
 * look returns, the active scene's name and the values stored in PlayerPrefs. The prefs tuples
 * passed to Scene set keys before the scene starts. The assembly attribute makes all tests run one
 * at a time, since they all read and write the same PlayerPrefs, active scene and time.
 */
using UnityEngine;
using Xunit;
using static Play;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The menus, played through the example's own scenes and commands.
public class MenuTests
{
    [Fact]
    public void TitleStartsTheStoryOnZ()
    {
        Host host = Scene("Title");
        Assert.Contains("PRESS Z TO START", host.Do("look"));
        host.Do("press Z");
        // Z is the only input before this check, so the switch to the Story scene comes from that
        // key alone.
        Assert.Equal("Story", ActiveScene);
    }

    [Fact]
    public void StoryKeepsTheFriendsNameAndContinuesToTheSalaryScreen()
    {
        Host host = Scene("Story");
        // Submit, then No and submit again, moves the story on to the landlord's line checked
        // below.
        host.Do("submit");
        host.Do("select No");
        host.Do("submit");
        Assert.Contains("The landlord knocks", host.Do("look"));
        host.Do("submit");
        host.Do("submit");
        Assert.Contains("selected: Canvas/Application/FriendName", host.Do("look"));
        host.Do("type Alexandria");
        host.Do("submit");
        // The ten letters typed are stored as the first eight, "Alexandr", so the name field keeps
        // at most eight characters.
        Assert.Equal("Alexandr", PlayerPrefs.GetString("friendName"));
        host.Do("select Continue");
        host.Do("submit");
        Assert.Equal("Archetype", ActiveScene);
    }

    [Fact]
    public void StorySkipsAfterTheNightmareAndEscapeGoesBack()
    {
        // With the nightmare flag at 1, the story skips the salary screen and goes straight to the
        // Office scene.
        Host host = Scene("Story", ("Has_Been_Through_Nightmare", 1));
        host.Do("submit");
        host.Do("submit");
        host.Do("select Continue");
        host.Do("submit");
        Assert.Equal("Office", ActiveScene);
        // A fresh host for the same scene shows that Escape at the story's start returns to Title.
        host = Scene("Story");
        host.Do("press Escape");
        Assert.Equal("Title", ActiveScene);
    }

    [Fact]
    public void ThirdNoEndsTheGameAfterTwoSeconds()
    {
        Host host = Scene("Story");
        host.Do("submit");
        // Substring(0, 3) gives "No1" and then "No2", so the expected selections are
        // Canvas/No1/No1Back and then Canvas/No2/No2Back.
        foreach (string back in new[] { "No1Back", "No2Back" })
        {
            host.Do("select No");
            host.Do("submit");
            Assert.Contains("selected: Canvas/" + back.Substring(0, 3) + "/" + back, host.Do("look"));
            host.Do("submit");
        }
        // The third No, after the two that were walked back, leads to the end of the game.
        host.Do("select No");
        host.Do("submit");
        host.Do("submit");
        host.Do("wait 1.5");
        // The game is not done at 1.5 seconds but is done at 2.5, so the end falls between the
        // two, around two seconds.
        Assert.False(host.Done);
        host.Do("wait 1");
        Assert.True(host.Done);
    }

    [Fact]
    public void SalaryAboveTheMinimumWageIsRejected()
    {
        Host host = Scene("Archetype", ("MinimumWage", 1));
        // The salary question shows up only after about a second.
        Assert.DoesNotContain("WHAT SALARY", host.Do("look"));
        host.Do("wait 1");
        Assert.Contains("WHAT SALARY", host.Do("look"));
        host.Do("select Salary2");
        host.Do("submit");
        Assert.Contains("REJECTED", host.Do("look"));
        // A rejected salary stores no difficulty at all; only the accepted Salary1 writes it, as
        // 1.
        Assert.False(PlayerPrefs.HasKey("difficulty"));
        host.Do("select Salary1");
        host.Do("submit");
        host.Do("wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("difficulty"));
        string look = host.Do("look");
        Assert.Contains("A) The Temp", look);
        Assert.DoesNotContain("WHAT SALARY", look);
    }

    [Theory]
    [InlineData(0, "Nightmare")]
    [InlineData(1, "Office")]
    public void ArchetypeChoiceLoadsTheNightmareOnlyTheFirstTime(int nightmare, string next)
    {
        // Each case pairs the nightmare flag with the scene that follows: flag 0 leads to
        // Nightmare and flag 1 to Office.
        Host host = Scene("Archetype", ("Has_Been_Through_Nightmare", nightmare));
        host.Do("wait 0.5");
        host.Do("submit");
        host.Do("wait 1");
        // Right moves to a card still locked behind five promotions. Submitting it below leaves
        // the scene unchanged even after 2.5 seconds.
        host.Do("press Right");
        string look = host.Do("look");
        Assert.Contains("LOCKED", look);
        Assert.Contains("Get 5 Promotions To Unlock", look);
        host.Do("submit");
        host.Do("wait 2.5");
        Assert.Equal("Archetype", ActiveScene);
        host.Do("select ArchetypeCard(Clone)#1");
        Assert.Contains("Punch", host.Do("look"));
        host.Do("submit");
        Assert.Equal("The Temp", GameProgressManager.CurrentGameState.architype.name);
        // The scene is still Archetype 1.5 seconds after the choice and has changed by 2.5
        // seconds.
        host.Do("wait 1.5");
        Assert.Equal("Archetype", ActiveScene);
        host.Do("wait 1");
        Assert.Equal(next, ActiveScene);
    }

    [Fact]
    public void TheResolutionIsChosenAndPerformanceModesSwitchLightsAndAreSaved()
    {
        Host host = Scene("Archetype");
        // "chosen 2" counts from zero, so the third entry, 1920 x 1080, is chosen at the start.
        Assert.Contains("list Canvas/Settings/Resolution: 1280 x 720, 1600 x 900, 1920 x 1080 (chosen 2)", host.Do("look"));
        host.Do("choose Resolution 1600 x 900");
        Assert.Contains("screen: 1600 x 900", host.Do("look"));
        host.Do("choose Resolution 1280 x 720");
        Assert.Contains("screen: 1280 x 720", host.Do("look"));
        host.Do("choose Resolution 1920 x 1080");
        // AveragePC turns off the spot light but keeps the fill light. WeakPC then turns off the
        // fill light too, and each mode saves its own key as 1.
        host.Do("click AveragePC");
        Assert.Equal(1, PlayerPrefs.GetInt("Settings_onlyHasAveragePC"));
        Assert.False(GameObject.Find("SpotLight").GetComponent<Light>().enabled);
        Assert.True(GameObject.Find("FillLight").GetComponent<Light>().enabled);
        host.Do("click WeakPC");
        Assert.Equal(1, PlayerPrefs.GetInt("Settings_onlyHasWeakPC"));
        Assert.False(GameObject.Find("FillLight").GetComponent<Light>().enabled);
        host.Do("click FullScreen");
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void UnlockScreenShowsTheNewArchetypeAndResetsPromotion()
    {
        // Five overall promotions unlock the Jogger. Half a second in, Unlock 1 is set, Unlock 2
        // stays 0 and promoLevel is reset from 3 to 0.
        Host host = Scene("Unlock", ("overallPromoLevel", 5), ("promoLevel", 3));
        host.Do("wait 0.5");
        Assert.Contains("Jogger", host.Do("look"));
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock 1"));
        Assert.Equal(0, PlayerPrefs.GetInt("Unlock 2"));
        Assert.Equal(0, PlayerPrefs.GetInt("promoLevel"));
        host.Do("submit");
        Assert.Equal("Archetype", ActiveScene);
    }

    [Fact]
    public void EachLoadingScreenShowsTheNextTip()
    {
        string[] tips = new string[2];
        // Each pass starts a new host and reaches the loading screen, so the two tips can differ
        // only if some state carried across scenes moves the tip on.
        for (int i = 0; i < tips.Length; i++)
        {
            Host host = Scene("Archetype");
            host.Do("submit");
            host.Do("wait 1");
            host.Do("submit");
            string look = host.Do("look");
            int at = look.IndexOf("ThumbScreen/Tip: ");
            Assert.True(at >= 0, look);
            // Keeps the text from "ThumbScreen/Tip: " up to the end of its line, so the comparison
            // is of the tip line alone.
            tips[i] = look.Substring(at, look.IndexOf('\n', at) - at);
        }
        Assert.NotEqual(tips[0], tips[1]);
    }
}
