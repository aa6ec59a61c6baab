/*
 * End-to-end battle tests: each starts a Play from saved values, enters battle, then feeds
 * joystick touches, releases and handler taps as text commands through Do and steps time with Wait
 * before asserting on the player, the bots, the GameManager and PlayerPrefs. The helpers stage
 * fights: Drop clones one of the manager's loot prefabs into the current level, ClearLoot empties
 * the level's loot points so bots can only find what a test drops, and SpawnBot calls ClearLoot
 * before placing a new bot at a chosen x. Order is safe either way for test drops, since Drop
 * parents them to the level itself and never under Props/LootPoints, so a later SpawnBot leaves
 * them in place.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Expression-bodied, so each read looks the component up again and follows a relaunch or a new
    /// battle.
    /// </summary>
    static PlayerController Player => Play.Get<PlayerController>();
    static GameManager Manager => Play.Get<GameManager>();
    /// <summary>
    /// World x, so for a bot it includes the offset of the parent that SpawnBot moves.
    /// </summary>
    static float X(Component c) => c.transform.position.x;

    /// <summary>A pickup of the level's loot kinds (0 a kit, 3 a pistol, 6 a shotgun, 7 an AK-47), dropped at x in the current level.</summary>
    static GameObject Drop(int loot, float x)
    {
        var go = Object.Instantiate(Manager.Loots[loot], new Vector3(x, -1.5f), Quaternion.identity);
        // Instantiate names the copy with a "(Clone)" suffix, as the bullet check below relies on;
        // restoring the prefab's name keeps the pickup named like its prefab, such as "Pistol".
        go.name = Manager.Loots[loot].name;
        // SetParent keeps the world position, so the pickup stays at x after joining the level.
        go.transform.SetParent(Manager.LevelIsCurrent.transform);
        return go;
    }

    /// <summary>The current level's loot goes, so that bots only see the weapons a test drops.</summary>
    static void ClearLoot()
    {
        // Find returns null when the path is absent and the foreach would then throw, so the level
        // must have this child. The stub enumerator walks a copy of the child list, so destroying
        // loot inside the loop cannot skip entries.
        foreach (Transform point in Manager.LevelIsCurrent.transform.Find("Props/LootPoints"))
            foreach (Transform loot in point)
            {
                // Removed from the manager's weapon list first, so that list no longer offers the
                // destroyed object.
                Manager.AllWeapons.Remove(loot.gameObject);
                Object.Destroy(loot.gameObject);
            }
    }

    static EnemyController SpawnBot(float x)
    {
        ClearLoot();
        Manager.SpawnBot(Manager.LevelIsCurrent.transform, 1);
        // Takes the newest entry of AllBots as the bot just spawned.
        var bot = Manager.AllBots.Last().GetComponent<EnemyController>();
        // The bot's parent is moved, not the bot, so X(bot) is x plus the bot's local offset; the
        // Vector2 becomes a Vector3 with z 0.
        bot.transform.parent.position = new Vector2(x, 0);
        return bot;
    }

    [Fact]
    public void Player_WalksTurnsPicksUpHealsShootsAndDiesIntoGameOver()
    {
        using var play = new Play(Play.Veteran());
        play.ToBattle();
        // The stick's neutral point is its centre, the same either way, and up is its y.
        play.Do("touch MoveJoystick 60 0");
        // 60 0 gives (1, 0) and -40 90 gives (0, 1), so the reported vector is not just the raw
        // offset's direction.
        Assert.Equal(new Vector2(1, 0), Player.InputMobileVectorMove);
        play.Do("touch MoveJoystick -40 90");
        Assert.Equal(new Vector2(0, 1), Player.InputMobileVectorMove);
        float start = X(Player);
        play.Do("touch MoveJoystick 150 0");
        play.Wait(1);
        play.Do("release MoveJoystick");
        // A full push held for 1 s covers about 5 units, roughly 5 units per second; the x scale
        // is then -1 while facing +x.
        Assert.InRange(X(Player) - start, 4.5f, 5.5f);
        Assert.Equal(-1, Player.transform.localScale.x);

        // The pistol lies 2 and the kit 3 behind the player; walking back 0.8 s at about 5 per
        // second covers about 4 units, passing over both.
        var pistol = Drop(3, X(Player) - 2);
        Drop(0, X(Player) - 3);
        play.Do("touch MoveJoystick -150 0");
        play.Wait(0.8f);
        play.Do("release MoveJoystick");
        Assert.Equal("Pistol", Player.CurrentWeapon.name);
        Assert.Equal(1, Player.numberTypeWeapon);
        Assert.DoesNotContain(pistol, Manager.AllWeapons);
        Assert.Equal(1, Player.KitCount);
        Assert.True(Play.Shown("ButtonHealth"));

        // 30 damage then one kit brings health back to 100 and spends the only kit, so the button
        // is gone 0.1 s later.
        Player.Damage(30, 1, Vector2.zero);
        play.Do("tap PlayerController.HealthButtonDown");
        Assert.Equal(100, Player.Health);
        play.Wait(0.1f);
        Assert.False(Play.Shown("ButtonHealth"));

        play.Do("touch AttackJoystick 150 0");
        play.Wait(0.1f);
        // Aiming at +x keeps the scale at -1, the same facing as walking right.
        Assert.Equal(-1, Player.transform.localScale.x);
        Assert.Equal(6, Player.CurrentWeapon.AmmoCaseCount);
        Assert.Contains(SceneManager.GetActiveScene().GetRootGameObjects(), go => go.name == "Bullet(Clone)");
        play.Do("release AttackJoystick");

        // 200 exceeds full health: the controller is disabled at once and the game-over window
        // follows within 1 s.
        Player.Damage(200, 1, Vector2.zero);
        Assert.False(Player.enabled);
        play.Wait(1);
        Assert.True(Play.Shown("GameOverWindow"));
    }

    [Fact]
    public void Bots_PickUpAWeapon_ShootThePlayer_AndDieByThePlayersHandDroppingIt()
    {
        // isGetMission 1 with five chosen ids keeps missions 0, 10, 12, 5 and 6 instead of drawing
        // new ones, so the counters checked below are known.
        using var play = new Play(Play.Veteran(("isGetMission", 1), ("SelectedActiveMission0", 0), ("SelectedActiveMission1", 10),
            ("SelectedActiveMission2", 12), ("SelectedActiveMission3", 5), ("SelectedActiveMission4", 6)));
        play.ToBattle();
        // The bot stands 6 left of the player with the pistol 1 unit beyond it, so within 2 s it
        // can reach it, arm and hit the player.
        var bot = SpawnBot(X(Player) - 6);
        Drop(3, X(Player) - 7);
        play.Wait(2);
        Assert.Equal("Pistol", bot.CurrentWeapon.name);
        Assert.Equal(1, bot.typeWeapon);
        Assert.True(Player.Health < 100);

        int players = Manager.GeneralCountPlayers;
        // Armor 10 makes the AK-47 strip armor within 0.5 s before health falls.
        bot.Armor = 10;
        Drop(7, X(Player));
        play.Wait(0.1f);
        // Aims toward whichever side the bot is on.
        play.Do($"touch AttackJoystick {(X(bot) < X(Player) ? -150 : 150)} 0");
        play.Wait(0.5f);
        Assert.True(bot.Armor <= 0);
        play.Wait(2);
        play.Do("release AttackJoystick");
        Assert.True(bot.Health <= 0);
        Assert.True(bot.PhisicsBody.activeSelf);
        Assert.False(bot.Body.activeSelf);
        // One kill counts for missions 0 and 10 but not 12.
        Assert.Equal(1, Manager.CountKill);
        Assert.Equal(1, PlayerPrefs.GetInt("MissionValue0"));
        Assert.Equal(1, PlayerPrefs.GetInt("MissionValue10"));
        Assert.Equal(0, PlayerPrefs.GetInt("MissionValue12"));
        Assert.Equal(players - 1, Manager.GeneralCountPlayers);
        // The bot's pistol returns to the world weapon list while its held copy is inactive.
        Assert.Contains(Manager.AllWeapons, w => w.name == "Pistol");
        Assert.True(Play.Shown("DeadInfo"));
        Assert.False(bot.CurrentWeapon.gameObject.activeInHierarchy);
        // After 0.6 s for shots already in flight, the player takes no more damage over the next 2
        // s.
        play.Wait(0.6f);
        float health = Player.Health;
        play.Wait(2);
        Assert.Equal(health, Player.Health);
        play.Wait(4);
        // Unity's bool conversion is false for a destroyed object, so the bot is gone about 6.6 s
        // after its death.
        Assert.False(bot);
    }

    [Fact]
    public void Bots_StartArmed_CloseInWithABatOnAGunman_AndTargetTheNearestBot()
    {
        using var play = new Play(Play.Veteran());
        play.ToBattle();
        // The player takes the pistol, becoming the gunman the bat bot closes in on.
        Drop(3, X(Player));
        play.Wait(0.1f);
        // This seed rolls a bat for the next bot's start, and a crouch that stops it where its
        // attack starts.
        UnityEngine.Random.InitState(3);
        var batBot = SpawnBot(X(Player) - 5);
        play.Wait(3);
        Assert.Equal(1, Player.numberTypeWeapon);
        Assert.Equal("Bat", batBot.CurrentWeapon.name);
        Assert.True(Player.Health < 100);
        batBot.Damage(500, 1, Vector2.zero, false);

        // This seed sets the six bots' starting weapons, at least one of them a pistol.
        UnityEngine.Random.InitState(1);
        for (int i = 0; i < 6; i++) Manager.SpawnBot(Manager.LevelIsCurrent.transform, 1);
        var bots = Manager.AllBots.Select(b => b.GetComponent<EnemyController>()).ToList();
        float[] xs = { -20, -18, -15, 20, 25, 30 };
        // xs has six entries, so AllBots must hold only these six here. bots[1] at -18 is 2 units
        // from bots[0] at -20, nearer than bots[2] at 5 units or the player at 20.
        for (int i = 0; i < bots.Count; i++) bots[i].transform.parent.position = new Vector2(X(Player) + xs[i], 0);
        play.Wait(0.05f);
        var armed = bots.Select(b => b.CurrentWeapon == null ? "fists" : b.CurrentWeapon.name).ToList();
        Assert.Contains("Pistol", armed);
        Assert.Same(bots[1].gameObject, bots[0].Target);
    }

    [Fact]
    public void Hits_MeleeThrowsTheBotAwayFromTheAttacker_AndShotgunPelletsCountAKillOnce()
    {
        using var play = new Play(Play.Veteran());
        play.ToBattle();
        // Walking right first leaves room to the player's left for the bots.
        play.Do("touch MoveJoystick 150 0");
        play.Wait(1);
        play.Do("release MoveJoystick");
        var bot = SpawnBot(X(Player) - 1);
        play.Wait(0.05f);
        // Disabling the bot and zeroing its velocity keeps it still and passive, so the only
        // damage is the player's unarmed swing, which leaves between 80.5 and 90 health.
        bot.enabled = false;
        bot.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        play.Do("touch AttackJoystick -150 0");
        play.Wait(0.2f);
        play.Do("release AttackJoystick");
        Assert.InRange(bot.Health, 80.5f, 90);
        bot.Health = 5;
        play.Wait(0.5f);
        play.Do("touch AttackJoystick -150 0");
        play.Wait(0.2f);
        play.Do("release AttackJoystick");
        Assert.False(bot.Body.activeSelf);
        // The player stands to the right, so the body flies toward negative x, away from the
        // attacker.
        Assert.True(bot.PhisicsBody.GetComponent<DeadScript>().rBody.velocity.x < 0);

        var shotgunBot = SpawnBot(X(Player) - 5);
        Drop(6, X(Player));
        play.Wait(0.05f);
        shotgunBot.enabled = false;
        // At 15 health several pellets can land, yet CountKill rises from 1 to only 2.
        shotgunBot.Health = 15;
        play.Do("touch AttackJoystick -150 0");
        play.Wait(0.2f);
        play.Do("release AttackJoystick");
        Assert.True(shotgunBot.Health <= 0);
        Assert.Equal(2, Manager.CountKill);
    }
}
