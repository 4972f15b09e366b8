using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    static ItemBarButton Slot(int number) { return Find<ItemBarButton>("Slot" + number); }

    [Fact]
    public void Job11_PlayerStartsOnASpawnPoint_MovesWithTheKeys_TurnsToTheCursor()
    {
        var player = Host();
        Assert.Equal(new Vector3(0, 0, -2), player.transform.position);
        Assert.True(Find<PlayerSpawnPoint>("PlayerSpawn A").hasPlayer);
        Assert.False(Find<PlayerSpawnPoint>("PlayerSpawn B").hasPlayer);

        Do("hold D", "wait 0.5", "release D");
        Assert.Equal(3f, player.transform.position.x, 1);
        AimAt(player.transform.position + new Vector3(-5, 0, 0));
        Do("wait 0.1");
        Assert.Equal(-1f, player.transform.forward.x, 2);
    }

    [Fact]
    public void Job12_HotbarEquipsByKeyAndWheel_ShootsReloadsAndShowsAmmo()
    {
        var player = Host();
        var pistol = player.currentWeapon;
        Assert.Equal("Pistol", pistol.GetComponent<SkillBarItem>().itemName);
        Assert.Equal("1", Slot(1).hotkeyText.text);
        Assert.Equal("104", Slot(1).ammoCountText.text);
        Assert.Equal(Slot(1).activeColor, Slot(1).GetComponent<Image>().color);

        Do("hold Mouse0", "wait 0.5", "release Mouse0", "wait 0.02");
        Assert.Equal("102", Slot(1).ammoCountText.text);
        Assert.Equal(6, pistol.currentMagazine);
        Assert.Equal(2, All<BulletScript>().Length);
        Assert.Empty(All<MuzzleTime>());
        Do("press R", "wait 1");
        Assert.Equal(8, pistol.currentMagazine);
        Assert.Equal("102", Slot(1).ammoCountText.text);

        Do("ui get Rocket Launcher", "wait 0.1", "press Alpha2");
        var launcher = player.currentWeapon;
        Assert.Equal("Rocket Launcher", launcher.GetComponent<SkillBarItem>().itemName);
        Assert.False(pistol.GetComponentInChildren<Renderer>().enabled);
        Do("hold Mouse0", "wait 1.1", "release Mouse0");
        Assert.True(launcher.isReloading);
        Assert.False(launcher.GetComponent<RocketLauncherHead>().rocketMesh.gameObject.activeSelf);

        Do("wheel -1");
        Assert.Same(pistol, player.currentWeapon);
        Do("wheel 1");
        Assert.Same(launcher, player.currentWeapon);

        Do("press Alpha1");
        Slot(1).ClearItem();
        Do("wait 0.02");
        Assert.Same(launcher, player.currentWeapon);
    }

    [Fact]
    public void Job13_WeaponGotByNameJoinsThePlayerAndTheHotbar()
    {
        var player = Host();
        Do("ui get Rocket Launcher", "wait 0.1");
        var launcher = player.GetComponentsInChildren<FiringMechanism_InGame>().Single(w => w.name == "Rocket Launcher(Clone)");
        Assert.Same(player, launcher._Player);
        Assert.Equal(player.GetComponentInChildren<WeaponSpawPosition>().transform, launcher.transform.parent);
        Assert.Equal(Vector3.zero, launcher.transform.localPosition);
        Assert.Equal("Rocket Launcher", Slot(2).itemImage.sprite.name);
        Assert.Equal("5", Slot(2).ammoCountText.text);
        Assert.Equal(2f, PlayerStatistics.instance.GetStat(StatType.CurrentlyOwnedWeapons));

        player.GetWeapon("Flamethrower", player.netId);
        Do("wait 0.1");
        Assert.Equal(2, player.GetComponentsInChildren<FiringMechanism_InGame>().Length);
    }
}
