/*
 * End-to-end menu tests: each builds a Play from PlayerPrefs values, waits through the logo and
 * loading screens, then taps handlers by "Class.Method argument" commands, types into inputs and
 * checks windows, texts, GlobalData and PlayerPrefs. Play.Launch starts the game again over the
 * same saved values, which is how tests check what persists across runs. Play.Veteran builds saved
 * values with extra key-value pairs; its runs skip the tutorial and reach the main window within
 * the 6 s most tests wait, while a first start takes about 6.5 s.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads the Text component of the object found by name.
    /// </summary>
    static string Text(string name) => Play.Obj(name).GetComponent<Text>().text;

    [Fact]
    public void Launch_ShowsLogoThenLoadingThenMenuWithWelcome_RestartChecksAgain_AndOnlyTheFirstStartWelcomes()
    {
        // No Veteran values, so this is a first start. Timeline: logo at 2.5 s, checking window
        // and a filling bar by 4 s, restart tapped then; the new Main exists by 4.5 s, checking
        // shows at 8 s and the menu at 10.5 s, about 6.5 s after the restart.
        using var play = new Play(("Nickname", "Zed"));
        play.Wait(2.5f);
        Assert.True(Play.Shown("StartLogoWindow"));
        Assert.False(Play.Shown("CheckInternetWindow"));
        play.Wait(1.5f);
        Assert.True(Play.Shown("CheckInternetWindow"));
        Assert.True(Play.Obj("LoadBar").GetComponent<Image>().fillAmount > 0);
        Main before = Play.Get<Main>();
        play.Do("tap LoadingManager.RestartButton");
        play.Wait(0.5f);
        Assert.NotSame(before, Play.Get<Main>());
        Assert.False(Play.Shown("MainWindow"));
        play.Wait(3.5f);
        Assert.True(Play.Shown("CheckInternetWindow"));
        play.Wait(2.5f);
        Assert.True(Play.Shown("MainWindow"));
        Assert.Equal("Zed", Text("Nickname"));
        Assert.StartsWith("Welcome to the battle Royale", Text("TutorialText"));
        // isFirstStart reads 1 when missing and is 0 once welcomed, so the relaunch below skips
        // the tutorial.
        Assert.Equal(0, PlayerPrefs.GetInt("isFirstStart", 1));

        play.Launch();
        play.Wait(6.5f);
        Assert.True(Play.Shown("MainWindow"));
        Assert.False(Play.Shown("TutorialWindow"));
    }

    [Fact]
    public void Profile_RefusesAnEmptyNickname_SavesNicknameAndFlag_AndKeepsTheFlagWhenOnlyTheNameChanges()
    {
        using var play = new Play(Play.Veteran());
        play.Wait(6);
        play.Do("tap Main.OpenEditorCharaters setting_screen");
        play.Wait(1);
        // The trailing space types an empty name; StartMain refuses it and the start window stays
        // open.
        play.Do("type NameInput ", "tap Main.StartMain");
        play.Wait(1);
        Assert.True(Play.Shown("StartMainWindow"));

        play.Do("tap Main.OpenSelectedFlagWindow true");
        play.Wait(1);
        // Flag_de is saved as "de", which is also the flag sprite's name.
        play.Do("tap Main.SelectFlag Flag_de");
        play.Wait(1);
        play.Do("type NameInput Alice", "tap Main.StartMain");
        play.Wait(2);
        Assert.False(Play.Shown("TutorialWindow"));
        Assert.True(Play.Shown("MainWindow"));
        Assert.Equal("Alice", Text("Nickname"));
        Assert.Equal("de", Play.Obj("Flag").GetComponent<Image>().sprite.name);
        Assert.Equal("de", PlayerPrefs.GetString("NumberFlag"));

        play.Do("tap Main.OpenSetting true");
        play.Wait(1);
        var setting = Play.Get<Setting_Main_Manager>();
        Assert.Equal("Alice", setting.NickName.text);
        Assert.Equal("de", setting.FlagImage.sprite.name);

        // A relaunch and a name-only edit: the nickname changes while NumberFlag keeps "de".
        play.Launch();
        play.Wait(6);
        play.Do("tap Main.OpenEditorCharaters setting_screen");
        play.Wait(1);
        play.Do("type NameInput Bob", "tap Main.StartMain");
        play.Wait(1);
        Assert.Equal("Bob", PlayerPrefs.GetString("Nickname"));
        Assert.Equal("de", PlayerPrefs.GetString("NumberFlag"));
    }

    [Fact]
    public void Avatars_SelectOwned_BuyWhenLevelAndCoinsAllow_RefuseOtherwise()
    {
        // With 300 coins at level 16: cell 3's second child, its lock, is shown; avatar 4 is
        // refused with coins and avatar unchanged; avatar 3 costs 250, leaving 50 and hiding the
        // lock.
        using var play = new Play(Play.Veteran(("Coin", 300), ("LevelPlayer", 16)));
        play.Wait(6);
        play.Do("tap Main.OpenSelectedAvatarWindow true");
        play.Wait(1);
        Assert.True(Play.Obj("AvatarCell3").transform.GetChild(1).gameObject.activeSelf);

        play.Do("tap Main.SelectAvatar 4");
        Assert.Equal(300, GlobalData.Coin);
        Assert.Equal("avatar0", Play.Obj("Avatar").GetComponent<Image>().sprite.name);

        play.Do("tap Main.SelectAvatar 3");
        Assert.Equal(50, GlobalData.Coin);
        Assert.Equal(1, PlayerPrefs.GetInt("isOpenedAvatars3"));
        Assert.False(Play.Obj("AvatarCell3").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("avatar3", Play.Get<Main>().AvatarsImage[0].sprite.name);

        play.Do("tap Main.SelectAvatar 1");
        Assert.Equal("avatar1", Play.Get<Main>().AvatarsImage[0].sprite.name);
        // Selecting owned avatar 1 moves the highlight, the cell's Image being enabled only on the
        // selected cell.
        Assert.True(Play.Obj("AvatarCell1").GetComponent<Image>().enabled);
        Assert.False(Play.Obj("AvatarCell3").GetComponent<Image>().enabled);
    }

    [Fact]
    public void Shop_ConfirmsLockedSkins_BuysWhenRich_EquipsAndUnequips_ExchangesGems()
    {
        // Starts with 1000 coins and 20 gems.
        using var play = new Play(Play.Veteran(("Coin", 1000), ("Diamond", 20)));
        play.Wait(6);
        play.Do("tap Main.OpenShop");
        play.Wait(1);
        Assert.True(Play.Shown("SkinsTab"));

        play.Do("tap Shop_Manager.SelectedSkin 2");
        Assert.True(Play.Shown("ConfirmSkin2"));
        // The coin purchase of skin 2 is refused, so isOpenedSkins[2] stays 0.
        play.Do("tap Shop_Manager.BuySkinCoin 2");
        Assert.Equal(0, GlobalData.isOpenedSkins[2]);
        play.Do("tap Shop_Manager.ClosePriew");
        Assert.False(Play.Shown("ConfimSkin"));

        // Skin 1 costs 6 gems, 20 down to 14, and is equipped at once with its label reading
        // "equipid"; skin 7 is then refused with 14 gems left.
        play.Do("tap Shop_Manager.SelectedSkin 1", "tap Shop_Manager.BuySkinGems 1");
        Assert.Equal(14, GlobalData.Diamond);
        Assert.Equal(1, GlobalData.SelectedSkin);
        Assert.Equal("equipid", Play.Obj("SkinCase1").transform.Find("Card/Status/Label").GetComponent<Text>().text);
        play.Do("tap Shop_Manager.SelectedSkin 7", "tap Shop_Manager.BuySkinGems 7");
        Assert.Equal(0, GlobalData.isOpenedSkins[7]);
        play.Do("tap Shop_Manager.ClosePriew");

        // Selecting the equipped skin again unequips it, saving -1.
        play.Do("tap Shop_Manager.SelectedSkin 1");
        Assert.Equal(-1, PlayerPrefs.GetInt("SelectedSkin"));
        Assert.False(Play.Shown("Equipped"));

        // The two exchanges together turn 5 gems into 500 coins: 1000 to 1500 and 14 to 9.
        play.Do("tap Shop_Manager.BuyCoinInGems 0", "tap Shop_Manager.BuyCoinInGems 1");
        Assert.Equal(1500, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(9, PlayerPrefs.GetInt("Diamond"));

        // Opening gems from the menu switches the shop to its gems tab.
        play.Do("tap Main.OpenPurchaserGem");
        play.Wait(1);
        Assert.True(Play.Shown("GemsTab"));
        Assert.False(Play.Shown("SkinsTab"));
    }

    [Fact]
    public void Leaderboard_RanksThePlayerAmongTheRowsByKills()
    {
        // With 100 kills the player's rank text is "5" and the row at index 5 carries the
        // nickname; each row's fifth child holds kills, which must be in descending order.
        // Transform's enumeration over children lets Cast walk the rows.
        using var play = new Play(Play.Veteran(("LeadboardKills", 100), ("Nickname", "Zed")));
        play.Wait(6);
        play.Do("tap Main.OpenLeaderboard true");
        play.Wait(1);
        var board = Play.Get<Leaderboard_manager>();
        Assert.Equal("5", board.Player.transform.GetChild(1).GetComponent<Text>().text);
        Assert.Equal("Zed", board.AllOtherPlayers[5].transform.GetChild(2).GetComponent<Text>().text);
        var rows = Play.Obj("Rows").transform.Cast<Transform>().Select(row => int.Parse(row.GetChild(4).GetComponent<Text>().text)).ToList();
        Assert.Equal(rows.OrderByDescending(kills => kills), rows);
    }

    [Fact]
    public void DailyReward_AdvancesFromOneLaunchToTheNext_AndAMissedDayOrAnOldRunStartsAFreshRun()
    {
        var yesterday = DateTime.Now.AddDays(-1);
        // A run begun yesterday continues: Day2's fourth child marks today's reward and Day1 is
        // gray as taken; the reward raises ChestCount0 from 0 to 2 and sets OpenedDays1.
        using var play = new Play(Play.Veteran(("Day", yesterday.Day), ("Month", yesterday.Month), ("Year", yesterday.Year), ("ChestCount0", 0)));
        play.Wait(6);
        Assert.True(Play.Shown("DailyRewardWindow"));
        Assert.True(Play.Obj("Day2").transform.GetChild(3).gameObject.activeSelf);
        Assert.Equal(Color.gray, Play.Obj("Day1").GetComponent<Image>().color);
        Assert.False(Play.Shown("NewRewardMark"));
        play.Do("tap DayliReward.GetReward");
        play.Wait(1);
        Assert.False(Play.Shown("DailyRewardWindow"));
        Assert.Equal(2, PlayerPrefs.GetInt("ChestCount0"));
        Assert.Equal(1, PlayerPrefs.GetInt("OpenedDays1"));
        // A chest now waiting brings back the new-reward mark.
        Assert.True(Play.Shown("NewRewardMark"));

        // Starts 3 and 9 days back both begin a fresh run: Day1 is current, OpenedDays0 is 0 and
        // the saved day becomes today.
        foreach (int daysAgo in new[] { 3, 9 })
        {
            var start = DateTime.Now.AddDays(-daysAgo);
            PlayerPrefs.SetInt("Day", start.Day);
            PlayerPrefs.SetInt("Month", start.Month);
            PlayerPrefs.SetInt("Year", start.Year);
            play.Launch();
            play.Wait(6);
            Assert.True(Play.Shown("DailyRewardWindow"));
            Assert.True(Play.Obj("Day1").transform.GetChild(3).gameObject.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("OpenedDays0"));
            Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("Day"));
        }
    }

    [Fact]
    public void TimedChest_CountsDown_ThenAVideoGivesAChest_AndTheNextWaitIsLonger()
    {
        using var play = new Play(Play.Veteran());
        play.Wait(6);
        // The first wait is still running, with 4 or 5 seconds left, so the video window does not
        // open.
        Assert.Matches("^0:00:0[45]$", Text("Time"));
        play.Do("tap DayliReward.OpenVideoReward");
        Assert.False(Play.Shown("RewardedVideoWindow"));

        // The 5-minute wait ended two hours after this time a month ago.
        var deadline = DateTime.Now.AddMonths(-1).AddHours(2);
        // countReward 1 with a deadline a month back means the wait is long over.
        PlayerPrefs.SetInt("countReward", 1);
        PlayerPrefs.SetInt("Hour", deadline.Hour);
        PlayerPrefs.SetInt("Minute", deadline.Minute);
        PlayerPrefs.SetInt("Second", deadline.Second);
        PlayerPrefs.SetInt("DayReward", deadline.Day);
        PlayerPrefs.SetInt("MonthReward", deadline.Month);
        PlayerPrefs.SetInt("YearReward", deadline.Year);
        play.Launch();
        play.Wait(6);
        Assert.Equal("Get Rewarded", Text("Time"));
        // The video, shown with a null argument, leads to the rewarded window rather than the
        // video window.
        play.Do("tap DayliReward.OpenVideoReward", "tap Admob_Runner.ShowRewardedVideo null");
        play.Wait(0.1f);
        Assert.False(Play.Shown("RewardedVideoWindow"));
        Assert.True(Play.Shown("RewardedWindow"));
        play.Do("tap DayliReward.GetRewarded");
        play.Wait(1.5f);
        Assert.False(Play.Shown("RewardedWindow"));
        // The reward raises ChestCount0 to 2 and starts a wait of 29 minutes and some seconds,
        // longer than the first 5 minutes.
        Assert.Equal(2, PlayerPrefs.GetInt("ChestCount0"));
        Assert.Matches("^0:29:[0-5][0-9]$", Text("Time"));
    }

    [Fact]
    public void Chests_OpenOneForPrizesPaidOnce_AndTheVideoCardAfterAVideo()
    {
        // No coins or gems and one chest of kind 2, so the totals below come only from that chest.
        using var play = new Play(Play.Veteran(("Coin", 0), ("Diamond", 0), ("ChestCount2", 1)));
        play.Wait(6);
        Assert.True(Play.Shown("NewRewardMark"));
        play.Do("tap Main.OpenRewardChest true");
        play.Wait(1);
        Assert.True(Play.Shown("ChestRow0") && Play.Shown("ChestRow2") && !Play.Shown("ChestRow1"));
        Assert.False(Play.Shown("TextNoChest"));

        play.Do("tap Case_Manager.SelectedChest 2");
        play.Wait(1);
        Assert.True(Play.Shown("OpenedChestPanel"));
        Assert.Equal("chest2", Play.Obj("ChestObj").GetComponent<Image>().sprite.name);
        int coin = PlayerPrefs.GetInt("Coin"), gems = PlayerPrefs.GetInt("Diamond");
        // Totals are bounded by twice 60–147 coins and twice 3–9 gems: 120–294 and 6–18.
        Assert.InRange(coin, 2 * 60, 2 * 147);
        Assert.InRange(gems, 2 * 3, 2 * 9);
        play.Do("tap Main.OpenRewardChest false");
        play.Wait(1);
        // Reopening shows the same opened chest without paying again: coins and gems are unchanged
        // and the prize card stays hidden until a video.
        play.Do("tap Main.OpenRewardChest true");
        play.Wait(1);
        Assert.True(Play.Shown("OpenedChestPanel"));
        Assert.Equal(coin, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(gems, PlayerPrefs.GetInt("Diamond"));
        Assert.False(Play.Shown("Prize"));
        play.Do("tap Admob_Runner.ShowRewardedVideo VideoCard");
        play.Wait(0.1f);
        Assert.True(Play.Shown("Prize"));
        // The VideoCard video adds at least 150 coins.
        Assert.True(PlayerPrefs.GetInt("Coin") >= coin + 150);

        // Selecting kind 0 after closing shows no chest and clears the mark; after a relaunch the
        // coin label matches the saved coins.
        play.Do("tap PlaceOfChestManager.CloseChest", "tap Case_Manager.SelectedChest 0");
        play.Wait(1);
        Assert.True(Play.Shown("TextNoChest"));
        Assert.False(Play.Shown("NewRewardMark"));
        play.Launch();
        play.Wait(6);
        Assert.Equal(PlayerPrefs.GetInt("Coin").ToString(), Text("Coin"));
    }

    [Fact]
    public void Missions_FiveAreDrawnAndKept_AndTheWindowShowsTheirProgress()
    {
        // MissionValue6 1 is seeded for the progress check. Five distinct ids are drawn from a
        // pool without 3 and 7, and isGetMission becomes 1 so the relaunch keeps the same five.
        using var play = new Play(Play.Veteran(("MissionValue6", 1)));
        play.Wait(6);
        var drawn = GlobalData.SelectedActiveMission.ToList();
        Assert.Equal(5, drawn.Distinct().Count());
        Assert.All(drawn, id => Assert.Contains(id, new[] { 0, 1, 2, 4, 5, 6, 8, 9, 10, 11, 12, 13 }));
        Assert.Equal(1, PlayerPrefs.GetInt("isGetMission"));

        play.Launch();
        play.Wait(6);
        Assert.Equal(drawn, GlobalData.SelectedActiveMission);
        play.Do("tap Main.OpenMission true");
        play.Wait(1);
        Assert.True(Play.Shown("MissionWindow"));
        for (int i = 0; i < 5; i++)
            Assert.Matches(drawn[i] == 6 ? "Play a round 1/1" : " 0/", Text("Mission" + i));
    }

    [Fact]
    public void LevelUpReward_ShowsTheNewLevel_AndGives150Coins()
    {
        // Coins go from 10 to 10 + 150 = 160, and the flag is cleared so the window does not show
        // again.
        using var play = new Play(Play.Veteran(("isReadyShowLevelUp", 1), ("LevelPlayer", 4), ("Coin", 10)));
        play.Wait(6);
        Assert.True(Play.Shown("LevelRewardWindow"));
        Assert.Equal("4", Text("Level"));
        play.Do("tap StartMainWindow.GetRewardWindow");
        play.Wait(1);
        Assert.False(Play.Shown("LevelRewardWindow"));
        Assert.Equal(160, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("isReadyShowLevelUp"));
    }

    [Fact]
    public void StartBattle_StagesTheLoadingBar_ThenLoadsGame()
    {
        using var play = new Play(Play.Veteran());
        play.Wait(6);
        // After 1.5 s the bar stands at 0.35 with the server text, at 5 s it reads ready and by
        // 7.5 s the Game scene is active.
        play.Do("tap Main.StartLoading");
        play.Wait(1.5f);
        Assert.Equal("Connection server...", Text("TitleLoading"));
        Assert.Equal(0.35f, Play.Obj("LoadingBar").GetComponent<Image>().fillAmount);
        play.Wait(3.5f);
        Assert.Equal("Ready...", Text("TitleLoading"));
        play.Wait(2.5f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Ads_ForANewPlayerUntilNoAdsIsBought_AndEachRewardedVideoRewardsOnce()
    {
        using var play = new Play(Play.Veteran());
        play.ToBattle();
        // A player without the no-ads purchase sees ads in battle.
        Assert.True(Play.Shown("ImageADS"));
        play.Do("tap GameManager.Buttons Main");
        play.Wait(1);
        Assert.True(Play.Shown("NoAdsButton"));
        // Only this call stands in for the store's, as there is no billing code.
        Play.Get<Main>().NoADSPurchase();
        Assert.False(Play.Shown("NoAdsButton"));

        // The purchase survives a relaunch: the button stays hidden and battle shows no ads.
        play.Launch();
        play.Wait(6);
        Assert.False(Play.Shown("NoAdsButton"));
        play.ToBattle();
        Assert.False(Play.Shown("ImageADS"));
        var log = new System.IO.StringWriter();
        var error = Console.Error;
        // Console.Error is captured to count reward log lines; the log is cleared each pass, so
        // each tap must log exactly one "VIDEO REWARD".
        Console.SetError(log);
        for (int i = 0; i < 2; i++)
        {
            log.GetStringBuilder().Clear();
            play.Do("tap GameManager.Buttons Reward");
            play.Wait(0.1f);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "VIDEO REWARD"));
        }
        Console.SetError(error);
    }

    [Fact]
    public void DeleteKey_ClearsSavedData()
    {
        using var play = new Play(Play.Veteran(("Coin", 5)));
        play.Wait(6);
        // The D key deletes saved data: both Coin and TutorialStage go.
        play.Do("key D");
        play.Wait(0.1f);
        Assert.False(PlayerPrefs.HasKey("Coin"));
        Assert.False(PlayerPrefs.HasKey("TutorialStage"));
    }
}
