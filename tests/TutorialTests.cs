/*
 * Plays the whole tutorial as a new player, from the first launch through the tutorial scene and
 * the main-menu walkthrough to TutorialStage 3. Close and Hold poll in 0.05 s steps, up to 10 s
 * and 20 s, and then assert, so a missing message or a stuck condition fails the test instead of
 * hanging it. Messages are matched only by how their text starts.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
    static PlayerController Player => Play.Get<PlayerController>();
    static TutorialManager Tutorial => Play.Get<TutorialManager>();

    /// <summary>Waits for the tutorial's message, checks how it starts and closes it.</summary>
    static void Close(Play play, string starts)
    {
        for (int i = 0; i < 200 && !Play.Shown("TutorialWindow"); i++) play.Wait(0.05f);
        Assert.StartsWith(starts, Tutorial.TutorialText.text);
        play.Do("tap TutorialManager.CloseTutorial");
    }

    /// <summary>Holds a joystick toward x until the condition holds.</summary>
    static void Hold(Play play, string joystick, float x, Func<bool> until)
    {
        play.Do($"touch {joystick} {(x > Player.transform.position.x ? 150 : -150)} 0");
        // The condition is checked before each wait, so Hold returns at once if it already holds,
        // though it still touches and releases the joystick.
        for (int i = 0; i < 400 && !until(); i++) play.Wait(0.05f);
        play.Do($"release {joystick}");
        Assert.True(until());
    }

    /// <summary>
    /// Being within 0.2 units of x counts as arrived.
    /// </summary>
    static bool Near(float x) => Math.Abs(Player.transform.position.x - x) < 0.2f;

    [Fact]
    public void Tutorial_LeadsANewPlayerFromTheFirstLaunchToStage3()
    {
        // No profile is passed, so the game starts as on a first launch.
        using var play = new Play();
        Close(play, "Welcome");
        Assert.True(Play.Shown("TutorialPointer"));
        play.Do("tap Main.StartLoading");
        play.Wait(7.5f);
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);

        Close(play, "Congratulations on a successful landing");
        Close(play, "You need to find a weapon");
        Close(play, "There is a house nearby");
        // The house message comes twice: once before and once after walking until step 3.
        Hold(play, "MoveJoystick", -4, () => Tutorial.step == 3);
        Close(play, "There is a house nearby");
        Hold(play, "MoveJoystick", -4, () => Near(-4));
        play.Do("tap GameManager.TravelHouseButtonDown");
        play.Wait(1);
        // Walking to x 0 inside the house picks up a pistol and one kit and shows the exit hint.
        Hold(play, "MoveJoystick", 0, () => Near(0));
        Assert.Equal("Pistol", Player.CurrentWeapon.name);
        Assert.Equal(1, Player.KitCount);
        Assert.True(Play.Shown("ExitHint"));
        Assert.True(Play.Shown("TravelButton"));
        play.Do("tap GameManager.TravelButtonDown");
        Close(play, "Kill him");
        Assert.False(Play.Shown("ExitHint"));

        // The magazine may run out before the target dies, so firing repeats in bursts with 0.2 s
        // for reloading, up to five more times while the step stays 4.
        Hold(play, "AttackJoystick", 10, () => Play.Shown("TutorialWindow") || Player.CurrentWeapon.AmmoCaseCount == 0);
        for (int i = 0; i < 5 && Tutorial.step == 4; i++)
        {
            play.Wait(0.2f);
            Hold(play, "AttackJoystick", 10, () => Play.Shown("TutorialWindow") || Player.CurrentWeapon.AmmoCaseCount == 0);
        }
        Assert.Equal(5, Tutorial.step);
        Close(play, "Good job");
        play.Wait(0.1f);
        Assert.True(Play.Shown("ButtonHealth"));
        // The fight leaves the player hurt, and the kit heals back to exactly 100.
        Assert.True(Player.Health < 100);
        play.Do("tap PlayerController.HealthButtonDown");
        Assert.Equal(100, Player.Health);
        Close(play, "Much better");
        Close(play, "I marked the next point");
        Assert.Equal(7, Tutorial.step);
        Hold(play, "MoveJoystick", -4, () => Near(-4));
        play.Do("tap GameManager.TravelHouseButtonDown");
        play.Wait(1);
        Hold(play, "MoveJoystick", 0, () => Near(0));
        Assert.True(Play.Shown("TravelButton"));
        play.Do("tap GameManager.TravelButtonDown");
        play.Wait(1);
        Assert.Equal("A1", Play.Get<GameManager>().currentNameLevel);

        // Walking right to x 25 reaches B1, which moves the tutorial to step 8.
        Hold(play, "MoveJoystick", 25, () => Tutorial.step == 8);
        Assert.Equal("B1", Play.Get<GameManager>().currentNameLevel);
        Close(play, "Watch out, he has a shotgun");
        Hold(play, "AttackJoystick", 12, () => Play.Shown("TutorialWindow") || Player.CurrentWeapon.AmmoCaseCount == 0);
        // The shotgun fight gets up to eight more bursts until the closing message appears.
        for (int i = 0; i < 8 && !Play.Shown("TutorialWindow"); i++)
        {
            play.Wait(0.2f);
            Hold(play, "AttackJoystick", 12, () => Play.Shown("TutorialWindow") || Player.CurrentWeapon.AmmoCaseCount == 0);
        }
        Close(play, "Congratulations, you've learned the basics");
        play.Wait(1);
        Assert.True(Play.Shown("GameOverWindow"));
        // Finishing saves Tutorial_step as 1, and the reward button raises the coin total.
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_step"));
        int coins = GlobalData.Coin;
        play.Do("tap GameManager.Buttons Reward");
        play.Wait(0.1f);
        Assert.True(GlobalData.Coin > coins);

        play.Do("tap GameManager.Buttons Main");
        play.Wait(1);
        Close(play, "You have reached the second rank");
        Close(play, "Rise your rank");
        Close(play, "Go to the 'Rewards' menu");
        // Each menu window is opened with true and closed with false before the next message.
        play.Do("tap Main.OpenRewardChest true");
        play.Wait(1);
        play.Do("tap Main.OpenRewardChest false");
        Close(play, "Now open the 'Missions' window");
        play.Do("tap Main.OpenMission true");
        play.Wait(1);
        play.Do("tap Main.OpenMission false");
        Close(play, "By the way, do not forget to visit the 'store'");
        Close(play, "Come to us every day");
        Assert.True(Play.Shown("DailyRewardWindow"));
        play.Do("tap DayliReward.GetReward");
        Close(play, "It's time to introduce yourself");
        play.Wait(1);
        // Typing a name and starting the main menu ends the walkthrough at TutorialStage 3, after
        // which loading leads to the Game scene instead of Tutorial.
        play.Do("type NameInput Bob", "tap Main.StartMain");
        Close(play, "That's fine!");
        Assert.Equal(3, PlayerPrefs.GetInt("TutorialStage"));

        play.Wait(1);
        play.Do("tap Main.StartLoading");
        play.Wait(7.5f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }
}
