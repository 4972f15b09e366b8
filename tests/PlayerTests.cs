/*
 * Covers the player and the hotbar: spawning on a spawn point, moving by key and turning to the
 * cursor, equipping by key and wheel, shooting, reloading and the ammo display, and weapons added
 * by name. HealthAndMoneyTests, in the same file, checks damage, respawn at nightfall, death into
 * game over, damage sent as one player's command, and coin pickup with the animated gold counter.
 * Slot finds a hotbar button by its scene name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    static ItemBarButton Slot(int number) { return Find<ItemBarButton>("Slot" + number); }

    [Fact]
    public void PlayerStartsOnASpawnPoint_MovesWithTheKeys_TurnsToTheCursor()
    {
        var player = Host();
        Assert.Equal(new Vector3(0, 0, -2), player.transform.position);
        Assert.True(Find<PlayerSpawnPoint>("PlayerSpawn A").hasPlayer);
        Assert.False(Find<PlayerSpawnPoint>("PlayerSpawn B").hasPlayer);

        Do("hold D", "wait 0.5", "release D");
        // Holding D for 0.5 s at the walk speed of 6 gives x = 0.5 × 6 = 3, checked to one
        // decimal.
        Assert.Equal(3f, player.transform.position.x, 1);
        AimAt(player.transform.position + new Vector3(-5, 0, 0));
        Do("wait 0.1");
        // Aiming 5 units to the left turns the player to face -x.
        Assert.Equal(-1f, player.transform.forward.x, 2);
    }

    [Fact]
    public void HotbarEquipsByKeyAndWheel_ShootsReloadsAndShowsAmmo()
    {
        var player = Host();
        var pistol = player.currentWeapon;
        Assert.Equal("Pistol", pistol.GetComponent<SkillBarItem>().itemName);
        Assert.Equal("1", Slot(1).hotkeyText.text);
        Assert.Equal("104", Slot(1).ammoCountText.text);
        Assert.Equal(Slot(1).activeColor, Slot(1).GetComponent<Image>().color);

        Do("hold Mouse0", "wait 0.5", "release Mouse0", "wait 0.02");
        // Half a second of fire spends two rounds: the magazine goes 8 → 6 and the count text 104
        // → 102.
        Assert.Equal("102", Slot(1).ammoCountText.text);
        Assert.Equal(6, pistol.currentMagazine);
        Assert.Equal(2, All<BulletScript>().Length);
        Assert.Empty(All<MuzzleTime>());
        Do("press R", "wait 1");
        Assert.Equal(8, pistol.currentMagazine);
        // The reload refills the magazine to 8 but leaves the text at 102, which fits a count of
        // magazine plus reserve.
        Assert.Equal("102", Slot(1).ammoCountText.text);

        Do("ui get Rocket Launcher", "wait 0.1", "press Alpha2");
        var launcher = player.currentWeapon;
        Assert.Equal("Rocket Launcher", launcher.GetComponent<SkillBarItem>().itemName);
        Assert.False(pistol.GetComponentInChildren<Renderer>().enabled);
        Do("hold Mouse0", "wait 1.1", "release Mouse0");
        // Holding fire for 1.1 s fires the launcher and leaves it reloading, with the rocket mesh
        // hidden.
        Assert.True(launcher.isReloading);
        Assert.False(launcher.GetComponent<RocketLauncherHead>().rocketMesh.gameObject.activeSelf);

        // The wheel steps one slot at a time between the pistol in slot 1 and the launcher in slot
        // 2.
        Do("wheel -1");
        Assert.Same(pistol, player.currentWeapon);
        Do("wheel 1");
        Assert.Same(launcher, player.currentWeapon);

        Do("press Alpha1");
        // Clearing the slot of the equipped pistol switches to the launcher that remains in slot
        // 2.
        Slot(1).ClearItem();
        Do("wait 0.02");
        Assert.Same(launcher, player.currentWeapon);
    }

    [Fact]
    public void WeaponGotByNameJoinsThePlayerAndTheHotbar()
    {
        var player = Host();
        Do("ui get Rocket Launcher", "wait 0.1");
        var launcher = player.GetComponentsInChildren<FiringMechanism_InGame>().Single(w => w.name == "Rocket Launcher(Clone)");
        Assert.Same(player, launcher._Player);
        // The new weapon hangs from the player's WeaponSpawPosition child with zero offset.
        Assert.Equal(player.GetComponentInChildren<WeaponSpawPosition>().transform, launcher.transform.parent);
        Assert.Equal(Vector3.zero, launcher.transform.localPosition);
        Assert.Equal("Rocket Launcher", Slot(2).itemImage.sprite.name);
        Assert.Equal("5", Slot(2).ammoCountText.text);
        Assert.Equal(2f, PlayerStatistics.instance.GetStat(StatType.CurrentlyOwnedWeapons));

        player.GetWeapon("Flamethrower", player.netId);
        Do("wait 0.1");
        // Requesting a Flamethrower this way leaves the count of weapon mechanisms at two.
        Assert.Equal(2, player.GetComponentsInChildren<FiringMechanism_InGame>().Length);
    }
}

public class HealthAndMoneyTests : GameTest
{
    [Fact]
    public void PlayerHurtByEnemies_RespawnsAtTheSwitch_DiesIntoGameOver()
    {
        var player = Host();
        var health = player.GetComponent<PlayerHealth>();
        // The enemy is placed 1.2 units from the player at (0, 0, -2), and 2.5 s of its hits cost
        // 30 health.
        var enemy = SpawnEnemy(new Vector3(0, 0, -0.8f));
        Do("wait 2.5");
        // Killing the enemy stops the damage before health is read.
        enemy.OnHit(null, 1000);
        Assert.Equal(70f, health.health);
        Assert.Equal(0.7f, player.GetComponentInChildren<HealthUI>().content.fillAmount, 4);
        Assert.Equal(30f, PlayerStatistics.instance.GetStat(StatType.AccumulativeDamageTaken));

        // Nightfall comes within 8 s and restores the player to 100.
        Do("wait 8");
        Assert.False(DayNightEffects.instance.isDayCurrently);
        Assert.Equal(100f, health.health);

        // Five enemies together bring health to zero within 2.5 s.
        for (int i = 0; i < 5; i++) SpawnEnemy(new Vector3(i - 2, 0, -1));
        Do("wait 2.5");
        Assert.True(health.isDead);
        Assert.False(health.isTargetable || player.GetComponent<PlayerMovement>().enabled);
        Assert.True(player.GetComponentInChildren<Animator>().GetBool("Lost"));
        Assert.True(GameObject.Find("GameOverPanel"));
        // The death position is the spawn point, since the player never moved.
        Assert.Contains("analytics: Player death {Night when died=0, Death position=(0.0, 0.0, -2.0)}", Output);
        Do("ui get Tower", "wait 0.1", "press Alpha2", "wait 0.02", "press Mouse0", "wait 0.1");
        // After death, placing a tower is refused, so no placed tower exists.
        Assert.DoesNotContain(All<TowerScript>(), t => t.isPlaced);
    }

    [Fact]
    public void DamageCommandHurtsThePlayerThatSentIt()
    {
        var host = Host();
        var other = Object.Instantiate(UnityEngine.Networking.NetworkManager.singleton.playerPrefab);
        UnityEngine.Networking.NetworkServer.Spawn(other);
        Do("wait 0.1");
        float before = other.GetComponent<PlayerHealth>().health;
        // Only the second player's health drops, while the host stays at 100.
        other.GetComponent<PHelp>().DealDamageToMe(10);
        Assert.Equal(before - 10, other.GetComponent<PlayerHealth>().health);
        Assert.Equal(100f, host.GetComponent<PlayerHealth>().health);
    }

    [Fact]
    public void CoinAddsMoney_ShownCountingUp()
    {
        var player = Host();
        var coin = Object.Instantiate(player.moneyPref, player.transform.position, Quaternion.identity);
        UnityEngine.Networking.NetworkServer.Spawn(coin);
        Do("wait 0.04");
        int money = player.GetComponent<PlayerInventory>().GetMoney();
        Assert.InRange(money, 10, 19);
        // Right after the pickup the gold text still lags the new total because it counts up, and
        // 0.2 s later it matches.
        Assert.NotEqual("Gold: " + money, Find<Text>("Money").text);
        Do("wait 0.2");
        Assert.Equal("Gold: " + money, Find<Text>("Money").text);
        Assert.Equal(money, PlayerStatistics.instance.GetStat(StatType.CurrentMoneySavingStreakInGold));
    }
}
