/*
 * Each test resets the static game world through Play, drives it with text commands, and then
 * checks saved PlayerPrefs, printed tags, scene objects and Control's static fields. Tests run one
 * at a time because they share that world.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using static JobTests;
using static Play;

/// <summary>
/// The rules that the jobs rest on: saves, the clock, the win check, the map, ads, swipes and hints.
/// </summary>
public class RuleTests
{
    [Fact]
    public void FirstSaveUnlocksOneAndTwoThenTheNextLevelBelowSixtyOnce()
    {
        ToLevel(1);
        Control.level = 5;
        // The first save at level 5 stores only 1 and 2. It does not store 6.
        Run("call Control.ReplayLevel", "wait 0.6");
        Assert.Equal(new[] { 1, 2 }, PlayerPrefsX.GetIntArray("levels"));
        // Two more replays of level 5 add 6, and add it only once.
        Run("call Control.ReplayLevel", "wait 0.6", "call Control.ReplayLevel", "wait 0.6");
        Assert.Equal(new[] { 1, 2, 6 }, PlayerPrefsX.GetIntArray("levels"));
        // Level 59 would unlock 60, which is not below sixty, so the saved array stays the same.
        Control.level = 59;
        Run("call Control.ReplayLevel", "wait 0.6");
        Assert.Equal(new[] { 1, 2, 6 }, PlayerPrefsX.GetIntArray("levels"));
    }

    [Fact]
    public void TimeTextIsMinutesAndSecondsAndWarnsOnce()
    {
        ToLevel(1);
        Run("call setBtn.ShowExitUI", "call Control.SetTimeText 125.7");
        // 125.7 seconds is 2 minutes and 5 seconds. The fraction is dropped.
        Assert.Equal("02:05", Text("timeText"));
        string warn = Run("call Control.SetTimeText 10", "call Control.SetTimeText 9", "wait 1.3");
        // Counts the warning sounds by splitting the output on the tag, so the number of pieces
        // minus one is the number of warnings.
        Assert.Equal(3, warn.Split("[sound] warnsd").Length - 1);
    }

    [Fact]
    public void MatchScoredRightAtTimeUpStillWins()
    {
        ToLevel(1);
        Match(OpenPair());
        Match(OpenPair());
        // The clock runs out before the third match, so lose is set first.
        Run("call Control.SetTimeText 0");
        Assert.True(Control.control.lose);
        Match(OpenPair());
        // After the wait, the late match turns the result into a win and clears lose.
        Run("wait 1.1");
        Assert.True(Control.control.win);
        Assert.False(Control.control.lose);
        Assert.True(Shown("winUI"));
        Assert.False(Shown("extraUI"));
    }

    [Fact]
    public void MapUnlocksSavedLevelsOpensThePageAfterLastmaxAndSwitchesPagesWithinBounds()
    {
        Start();
        PlayerPrefsX.SetIntArray("levels", new[] { 1, 2, 3, 24 });
        PlayerPrefs.SetInt("lastmax", 3);
        Run("wait 3", "call Menu.StartGame", "wait 0.6", "call SelectMode.ChooseMode 0", "wait 0.7");
        // Single throws unless exactly one of the seven pages is active.
        int Page() => Enumerable.Range(0, 7).Single(i => GameObject.Find("levelList").transform.GetChild(i).gameObject.activeSelf);
        // With lastmax at 3, page 1 opens. Page 1 holds levels 13 to 24.
        Assert.Equal(1, Page());
        // 24 is saved, so its second child is hidden. 23 is not saved, so its second child stays
        // shown.
        Assert.False(GameObject.Find("24").transform.GetChild(1).gameObject.activeSelf);
        Assert.True(GameObject.Find("23").transform.GetChild(1).gameObject.activeSelf);

        // Seven right switches from page 1 stop at page 6, the last page.
        Run(Enumerable.Repeat("call Map.SwitchRight", 7).ToArray());
        Assert.Equal(6, Page());
        Run("click 2");
        Assert.Equal(2, Page());
        Run(Enumerable.Repeat("call Map.SwitchLeft", 3).ToArray());
        Assert.Equal(0, Page());
        Run("key Escape", "wait 0.5");
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);

        // Back from the last level, the map opens that level's page.
        ToLevel(84);
        // Level 84 lies on page (84 - 1) / 12 = 6.
        Run("call setBtn.ExittoMap", "wait 0.6");
        Assert.Equal(6, Page());
    }

    [Fact]
    public void ShowAdsShowsOnTheFourthCallThenEveryThirdUntilNoAds()
    {
        ToLevel(1);
        string[] calls = Enumerable.Range(0, 10).Select(i => Run("call hintAd.ShowAds")).ToArray();
        // Of ten calls, only the calls at indexes 3, 6 and 9 show an ad.
        Assert.Equal(new[] { 3, 6, 9 }, Enumerable.Range(0, 10).Where(i => calls[i].Contains("[ad]")));
        Assert.Contains("admob", calls[3]);
        // The ad providers take turns: admob first, then unity.
        Assert.Contains("[ad] unity", calls[6]);
        PlayerPrefs.SetInt("noads", 1);
        Assert.DoesNotContain("[ad]", Run(Enumerable.Repeat("call hintAd.ShowAds", 4).ToArray()));
    }

    [Fact]
    public void SwipeManagerTellsTheDirectionOfEachSwipe()
    {
        ToLevel(1);
        Camera.main.gameObject.AddComponent<SwipeManager>();
        // (300, 20) counts as Right because the horizontal part dominates. (1, 0) is too short to
        // count, so it gives None.
        var swipes = new[] { ("swipe 300 20", Swipe.Right), ("swipe -300 0", Swipe.Left), ("swipe 100 300", Swipe.Up), ("swipe 0 -300", Swipe.Down), ("swipe 1 0", Swipe.None) };
        foreach ((string swipe, Swipe direction) in swipes)
        {
            Run(swipe);
            Assert.Equal(direction, SwipeManager.swipeDirection);
        }
    }

    [Fact]
    public void WithoutHintsTheStoreSellsThemForCoinsAndAFinishedVideoGivesOne()
    {
        ToLevel(1);
        Control.hint = 0;
        Run("wait 0.4", "call Util.Hints");
        Assert.True(Shown("hintStore"));
        Assert.False(Control.control.timetick);
        // With 5 coins, buying ten hints opens the coin store.
        Run("call hintAd.Buy10Hints");
        Assert.True(Shown("coinStore"));
        Run("call Control.ShowCoinStore true");
        Control.coin = 20;
        // With 20 coins, ten hints cost all 20.
        Run("call hintAd.Buy10Hints", "call Control.ShowHintStore true");
        Assert.Equal(10, PlayerPrefs.GetInt("hint"));
        Assert.Equal(0, PlayerPrefs.GetInt("coin"));
        Assert.False(Shown("hintStore"));
        Assert.True(Control.control.timetick);
        Run("call hintAd.ShowRewardedVideo");
        Assert.Equal(11, Control.hint);
        // After this re-initialization, the next video fails and gives no hint.
        Advertisement.Initialize(null);
        Assert.Contains("[log] Video failed to show", Run("call hintAd.ShowRewardedVideo"));
        Assert.Equal(11, Control.hint);
    }
}
