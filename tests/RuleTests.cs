/*
 * Checks weapon and healing rules in battle; ArmWithPistol enters battle itself, drops the fourth
 * loot prefab at the player's feet and returns the weapon held after 0.1 s.
 */
using UnityEngine;
using Xunit;

public class RuleTests
{
    static PlayerController Player => Play.Get<PlayerController>();

    static WeaponManager ArmWithPistol(Play play)
    {
        play.ToBattle();
        var manager = Play.Get<GameManager>();
        var pistol = Object.Instantiate(manager.Loots[3], Player.transform.position, Quaternion.identity);
        pistol.name = "Pistol";
        play.Wait(0.1f);
        return Player.CurrentWeapon;
    }

    [Fact]
    public void Weapons_FireOncePerInterval_StopWhenTheMagazineIsEmpty_AndReloadFromTheReserve()
    {
        using var play = new Play(Play.Veteran());
        var pistol = ArmWithPistol(play);
        // Holding fire spends three rounds in the first second and empties the 7-round magazine
        // within 4 s; releasing reloads 7 from the 21 in reserve, leaving 14.
        Assert.Equal(7, pistol.AmmoCaseCount);
        play.Do("touch AttackJoystick 150 0");
        play.Wait(1);
        Assert.Equal(4, pistol.AmmoCaseCount);
        play.Wait(3);
        Assert.Equal(0, pistol.AmmoCaseCount);
        Assert.Equal(21, pistol.AmmoCount);
        play.Do("release AttackJoystick");
        play.Wait(0.1f);
        Assert.Equal(7, pistol.AmmoCaseCount);
        Assert.Equal(14, pistol.AmmoCount);
    }

    [Fact]
    public void Player_HealsOnlyWithAKit()
    {
        using var play = new Play(Play.Veteran());
        play.ToBattle();
        // With no kit, the heal button leaves health at 60 after 40 damage.
        Player.Damage(40, 1, Vector2.zero);
        play.Do("tap PlayerController.HealthButtonDown");
        Assert.Equal(60, Player.Health);
        Assert.Equal(0, Player.KitCount);
    }
}
