/*
 * Follows a full day and night cycle: the daytime countdown, the waves spawned at nightfall, the
 * return of day once every enemy is dead, and the lighting for each phase. It also checks enemies
 * chasing the player or a tower, and what happens when a shot enemy dies. KillAll and AssertLook
 * are shared helpers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NightTests : GameTest
{
    static void KillAll()
    {
        // Only living enemies are hit, each with damage far above its health so it dies at once.
        foreach (var enemy in MasterSpawner.instance.GetEnemies().Where(e => !e.isDead)) enemy.OnHit(null, 1000);
    }

    [Fact]
    public void CountdownThenANightOfWaves_ThenDayAgainWithTheNightCounted()
    {
        Host();
        Do("wait 1");
        // One second into a 10 s day the countdown reads 9, and 9.5 s more passes the 10 s mark
        // into night.
        Assert.Equal("Night falls in 9", Find<Text>("NextRound").text);
        Assert.True(DayNightEffects.instance.GetComponent<Animator>().GetBool("Day"));
        Do("wait 9.5");
        Assert.False(DayNightEffects.instance.isDayCurrently);
        Assert.False(DayNightEffects.instance.GetComponent<Animator>().GetBool("Day"));
        Assert.Equal(1, MasterSpawner.instance.roundNumber);
        Assert.Equal(3, MasterSpawner.instance.GetMaxEnemiesThisRound());
        // Four 2 s waits with kills between them give the spawner 8 s to release all 3 enemies of
        // night 1 while each one is cleared.
        for (int i = 0; i < 4; i++)
        {
            Do("wait 2");
            KillAll();
        }
        Assert.Equal(0, MasterSpawner.instance.GetEnemiesLeftToSpawnThisRound());
        Do("wait 1.5");
        Assert.True(DayNightEffects.instance.isDayCurrently);
        Assert.Equal(1, DayNightEffects.instance.nightsSurvived);
        Assert.Equal("Nights survived: 1", Find<Text>("NightsSurvived").text);
        // The next countdown is not fixed, so any value from 5 to 10 passes.
        Assert.InRange(DayNightEffects.instance.waitTillNextRound, 5, 10);
        Assert.Equal(1f, DayNightEffects.instance.enemyHpScale);
    }

    [Fact]
    public void EnemyChasesAndHitsThePlayer_TurnsOnTheTowerThatShootsIt()
    {
        var player = Host();
        var health = player.GetComponent<PlayerHealth>();
        var enemy = SpawnEnemy(new Vector3(0, 0, 6));
        Do("wait 1");
        // The player stands at (0, 0, -2), so a falling z shows the enemy moving toward them.
        Assert.True(enemy.transform.position.z < 6);
        Assert.Same(health, enemy.GetComponent<EnemyMover>().target);
        Do("wait 3");
        Assert.True(health.health < 100);
        Assert.Equal(health.health / 100, player.GetComponentInChildren<HealthUI>().content.fillAmount);

        Do("ui get Tower", "wait 0.1");
        var tower = Place(new Vector3(-3, 0, 0));
        // Within 1.4 s the enemy switches its target from the player to the newly placed tower,
        // then closes to within 1.5 units of it.
        Do("wait 1.4");
        Assert.Same(tower, enemy.GetComponent<EnemyMover>().target);
        Do("wait 1");
        Assert.True(Vector3.Distance(enemy.transform.position, tower.transform.position) < 1.5f);
    }

    [Fact]
    public void ShotEnemyShowsDamage_DiesIntoARagdoll_DropsCoins_CountsTheKill_OutlinedOnHover()
    {
        var player = Host();
        var enemy = SpawnEnemy(new Vector3(0, 0, 8));
        AimAt(enemy.transform.position);
        Do("wait 0.1");
        // The hovered enemy's renderer switches to an outline material, and back to its own once
        // the cursor moves off.
        Assert.Equal("Outline", enemy.GetComponentInChildren<SkinnedMeshRenderer>().material.name);
        AimAt(new Vector3(0, 0, 20));
        Do("wait 0.1");
        Assert.Equal("Ghoul", enemy.GetComponentInChildren<SkinnedMeshRenderer>().material.name);

        Do("hold Mouse0", "wait 1", "release Mouse0", "wait 0.1");
        // A floating number of 25 shows the damage dealt.
        Assert.Contains(All<TextMesh>(), t => t.text == "25");
        Assert.False(enemy);
        Assert.Single(All<Rigidbody>(), r => r.name == "GhoulRagdoll(Clone)");
        // Coin drops vary, so any count from 1 to 3 passes.
        Assert.InRange(All<MoneyPickup>().Length, 1, 3);
        var stats = PlayerStatistics.instance;
        Assert.Equal(1f, stats.GetStat(StatType.EnemiesKilled));
        Assert.Equal(1f, stats.GetStat(StatType.GhoulsKilled));
        Assert.Equal(1f, stats.GetStat(StatType.KillsWithPistol));
    }

    [Fact]
    public void DayNightEffectsLightTheCamp_ByDayAndByNight()
    {
        Host();
        AssertLook(0.5f, 1.2f, 0.2f, 0.5f, 3, new Color(0.6f, 0.65f, 0.7f));
        Do("wait 10");
        Assert.False(DayNightEffects.instance.isDayCurrently);
        AssertLook(1.57f, 0.2f, 1.77f, 1, 6, new Color(0.1f, 0.1f, 0.2f));
        Color sum = Shader.globals["_LightSum"];
        // 0.4 × 1.77 + 0.2 = 0.908 is the expected red channel at night, checked to four decimals.
        Assert.Equal(0.4f * 1.77f + 0.2f, sum.r, 4);
    }

    /// <summary>
    /// Compares fog density, both directional lights, campfire scale and range, and fog colour with
    /// one phase's expected values, applying campfireScale to all three axes.
    /// </summary>
    static void AssertLook(float fogDensity, float dayLight, float nightLight, float campfireScale, float campfireRange, Color fogColor)
    {
        var dayNight = DayNightEffects.instance;
        Assert.Equal(fogDensity, GameObject.Find("Main Camera").GetComponent<UnityStandardAssets.ImageEffects.GlobalFog>().heightDensity);
        Assert.Equal(dayLight, dayNight.dayDirectionalLight.intensity);
        Assert.Equal(nightLight, dayNight.nightDirectionalLight.intensity);
        Assert.Equal(Vector3.one * campfireScale, dayNight.campfireEffect.localScale);
        Assert.Equal(campfireRange, dayNight.campfireLight.range);
        Assert.Equal(fogColor, RenderSettings.fogColor);
    }
}
