/*
 * Drops pickups at the player's feet and checks each effect after a short wait. Ammo, health and
 * tower repair are refills, while speed, fire rate, instakill and distraction are timed power-ups
 * with HUD timers that revert when their time runs out.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PickupTests : GameTest
{
    [Fact]
    public void AmmoHealthAndTowerHealthPickups()
    {
        var player = Host();
        var pistol = player.currentWeapon;
        // Firing first empties part of the magazine, so the ammo pickup has something to refill.
        Do("hold Mouse0", "wait 0.5", "release Mouse0");
        var ammo = Drop("AmmoPickup", player.transform.position);
        Do("wait 0.04");
        Assert.False(ammo);
        Assert.Equal(8, pistol.currentMagazine);
        // The reserve is checked against a range rather than a fixed value, so the amount added
        // may vary.
        Assert.InRange(pistol.currentAmmo, 116, 126);

        var health = player.GetComponent<PlayerHealth>();
        health.SetHealth(40);
        Drop("HealthPickup", player.transform.position);
        Do("wait 0.04");
        Assert.Equal(100f, health.health);

        Do("ui get Tower", "wait 0.1");
        var tower = Place(new Vector3(6, 0, 6));
        tower.OnDamaged(100);
        Drop("TowerHealthPickup", player.transform.position);
        Do("wait 0.04");
        // After a 100-point hit, the repair pickup must bring the tower to between 140 and 200.
        Assert.InRange(tower.health, 140f, 200f);
    }

    [Fact]
    public void PowerUpsLastTheirTime_ShownInTheHud()
    {
        var player = Host();
        var pistol = player.currentWeapon;
        var health = player.GetComponent<PlayerHealth>();
        foreach (var name in new[] { "SpeedPickup", "FireratePickup", "InstakillPickup", "DistractPickup" }) Drop(name, player.transform.position);
        Do("wait 0.2");
        Assert.Equal(9f, player.GetComponent<PlayerMovement>().speed);
        Assert.Equal(6f, pistol.fireRate);
        Assert.True(pistol.instakill);
        Assert.False(health.isTargetable);
        Assert.Equal(4f, PlayerStatistics.instance.GetStat(StatType.TotalNumberOfPowerups));
        // After 0.2 s the timers read 4.x s, so each buff started at about 5 s.
        Assert.Matches(@"^Speed boost 4\.\ds$", Find<Text>("SpeedBuff").text);
        Assert.Matches(@"^Distraction 4\.\ds$", Find<Text>("DistractBuff").text);
        Assert.True(Find<Text>("PowerUpsTitle").enabled);
        Assert.True(Find<Text>("PowerUp").enabled);

        var enemy = SpawnEnemy(new Vector3(0, 0, 4));
        Do("wait 2");
        // The distraction makes the player untargetable, so the enemy 6 units away stays at z = 4.
        Assert.Equal(4f, enemy.transform.position.z);

        // 5.2 s in total passes the end of every buff, so all values return: speed 9 → 6 and fire
        // rate 6 → 4.
        Do("wait 3");
        Assert.Equal(6f, player.GetComponent<PlayerMovement>().speed);
        Assert.Equal(4f, pistol.fireRate);
        Assert.False(pistol.instakill);
        Assert.True(health.isTargetable);
        Assert.False(Find<Text>("SpeedBuff").enabled || Find<Text>("DistractBuff").enabled || Find<Text>("PowerUpsTitle").enabled);
        Assert.False(Find<Text>("PowerUp").enabled);
    }
}
