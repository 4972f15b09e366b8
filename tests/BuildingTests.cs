/*
 * Drives the game through typed commands to check tower building: buying towers into hotbar slot
 * 2, placing one at an aimed ground point, automatic targeting and firing, health bars, the tower
 * limit and the blast when a tower is destroyed. Each test hosts a game first, because towers are
 * carried by the spawned player.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildingTests : GameTest
{
    [Fact]
    public void TowerPlacedWhereClicked_AimsAndFiresByItself_BarsFollowHealth()
    {
        var player = Host();
        // Two purchases stack in slot 2, so its count reads 2, and each carried tower keeps its
        // base hidden until it is placed.
        Do("ui get Tower", "wait 0.1", "ui get Tower", "wait 0.1");
        Assert.Equal("2", Find<ItemBarButton>("Slot2").ammoCountText.text);
        Assert.All(player.GetComponentsInChildren<TowerScript>(), t => Assert.False(t.baseObject.activeSelf));

        var tower = Place(new Vector3(4, 0, 4));
        Assert.Equal(new Vector3(4, 0, 4), tower.transform.position);
        Assert.True(tower.isActive && tower.baseObject.activeSelf && tower.UICanvas.activeSelf);
        Assert.Equal("1", Find<ItemBarButton>("Slot2").ammoCountText.text);
        Assert.Equal(new[] { tower }, TowerCounter.instance.towers);

        var enemy = SpawnEnemy(new Vector3(4, 0, 9));
        // The enemy starts 5 units north of the tower, and 1.5 s is enough for it to be chosen and
        // hit.
        Do("wait 1.5");
        Assert.Same(enemy, tower.target);
        Assert.True(enemy.health < enemy.maxHealth);
        Assert.Equal(enemy.health / enemy.maxHealth, enemy.GetComponentInChildren<HpBar>().hpBar.fillAmount);

        tower.OnDamaged(50);
        Do("wait 0.02");
        // A 50-point hit leaving a 0.75 fill means the bar is scaled to a 200 maximum, with the
        // tower at full health before the hit.
        Assert.Equal(0.75f, tower.GetComponentInChildren<TowerHealthUI>().content.fillAmount);
    }

    [Fact]
    public void TowerLimitRefusesTheNext_TowerBlowsUpHurtingEnemiesNearby()
    {
        var player = Host();
        Do("ui get Tower", "wait 0.1", "ui get Tower", "wait 0.1", "ui get Tower", "wait 0.1");
        var first = Place(new Vector3(-6, 0, 6));
        Place(new Vector3(6, 0, 6));
        // With two towers placed, equipping the third is refused, so the tower limit here is two.
        Do("press Alpha2", "wait 0.02");
        Assert.False(player.GetComponentInChildren<TowerScript>().GetComponent<FiringMechanism_InGame>().isEquiped);

        var near = SpawnEnemy(new Vector3(-6, 0, 4.5f));
        var far = SpawnEnemy(new Vector3(-6, 0, 10));
        Do("wait 0.02");
        float nearHealth = near.health, farHealth = far.health;
        // Near sits 1.5 units from the tower and must lose exactly 60 to the blast, while far sits
        // 4 units away and is untouched.
        first.OnDamaged(first.health);
        Do("wait 0.02");
        // Unity's bool conversion makes a destroyed object compare as false.
        Assert.False(first);
        Assert.Equal(nearHealth - 60, near.health, 3);
        Assert.Equal(farHealth, far.health);
        // The destroyed tower may still be in the list but compares as false, so only live entries
        // are counted.
        Assert.Single(TowerCounter.instance.towers, t => t);
        Assert.True(TowerCounter.instance.CanBuild());
    }
}
