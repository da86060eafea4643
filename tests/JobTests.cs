/*
 * Drives the game through Run with commands such as wait, click, call, swipe, drag and key, after
 * Start or ToLevel has opened play. Each test then checks scene names, on-screen texts, component
 * fields, saved PlayerPrefs and the text Run returns, such as "[sound] ..." or "[scene] ..."
 * lines. Waits are given in seconds and the stub engine advances in 1/60 s frames, so each wait
 * pins when a switch, tick or animation must already have happened. OpenPair, Match and ClearAll
 * pick and click pairs of cubes the way a player would, and several tests share them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// One test for each job of shared/jobs.md, played from the host.
/// </summary>
public class JobTests
{
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Reads the cluster's world yaw through the stub's eulerAngles, which always lie in [0, 360),
    /// so a turn across 0 shows up as a jump near 360.
    /// </summary>
    static float Yaw => Blocks.transform.eulerAngles.y;

    // An open pair of the same tag, as a player would find it.
    public static Cube[] OpenPair() => Cubes.Where(c => c.twoSidesOpen()).GroupBy(c => c.tag)
        .First(g => g.Count() == 2).ToArray();

    /// <summary>
    /// Clicks both cubes by name in one Run call and returns its text. OpenPair groups the cubes
    /// with two open sides by tag and takes the first tag held by exactly two cubes, so First
    /// throws InvalidOperationException when no such pair is open.
    /// </summary>
    public static string Match(Cube[] pair) => Run("click " + pair[0].name, "click " + pair[1].name);

    /// <summary>
    /// Matches pairs until Blocks has no children and joins all the returned text, so a test can
    /// search a whole clearing for one line, such as an ad. Each pass has to remove a pair for the
    /// loop to end, and a board with no open pair makes OpenPair throw.
    /// </summary>
    public static string ClearAll()
    {
        string printed = "";
        while (Blocks.transform.childCount > 0) printed += Match(OpenPair());
        return printed;
    }

    /// <summary>
    /// Pins the switch at 3 s: at 2.9 s the scene is still Splash, and 0.1 s later MenuScene is
    /// open. The sound and music objects must survive the switch, and a second sound object made
    /// afterwards must be gone within 0.1 s.
    /// </summary>
    [Fact]
    public void SplashOpensTheMenuAfterThreeSecondsAndSoundAndMusicStay()
    {
        Start();
        Run("wait 2.9");
        Assert.Equal("Splash", Scene);
        Run("wait 0.1");
        Assert.Equal("MenuScene", Scene);
        Assert.True(sound.sd.gameObject && music.ms.gameObject);
        sound copy = new GameObject("sound").AddComponent<sound>();
        Run("wait 0.1");
        Assert.False(copy.gameObject);
    }

    /// <summary>
    /// At 3.05 s the menu music has started but the title sound has not; the title sound must
    /// follow within the next 0.1 s.
    /// </summary>
    [Fact]
    public void MenuPlaysItsMusicOpensPanelsAndAddressesAndStartsModeSelect()
    {
        Start();
        string menu = Run("wait 3.05");
        Assert.Contains("[music] menums", menu);
        Assert.DoesNotContain("titlesd", menu);
        Assert.Contains("[sound] titlesd", Run("wait 0.1"));
        Assert.Contains("[sound] boardsd", Run("call Menu.ShowRateUI false", "call Menu.ShowSupportUI false"));
        Assert.True(Shown("rateUI") && Shown("supportUI"));
        Assert.DoesNotContain("boardsd", Run("call Menu.ShowRateUI true", "call Menu.ShowSupportUI true"));
        Assert.False(Shown("rateUI") || Shown("supportUI"));
        // Splitting on "[url] " yields one more piece than there are occurrences, so Length - 1
        // counts the lines; three calls must give three lines.
        Assert.Equal(3, Run("call Menu.GotoGameUrl", "call Menu.GotoStoreUrl", "call Menu.PrivacyUrl").Split("[url] ").Length - 1);
        // StartGame switches scenes only after a delay: the scene is still MenuScene at 0.4 s and
        // SelectMode by 0.5 s.
        Run("call Menu.StartGame", "wait 0.4");
        Assert.Equal("MenuScene", Scene);
        Run("wait 0.1");
        Assert.Equal("SelectMode", Scene);
    }

    /// <summary>
    /// Choosing mode 1 must store gamemode 1, give every block material a vegetable texture, and
    /// put the vegetable level button on the map.
    /// </summary>
    [Fact]
    public void VegetableModeGivesItsButtonsAndTextures()
    {
        ToLevel(1, mode: 1);
        Assert.Equal(1, PlayerPrefs.GetInt("gamemode"));
        Material[] materials = (Material[])Field(Camera.main.GetComponent<Util>(), "listMaterialBlock");
        Assert.All(materials, m => Assert.StartsWith("vegetable", m.mainTexture.name));
        Run("call Control.WintoMap", "wait 0.6");
        Assert.Equal("levelbtnVega", GameObject.Find("1").transform.GetChild(0).name);
    }

    /// <summary>
    /// Level 1 is open: its lock child is hidden and its label reads 01. Level 2 shows its lock, so
    /// clicking it prints nothing even after 1.1 s. Clicking level 1 plays a sound, makes level 2's
    /// button non-interactable, and opens GameScene within 1 s.
    /// </summary>
    [Fact]
    public void MapStartsOnlyUnlockedLevels()
    {
        Start();
        Run("wait 3", "call Menu.StartGame", "wait 0.6", "call SelectMode.ChooseMode 0", "wait 0.6");
        Transform first = GameObject.Find("1").transform, second = GameObject.Find("2").transform;
        Assert.Equal("levelBtn", first.GetChild(0).name);
        Assert.False(first.GetChild(1).gameObject.activeSelf);
        Assert.Equal("01", first.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.True(second.GetChild(1).gameObject.activeSelf);
        Assert.Equal("", Run("click 2", "wait 1.1"));
        Assert.Contains("[sound] playsd", Run("click 1"));
        Assert.False(second.GetChild(0).GetComponent<Button>().interactable);
        Run("wait 1");
        Assert.Equal("GameScene", Scene);
        Assert.Equal(1, Control.level);
    }

    /// <summary>
    /// Level 3 starts at 03:00, with 5 hints, score 0 and Control.control.matches at 2. The clock
    /// starts within 0.4 s and has ticked once by 1.2 s. After 3 s more, the cluster's opening turn
    /// has left it at a yaw of 83–84 degrees.
    /// </summary>
    [Fact]
    public void LevelStartsWithItsTimeTextsAndClusterThenTheClockAndOneTurn()
    {
        Assert.Contains("[music] gamems", ToLevel(3));
        Assert.Equal("LEVEL 03", Text("levelText"));
        Assert.Equal("03:00", Text("timeText"));
        Assert.Equal("5", Text("hintText"));
        Assert.Equal("0", Text("scoreText"));
        Assert.NotNull(Find<Image>("background").sprite);
        Assert.Equal("level03(Clone)", Blocks.name);
        Assert.Equal(2, Control.control.matches);
        Assert.All((Material[])Field(Camera.main.GetComponent<Util>(), "listMaterialBlock"), m => Assert.StartsWith("default", m.mainTexture.name));
        Assert.False(Control.control.timetick);
        Run("wait 0.4");
        Assert.True(Control.control.timetick);
        Run("wait 0.8");
        Assert.Equal("02:59", Text("timeText"));
        Run("wait 3");
        Assert.InRange(Yaw, 83f, 84f);
    }

    /// <summary>
    /// Level 2 has exactly one cube without two open sides, at local zero, and clicking it must
    /// select nothing.
    /// </summary>
    [Fact]
    public void MatchingRemovesPairsRefusesBlockedAndMismatchedBlocksAndWins()
    {
        ToLevel(2);
        Game game = Camera.main.GetComponent<Game>();
        Cube blocked = Cubes.Single(c => !c.twoSidesOpen());
        Assert.Equal(Vector3.zero, blocked.transform.localPosition);
        Run("click " + blocked.name);
        Assert.Null(game.getSelected());

        Cube a = OpenPair()[0], b = Cubes.First(c => c.twoSidesOpen() && c.tag != a.tag);
        // A click made between ShowHintStore false and ShowHintStore true must select nothing.
        Run("call Control.ShowHintStore false", "click " + a.name, "call Control.ShowHintStore true");
        Assert.Null(game.getSelected());
        // With two different tags, the second cube is highlighted at once; 0.3 s later both cubes
        // are back to the block material and nothing is selected.
        Run("click " + a.name, "click " + b.name);
        Assert.Equal("highlight", b.GetComponent<MeshRenderer>().material.name);
        Run("wait 0.3");
        Assert.All(new[] { a, b }, c => Assert.Equal("block", c.GetComponent<MeshRenderer>().material.name));
        Assert.Null(game.getSelected());

        // One real match leaves 6 children, so level 2 held 8 cubes before it, and the match
        // raises the score text to 20.
        Match(OpenPair());
        Assert.Equal(6, Blocks.transform.childCount);
        Assert.Equal(3, Control.control.matches);
        Assert.Equal("20", Text("scoreText"));
        ClearAll();
        Run("wait 0.5");
        Assert.True(Control.control.win && Shown("winUI"));
    }

    /// <summary>
    /// Every cube outside the chosen pair gets a unique tag (Single0, Single1 and so on), so
    /// matching the pair leaves no open pair and must set off the shuffle sound.
    /// </summary>
    [Fact]
    public void NoOpenPairLeftShufflesTheClusterAndKeepsAHintAskedMeanwhile()
    {
        ToLevel(1);
        Cube[] pair = OpenPair();
        Cube[] rest = Cubes.Except(pair).ToArray();
        for (int i = 0; i < rest.Length; i++) rest[i].gameObject.tag = "Single" + i;
        Vector3[] before = rest.Select(c => c.transform.localPosition).ToArray();
        Assert.Contains("[sound] shufflesd", Match(pair));
        // A hint asked during the shuffle leaves the count at 5. The shuffle text must be gone 1.8
        // s later, and every retagged cube must end at a new local position.
        Run("call Util.Hints", "wait 0.3");
        Assert.Equal("5", Text("hintText"));
        Assert.True(Shown("shuffleText"));
        Run("wait 1.8");
        Assert.False(Shown("shuffleText"));
        Assert.All(rest.Zip(before), p => Assert.NotEqual(p.Second, p.First.transform.localPosition));
    }

    /// <summary>
    /// Level 17 starts at 01:00. There is no warning in the first 49 s and there are three warning
    /// sounds in the next 3 s. After 10 s more, the clock reads 00:00, the extra-time panel shows
    /// and the coin text shows 5.
    /// </summary>
    [Fact]
    public void ClockWarnsRunsOutAndOffersExtraTimeForCoins()
    {
        ToLevel(17);
        Assert.Equal("01:00", Text("timeText"));
        Assert.DoesNotContain("warnsd", Run("wait 49"));
        Assert.Equal(3, Run("wait 3").Split("[sound] warnsd").Length - 1);
        Run("wait 10");
        Assert.Equal("00:00", Text("timeText"));
        Assert.True(Shown("extraUI"));
        Assert.Equal("5", Text("coinText"));

        // With 5 coins, BuyExtraTime only opens the coin store. With 10 coins it spends all 10,
        // saves 0 and restarts the clock, which reads 02:59 at once and 02:58 one second later.
        Run("call Control.BuyExtraTime");
        Assert.True(Shown("coinStore"));
        Run("call Control.ShowCoinStore true");
        Control.coin = 10;
        Run("call Control.BuyExtraTime");
        Assert.Equal("02:59", Text("timeText"));
        Assert.False(Shown("extraUI"));
        Assert.Equal(0, PlayerPrefs.GetInt("coin"));
        Run("wait 1");
        Assert.Equal("02:58", Text("timeText"));

        Run("call Control.ShowLoseUI");
        Assert.Equal("Score: 0", Text("losescoreText"));
        Assert.Equal("Bonus Score: 0", Text("losebonusText"));
    }

    /// <summary>
    /// Clearing level 1 prints the interstitial ad line, but the win panel appears only 0.5 s
    /// later. NextLevel then opens level 2 within 0.6 s and saves the levels array as [1, 2].
    /// </summary>
    [Fact]
    public void WinningShowsScoreAndBonusAndNextLevelSavesProgress()
    {
        ToLevel(1);
        Assert.Contains("[ad] admob interstitial", ClearAll());
        Assert.False(Shown("winUI"));
        Run("wait 0.5");
        Assert.Equal("Score: 60", Text("winScoreText"));
        Assert.Equal("Bonus Score: 10", Text("winbonusText"));
        Run("call Control.NextLevel", "wait 0.6");
        Assert.Equal("LEVEL 02", Text("levelText"));
        Assert.Equal(new[] { 1, 2 }, PlayerPrefsX.GetIntArray("levels"));
    }

    /// <summary>
    /// One hint plays its sound and drops the hint text and the saved count from 5 to 4. Within 0.3
    /// s it highlights two cubes of one tag, each with a star instance as its first child. A second
    /// hint leaves two true entries in Control.control.stars.
    /// </summary>
    [Fact]
    public void HintSpendsOneAndMarksAnOpenPairWithStars()
    {
        ToLevel(1);
        Assert.Contains("[sound] hintsd", Run("call Util.Hints"));
        Assert.Equal("4", Text("hintText"));
        Assert.Equal(4, PlayerPrefs.GetInt("hint"));
        Run("wait 0.3");
        Cube[] lit = Cubes.Where(c => c.GetComponent<MeshRenderer>().material.name == "highlight").ToArray();
        Assert.Equal(2, lit.Length);
        Assert.Equal(lit[0].tag, lit[1].tag);
        Assert.All(lit, c => Assert.Equal("star(Clone)", c.transform.GetChild(0).name));
        Run("call Util.Hints", "wait 0.3");
        Assert.Equal(2, Control.control.stars.Count(s => s));
    }

    /// <summary>
    /// Prices come from the purchasing stub's catalog. While approvePurchases is unset, the stub
    /// declines the purchase and coins stay at 5. Once it is set, BuyCoins2 saves 305 (5 plus 300)
    /// and BuyNoAds saves noads as 1. approvePurchases is static and Engine.Reset does not clear
    /// it, so it stays set after this test.
    /// </summary>
    [Fact]
    public void CoinStoreShowsPricesAndOnlyAPaidPurchaseAddsCoins()
    {
        ToLevel(1);
        Run("call Control.ShowCoinStore false");
        Assert.Equal(new[] { "$0.99", "$2.99", "$7.99" }, new[] { "priceText1", "priceText2", "priceText3" }.Select(Text));
        Assert.Contains("[log] Purchase failed", Run("call Purchaser.BuyCoins1"));
        Assert.Equal(5, Control.coin);
        UnityPurchasing.approvePurchases = true;
        Run("call Purchaser.BuyCoins2");
        Assert.Equal(305, PlayerPrefs.GetInt("coin"));
        Run("call Purchaser.BuyNoAds");
        Assert.Equal(1, PlayerPrefs.GetInt("noads"));
        Assert.Equal(1, Control.noads);
    }

    /// <summary>
    /// After the 3 s opening turn, swipe 300 0 lowers the yaw by 83–84 degrees within 3 s. Swipe
    /// -300 20, which drifts slightly on the vertical, brings the yaw back to within 0.5 degree.
    /// </summary>
    [Fact]
    public void SwipesTurnTheClusterAndDragsOrbitTheCamera()
    {
        ToLevel(1);
        Run("wait 3");
        float yaw = Yaw;
        Run("swipe 300 0", "wait 3");
        Assert.InRange(yaw - Yaw, 83f, 84f);
        Run("swipe -300 20", "wait 3");
        Assert.InRange(Yaw, yaw - 0.5f, yaw + 0.5f);
        // Vertical swipes, a swipe of 3 and a swipe made while the hint store is open must all
        // leave the yaw where it was.
        Run("swipe 0 300", "swipe 0 -300", "swipe 3 0", "call Control.ShowHintStore false", "swipe 300 0", "wait 3");
        Assert.InRange(Yaw, yaw - 0.5f, yaw + 0.5f);

        Run("call Control.ShowHintStore true");
        Vector3 camera = Camera.main.transform.position;
        // A drag of 200 leaves the camera in place and one of 800 moves it, so the drag distance
        // that starts the orbit lies between the two.
        Run("drag 200");
        Assert.Equal(camera, Camera.main.transform.position);
        Run("drag 800");
        Assert.NotEqual(camera, Camera.main.transform.position);
    }

    /// <summary>
    /// The settings button must set the animator's setB. Escape opens the exit panel and stops the
    /// clock, and ShowExitUI closes the panel and restarts the clock. ExittoMap reaches MapScene
    /// within 0.5 s, and QuitGame prints [quit] and sets Application.quit.
    /// </summary>
    [Fact]
    public void SettingsFlipAndExitPanelStopsTheClock()
    {
        ToLevel(1);
        Run("wait 0.5", "click settingsBtn");
        Assert.True(Find<Animator>("setBtn").GetBool("setB"));
        Run("key Escape");
        Assert.True(Shown("exitUI"));
        Assert.False(Control.control.timetick);
        Run("call setBtn.ShowExitUI");
        Assert.False(Shown("exitUI"));
        Assert.True(Control.control.timetick);
        Run("call setBtn.ExittoMap", "wait 0.5");
        Assert.Equal("MapScene", Scene);
        Assert.Contains("[quit]", Run("call setBtn.QuitGame"));
        Assert.True(Application.quit);
    }

    /// <summary>
    /// Muting in the menu carries over: SelectMode opens with only its scene line printed and both
    /// toggles on. One click on each toggle then turns it off and unmutes both sound and music.
    /// </summary>
    [Fact]
    public void SoundAndMusicTogglesFlipOnceInEveryScene()
    {
        Start();
        Run("wait 3.1", "click musicBtn", "click soundBtn");
        Assert.True(music.ms.audioMusic.mute && sound.sd.audioSound.mute);
        Assert.Equal("[scene] SelectMode\n", Run("call Menu.StartGame", "wait 0.6"));
        Assert.True(Find<Toggle>("soundBtn").isOn && Find<Toggle>("musicBtn").isOn);
        Run("click soundBtn", "click musicBtn");
        Assert.False(sound.stopsd || music.stopms || Find<Toggle>("soundBtn").isOn || music.ms.audioMusic.mute);
    }

    /// <summary>
    /// Without noads, clearing a level prints the interstitial ad and WintoMap prints the video ad.
    /// Once noads is saved as 1, clearing level 2 and leaving for the map must print no [ad] line
    /// at all.
    /// </summary>
    [Fact]
    public void AdsShowOnWinAndOnTheWayToTheMapUntilNoAdsIsSaved()
    {
        ToLevel(1);
        Assert.Contains("[ad] admob interstitial", ClearAll());
        Assert.Contains("[ad] unity video", Run("wait 0.5", "call Control.WintoMap"));
        PlayerPrefs.SetInt("noads", 1);
        Run("wait 0.6", "click 2", "wait 1.2");
        Assert.DoesNotContain("[ad]", ClearAll() + Run("wait 0.5", "call Control.WintoMap"));
    }
}
