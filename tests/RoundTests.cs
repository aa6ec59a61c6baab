/*
 * Drives whole battle rounds through the Play harness and checks what the player sees and what is
 * saved. The static properties call Play.Get on every use, so nothing is cached between scenes,
 * and each test opens its own Play in a using block and calls ToBattle before touching them. Walk
 * is the shared movement step: it holds the move joystick toward a target x for a time derived
 * from the distance. Actions go through command strings given to play.Do, and play.Wait lets time
 * pass before each check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    static PlayerController Player => Play.Get<PlayerController>();
    static GameManager Manager => Play.Get<GameManager>();
    static PathManager Paths => Play.Get<PathManager>();
    static string Text(string name) => Play.Obj(name).GetComponent<Text>().text;
    /// <summary>
    /// True when the box's first child, the path dot, is active; Single throws unless exactly one
    /// box has that name.
    /// </summary>
    static bool Dot(string box) => Paths.ContainerBox.Single(b => b.name == box).transform.GetChild(0).gameObject.activeSelf;
    /// <summary>
    /// Names of the planned path's boxes in path order, compared against exact sequences.
    /// </summary>
    static string[] CurBox => Paths.CurBox.Select(t => t.name).ToArray();

    static void Walk(Play play, float x)
    {
        // The wait is distance / 5, which assumes about 5 units per second: from x 0 to -15 it
        // holds left for 3 s. Position is read only at the start, so a wall or edge simply stops
        // the player early.
        play.Do($"touch MoveJoystick {(x > Player.transform.position.x ? 150 : -150)} 0");
        play.Wait(System.Math.Abs(x - Player.transform.position.x) / 5);
        play.Do("release MoveJoystick");
    }

    [Fact]
    public void Round_TimerWavesClosingBoxesFatigueFalseDeathsSlowMotionAndTheLastOneWins()
    {
        using var play = new Play(Play.Veteran());
        play.ToBattle();
        Assert.Equal("B4", Manager.currentNameLevel);
        // Counts the children of every Props/LootPoints object across all levels; the map must
        // hold 32 loot spots in total.
        Assert.Equal(32, Manager.AllLevels.Sum(l => l.transform.Find("Props/LootPoints").Cast<Transform>().Sum(point => point.childCount)));
        // Each house's child 1 and that child's first child must sit within 0.01 units of each
        // other.
        Assert.All(Manager.AllHouses, house => Assert.True(Vector2.Distance(house.transform.GetChild(1).position, house.transform.GetChild(1).GetChild(0).position) < 0.01f));
        // At the start the timer reads 1:50 to 1:59, and 16 s later fewer than 25 players remain.
        Assert.Matches("^1:5[0-9]$", Text("Timer"));
        play.Wait(16);
        Assert.True(Manager.GeneralCountPlayers < 25);

        // Slow motion sets Time.timeScale to 0.45, and it is back to 1 after 2.3 s.
        play.Do("tap GameManager.SlowMotion 1");
        Assert.Equal(0.45f, Time.timeScale);
        play.Wait(2.3f);
        Assert.Equal(1, Time.timeScale);

        play.Wait(165);
        string[] wave = { "B4", "C4", "D4", "D3", "D2" };
        // Both sides are sorted, so only the set of closed names is compared, not its order.
        Assert.Equal(wave.OrderBy(n => n), Manager.nameClosedZone.OrderBy(n => n));
        foreach (GameObject box in Paths.ContainerBox)
        {
            // Exactly the wave's boxes turn fully opaque with red at 0, and no box keeps a closed
            // one as a neighbour, so paths cannot cross them.
            Assert.Equal(wave.Contains(box.name), box.GetComponent<Image>().color.a == 1 && box.GetComponent<Image>().color.r == 0);
            Assert.DoesNotContain(box.GetComponent<NeighborManager>().Neighbor, n => wave.Contains(n.name));
        }
        // The player is in B4, which is in the wave, so standing there costs 10 health over 2 s
        // and shows the blue panel.
        float health = Player.Health;
        play.Wait(2);
        Assert.Equal(health - 10, Player.Health);
        Assert.True(Play.Obj("BluePanel").GetComponent<Image>().color.a > 0);

        // Health 1000 keeps the player alive while the count of 2 drops to 1, which wins the round
        // with 80 coins and MissionValue4 at 1; the count must still be 1 after 30 s more.
        Player.Health = 1000;
        Manager.GeneralCountPlayers = 2;
        play.Wait(20);
        Assert.Equal("Winner winner stickman dinner!", Text("Title"));
        Assert.True(Play.Shown("GameOverWindow"));
        Assert.Equal("80", Text("RewardCoin"));
        Assert.Equal(1, PlayerPrefs.GetInt("MissionValue4"));
        play.Wait(30);
        Assert.Equal(1, Manager.GeneralCountPlayers);
    }

    [Fact]
    public void LostRound_NoOneDiesAfterThePlayer_NoWinIsRecorded_AndItPaysOnce()
    {
        using var play = new Play(Play.Veteran(("Coin", 0)));
        play.ToBattle();
        // One bot is spawned for a count of 2, and the 0.05 s wait lets it reach AllBots before
        // both die, the player first.
        Manager.GeneralCountPlayers = 2;
        Manager.SpawnBot(Manager.LevelIsCurrent.transform, 1);
        play.Wait(0.05f);
        var bot = Manager.AllBots[0].GetComponent<EnemyController>();
        Player.Damage(500, 1, Vector2.zero);
        bot.Damage(500, 1, Vector2.zero, false);
        play.Wait(30);
        // The player places #2, the bot's later death still takes the count to 1 without recording
        // a win, and with 0 starting coins the total equals one reward even after 30 s.
        Assert.Equal("You were in the TOP 10!", Text("Title"));
        Assert.Equal("#2", Text("Place"));
        Assert.Equal(1, Manager.GeneralCountPlayers);
        Assert.Equal(0, PlayerPrefs.GetInt("MissionValue4"));
        Assert.Equal(int.Parse(Text("RewardCoin")), PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void Travel_ByEdgesDoorsAndTheHouse_WithTheCameraWithinTheBorders()
    {
        using var play = new Play(Play.Veteran());
        play.ToBattle(1);
        // The bots that each arrival spawns must not end the round before the last trip.
        Player.Health = 1000;
        Assert.Equal("A1", Manager.currentNameLevel);
        Walk(play, -15);
        var camera = Play.Get<CameraManager>().transform;
        play.Wait(1);
        // -20 + 16/9 × 5 is about -11.11, so the camera x must lie between about -11.61 and -10.61
        // rather than following the player to -15.
        Assert.InRange(camera.position.x, -20 + 16f / 9 * 5 - 0.5f, -20 + 16f / 9 * 5 + 0.5f);
        // The map's edge stops the player as a wall does, and lets the player walk back.
        Walk(play, -30);
        Assert.Equal(-20.75f, Player.transform.position.x, 1);
        Assert.Equal(-0.5f, Player.transform.position.y, 1);

        Walk(play, -4);
        Assert.True(Play.Shown("TravelButtonHouse"));
        play.Do("tap GameManager.TravelHouseButtonDown");
        play.Wait(1);
        Assert.Equal("house", Manager.currentNameLevel);
        Assert.False(Play.Get<CameraManager>().enabled);
        // The exit button appears only at x 0 in the house; leaving puts the player back near x
        // -4, and re-entering hides it until that walk is repeated.
        Walk(play, 0);
        Assert.True(Play.Shown("TravelButton"));
        play.Do("tap GameManager.TravelButtonDown");
        play.Wait(1);
        Assert.Equal("A1", Manager.currentNameLevel);
        Assert.InRange(Player.transform.position.x, -4.3f, -3.7f);
        play.Do("tap GameManager.TravelHouseButtonDown");
        play.Wait(1);
        Assert.Equal("house", Manager.currentNameLevel);
        Assert.False(Play.Shown("TravelButton"));
        Walk(play, 0);
        play.Do("tap GameManager.TravelButtonDown");
        play.Wait(1);

        Walk(play, 8);
        play.Do("tap GameManager.TravelButtonDown");
        play.Wait(1);
        Assert.Equal("A2", Manager.currentNameLevel);
        // The door at x 8 leads to A2 with the player at x -8, and arriving spawns 1 to 4 bots.
        Assert.Equal(-8, Player.transform.position.x, 1);
        Assert.InRange(Manager.AllBots.Count, 1, 4);

        Walk(play, 21);
        // Walking past the right edge needs no button: 0.6 s later the player is in B2 at x -17.
        play.Wait(0.6f);
        Assert.Equal("B2", Manager.currentNameLevel);
        Assert.Equal(-17, Player.transform.position.x, 1);
    }

    [Fact]
    public void Map_MarksTheBox_ATargetGivesAPathAndArrows_ReachingItClearsIt()
    {
        using var play = new Play(Play.Veteran());
        play.ToBattle(1);
        Player.Health = 1000;
        Assert.Equal(new Vector3(-32, -3), Play.Obj("PlayerMark").transform.position);
        // Targeting (-20.5,-2) plans A1 to D1, shows the target and puts dots only on path boxes;
        // the right arrow needs a 0.1 s wait.
        play.Do("tap PathManager.TargetVectorPos -20.5,-2");
        Assert.Equal(new[] { "A1", "B1", "C1", "D1" }, CurBox);
        Assert.True(Play.Shown("Target"));
        Assert.True(Dot("B1"));
        Assert.False(Dot("A2"));
        play.Wait(0.1f);
        Assert.True(Play.Shown("ArrowRight"));

        Walk(play, 21);
        play.Wait(0.6f);
        // Entering B1 moves the mark 4 units right and drops A1 from the front of the path.
        Assert.Equal(new Vector3(-28, -3), Play.Obj("PlayerMark").transform.position);
        Assert.Equal(new[] { "B1", "C1", "D1" }, CurBox);
        play.Do("tap MapManager.ClearDotPath");
        play.Wait(0.1f);
        Assert.False(Play.Shown("Target"));
        Assert.False(Play.Shown("ArrowRight"));
        Assert.False(Dot("C1"));

        // Reaching the new target at A1 clears both the target and the path.
        play.Do("tap PathManager.TargetVectorPos -32,-3");
        Assert.Equal(new[] { "B1", "A1" }, CurBox);
        Walk(play, -21);
        play.Wait(0.6f);
        Assert.Equal("A1", Manager.currentNameLevel);
        Assert.False(Play.Shown("Target"));
        Assert.Empty(CurBox);
    }

    [Fact]
    public void Paths_AreEmptyWhenTheTargetIsCutOff()
    {
        using var play = new Play(Play.Veteran());
        play.ToBattle(1);
        foreach (GameObject box in Paths.ContainerBox)
            box.GetComponent<NeighborManager>().Neighbor.RemoveAll(n => n.name == "B1" || n.name == "A2");
        play.Do("tap PathManager.TargetVectorPos -24,-3");
        Assert.Empty(CurBox);
    }

    [Fact]
    public void GameOver_TitleKillsExperienceCoins_TheVideoBonusOnce_SettingsAndButtons()
    {
        using var play = new Play(Play.Veteran(("Coin", 0)));
        play.ToBattle();
        play.Do("tap GameManager.OpenSetting");
        Assert.True(Play.Shown("SettingWindow"));
        play.Do("tap GameManager.Buttons Close setting");
        play.Wait(0.5f);
        Assert.False(Play.Shown("SettingWindow"));

        // Dying at once places #25 with 0 kills, and the round's experience leaves LevelPlayer at
        // 2 with the level-up flagged.
        Player.Damage(500, 1, Vector2.zero);
        play.Wait(1);
        Assert.Equal("Better luck next time", Text("Title"));
        Assert.Equal("#25", Text("Place"));
        Assert.Equal("Kills 0", Manager.CountKillsGameOver.text);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelPlayer"));
        Assert.Equal(1, PlayerPrefs.GetInt("isReadyShowLevelUp"));
        int reward = int.Parse(Text("RewardCoin"));
        Assert.Equal(reward, PlayerPrefs.GetInt("Coin"));

        // The video reward triples the payout and hides its button; a second tap pays nothing.
        play.Do("tap GameManager.Buttons Reward");
        play.Wait(0.1f);
        Assert.Equal(3 * reward, PlayerPrefs.GetInt("Coin"));
        Assert.False(Play.Shown("VideoRewardButton"));
        play.Do("tap GameManager.Buttons Reward");
        play.Wait(0.1f);
        Assert.Equal(3 * reward, PlayerPrefs.GetInt("Coin"));

        // Replay reloads the Game scene within about 7 s, and Main then returns to the main
        // window.
        play.Do("tap GameManager.Buttons Replay");
        play.Wait(1);
        Assert.True(Play.Shown("LoadingGameWindow"));
        play.Wait(6);
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        play.Do("tap GameManager.Buttons Main");
        play.Wait(1);
        Assert.True(Play.Shown("MainWindow"));
    }

    [Fact]
    public void InBattleSettings_OpenAndCloseWithTheBanner_WhenNoAdsIsNotBought()
    {
        // With NoADSPurchaser at 0 the banner shows, hides while settings are open and returns
        // after closing.
        using var play = new Play(Play.Veteran(("NoADSPurchaser", 0)));
        play.ToBattle();
        Assert.True(Play.Shown("ImageADS"));
        play.Do("tap GameManager.OpenSetting");
        Assert.True(Play.Shown("SettingWindow"));
        Assert.False(Play.Shown("ImageADS"));
        play.Do("tap GameManager.Buttons Close setting");
        play.Wait(0.5f);
        Assert.False(Play.Shown("SettingWindow"));
        Assert.True(Play.Shown("ImageADS"));
    }
}
