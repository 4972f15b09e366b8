/*
 * Checks the game's rules by calling their methods directly: enemy counts, difficulty and speed
 * per round, when the next round may start, statistic streaks and their reset, achievement
 * unlocking and saving, and refusal of a save file holding a foreign type. Further tests cover
 * hotbar stacking, reload limits, buff stacking, tower targeting and the spending streaks. Waits
 * are used only for the timed parts, so most asserted numbers come straight from a method's
 * result.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

public class RoundRuleTests : GameTest
{
    [Fact]
    public void EnemyCountsGrowPerBandWithBankersRounding_DifficultyCompounds_SpeedClamps()
    {
        // A bare spawner is created first because the speed multiplier follows the spawner's
        // roundNumber, as the later lines show.
        var spawner = new GameObject("spawner").AddComponent<MasterSpawner>();
        var rounds = spawner.gameObject.AddComponent<RoundCalculator>();
        // With a first argument of 1, weak counts fall from 32 at 5 to 29 at 6, where Medium
        // enemies start at 15.
        Assert.Equal(32, rounds.GetNumberOEnemies(1, 5, DifficultyType.Weak));
        Assert.Equal(29, rounds.GetNumberOEnemies(1, 6, DifficultyType.Weak));
        Assert.Equal(0, rounds.GetNumberOEnemies(1, 5, DifficultyType.Medium));
        Assert.Equal(15, rounds.GetNumberOEnemies(1, 6, DifficultyType.Medium));
        // Hard enemies are absent up to 9 and start at 10 with 4.
        Assert.Equal(0, rounds.GetNumberOEnemies(1, 9, DifficultyType.Hard));
        Assert.Equal(4, rounds.GetNumberOEnemies(1, 10, DifficultyType.Hard));
        // At 6 the total is 29 weak + 15 medium + 0 hard = 44, and a zero in either argument gives
        // no enemies.
        Assert.Equal(44, rounds.GetTotalNumberOfEnemies(1, 6));
        Assert.Equal(0, rounds.GetTotalNumberOfEnemies(0, 6));
        Assert.Equal(0, rounds.GetNumberOEnemies(2, 0, DifficultyType.Weak));

        // The spawn order is a list of difficulty types whose length and number of Hard entries
        // match the count methods for the same arguments.
        var order = rounds.EnemySpawnOrder(2, 10);
        Assert.Equal(rounds.GetNumberOEnemies(2, 10, DifficultyType.Hard), order.Count(t => t == DifficultyType.Hard));
        Assert.Equal(rounds.GetTotalNumberOfEnemies(2, 10), order.Count);

        // 1.331 is 1.1 cubed, so difficulty grows by a factor of 1.1 for each of the 3 rounds.
        Assert.Equal(1.331f, rounds.GetDifficulty(3), 4);
        spawner.roundNumber = 2;
        // The speed multiplier is 0.8 at round 2 and stops at 1 by round 9.
        Assert.Equal(0.8f, rounds.SpeedMultipler(), 4);
        spawner.roundNumber = 9;
        Assert.Equal(1f, rounds.SpeedMultipler());
    }

    [Fact]
    public void NextRoundWaitsForEveryEnemy_ThenStartsTheNightWithTheNewOrder()
    {
        Host();
        var spawner = MasterSpawner.instance;
        var straggler = SpawnEnemy(new Vector3(0, 0, 12));
        // While an enemy is alive, StartNextRound refuses: it returns 0, logs a line and leaves it
        // day.
        Assert.Equal(0, spawner.StartNextRound());
        Assert.Contains("round not finished", Output);
        Assert.True(DayNightEffects.instance.isDayCurrently);

        straggler.OnHit(null, 1000);
        Do("wait 0.02");
        // Once the straggler is dead, StartNextRound returns the new round number 1, and night
        // begins with 3 enemies to spawn.
        Assert.Equal(1, spawner.StartNextRound());
        Assert.False(DayNightEffects.instance.isDayCurrently);
        Assert.Equal(3, spawner.GetEnemiesLeftToSpawnThisRound());
        // Jumping to round 6 resets the remaining count to that round's full total, the same as
        // GetTotalNumberOfEnemies(1, 6), which the first test puts at 44.
        spawner.SetRoundTo(6);
        Assert.Equal(spawner.GetMaxEnemiesThisRound(), spawner.GetEnemiesLeftToSpawnThisRound());
        Assert.Equal(RoundCalculator.instance.GetTotalNumberOfEnemies(1, 6), spawner.GetEnemiesLeftToSpawnThisRound());
    }
}

public class StatisticsRuleTests : GameTest
{
    [Fact]
    public void StreaksCountNightsUnlessBrokenDuringTheNight_ResetKeepsTotals()
    {
        // Only the menu scene is needed, because the statistics are driven by direct calls on
        // PlayerStatistics.instance.
        Engine.Start(Scenes.Menu);
        var stats = PlayerStatistics.instance;
        stats.UpdateNightsInARowWithoutTakingDamage(false);
        stats.UpdateNightsInARowWithoutTakingDamage(false);
        Assert.Equal(2f, stats.GetStat(StatType.NightsInARowWithoutTakingDamage));
        // After a call with true, the next call leaves the streak at 0, and only the one after
        // that counts 1.
        stats.UpdateNightsInARowWithoutTakingDamage(true);
        stats.UpdateNightsInARowWithoutTakingDamage(false);
        Assert.Equal(0f, stats.GetStat(StatType.NightsInARowWithoutTakingDamage));
        stats.UpdateNightsInARowWithoutTakingDamage(false);
        Assert.Equal(1f, stats.GetStat(StatType.NightsInARowWithoutTakingDamage));

        stats.UpdateNightsInARowUsingSpecificWeapon(StatType.NightsInARowUsingUZI, false);
        // After ResetWeaponChangingStreak, neither the weapon-changing streak nor the UZI streak
        // counts the night.
        stats.ResetWeaponChangingStreak();
        stats.UpdateNightsWithoutChangingWeaponStreak(false);
        stats.UpdateNightsInARowUsingSpecificWeapon(StatType.NightsInARowUsingUZI, false);
        Assert.Equal(0f, stats.GetStat(StatType.NightsWithoutChangingWeaponStreak));
        Assert.Equal(0f, stats.GetStat(StatType.NightsInARowUsingUZI));

        stats.UpdateDontMove();
        Assert.Equal(1f, stats.GetStat(StatType.NumberOfNightsStandingCompletelyStillInARow));
        // A move of (300, 0, 400) has length 500 and is stored as 0.5, and any movement breaks the
        // standing-still streak.
        stats.UpdateDistanceMoved(new Vector3(300, 0, 400));
        Assert.Equal(0.5f, stats.GetStat(StatType.DistanceMoved));
        stats.UpdateDontMove();
        Assert.Equal(0f, stats.GetStat(StatType.NumberOfNightsStandingCompletelyStillInARow));

        // NightsSurvived keeps the larger value, so a later 2 does not lower the 4.
        stats.UpdateNightsSurvived(4);
        stats.UpdateNightsSurvived(2);
        Assert.Equal(4f, stats.GetStat(StatType.NightsSurvived));
        // A weapon name with no matching statistic is counted under StatType.None.
        stats.UpdateNumberOfEnemiesKilledBySpecificWeapon("Laser Bullet");
        Assert.Equal(1f, stats.GetStat(StatType.None));
        stats.UpdateNightsInARowWithoutTakingDamage(false);
        // The reset clears streaks but keeps totals such as NightsSurvived.
        stats.ResetStatistics();
        Assert.Equal(0f, stats.GetStat(StatType.NightsInARowWithoutTakingDamage));
        Assert.Equal(4f, stats.GetStat(StatType.NightsSurvived));
    }

    [Fact]
    public void AchievementUnlocksOnceAtItsLimit_NoPopupInTheMenu_QuietUnlockFromTheSave()
    {
        Engine.Start(Scenes.Menu);
        // The true argument includes inactive children, so achievement 5 is found even while its
        // panel is hidden.
        var hunter = AchievementManager.instance.GetComponentsInChildren<Achievement>(true).Single(a => a.ID == 5);
        // Seven ghoul kills pass a limit of 5: progress stops at 5/5, the unlock is logged once
        // and saved to Save.sav, and no popup appears in the menu.
        for (int i = 0; i < 7; i++) PlayerStatistics.instance.UpdateNumberOfEnemiesKilled(StatType.GhoulsKilled);
        Assert.Equal("5/5", hunter.progressTracker.text);
        Assert.Equal(1f, hunter.content.fillAmount);
        Assert.Single(Output.Split('\n'), l => l == "trophy unlocked: 5");
        Assert.Equal(0, AchievementManager.instance.popUpManager.transform.childCount);
        Assert.Equal(new[] { 5 }, AchievementManager.instance.UnlockedAchievements);
        Assert.True(File.Exists("Save.sav"));

        var gunslinger = AchievementManager.instance.GetComponentsInChildren<Achievement>(true).Single(a => a.ID == 6);
        // Assigning the list directly unlocks achievement 6 as if it were loaded from a save: it
        // is logged and coloured as unlocked, and no popup appears.
        AchievementManager.instance.UnlockedAchievements = new System.Collections.Generic.List<int> { 6 };
        Assert.Contains("trophy unlocked: 6", Output);
        Assert.Equal(gunslinger.unlockedColor, gunslinger.achievementImage.color);
        Assert.Equal(0, AchievementManager.instance.popUpManager.transform.childCount);
    }

    [Fact]
    public void SaveFileWithAForeignTypeIsRefused()
    {
        // Writes a Save.sav holding a System.Version through an AES CryptoStream. Starting the
        // menu must then report a SerializationException for that type and leave the statistics at
        // zero.
        using (var aes = Aes.Create())
        using (var file = File.Create("Save.sav"))
        using (var crypto = new CryptoStream(file, aes.CreateEncryptor(new byte[32], new byte[16]), CryptoStreamMode.Write))
        {
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(crypto, new System.Version(1, 2));
#pragma warning restore SYSLIB0011
        }
        Engine.Start(Scenes.Menu);
        Assert.Contains("SerializationException: Type not allowed in save file: System.Version", Output);
        Assert.Equal(0f, PlayerStatistics.instance.GetStat(StatType.EnemiesKilled));
    }
}

public class PlayRuleTests : GameTest
{
    [Fact]
    public void HotbarStacksBuildings_RefusesASecondWeapon_WheelStopsAtTheEnds_KeysIgnoredInTheMenu()
    {
        var player = Host();
        // Two barricades stack in one slot with a count of 2, while the second rocket launcher is
        // refused with a log line, which leaves slot 4 empty.
        Do("ui get Barricade", "wait 0.1", "ui get Barricade", "wait 0.1", "ui get Rocket Launcher", "wait 0.1", "ui get Rocket Launcher", "wait 0.1");
        Assert.Contains("it is weapon and not a building, can not buy multiple of it", Output);
        var slots = ItemBar.instance.buttons;
        Assert.Equal(new[] { "Pistol", "Barricade", "Rocket Launcher", null }, slots.Select(b => b.sbi ? b.sbi.itemName : null));
        Assert.Equal("2", slots[1].ammoCountText.text);

        // From slot 3 the wheel does not move on into the empty slot 4, and three steps back stop
        // at the pistol instead of wrapping.
        Do("press Alpha3", "wheel 1");
        Assert.Equal("Rocket Launcher", player.currentWeapon.GetComponent<SkillBarItem>().itemName);
        Do("wheel -1", "wheel -1", "wheel -1");
        Assert.Equal("Pistol", player.currentWeapon.GetComponent<SkillBarItem>().itemName);

        // While the Tab panel is open, number keys are ignored.
        Do("press Tab", "press Alpha3");
        Assert.Equal("Pistol", player.currentWeapon.GetComponent<SkillBarItem>().itemName);
        Do("press Tab");
        // Place presses Alpha2, which here equips the barricade: its count drops to 1, but
        // barricades do not join the tower counter.
        Place(new Vector3(3, 0, 3));
        Assert.Equal("1", slots[1].ammoCountText.text);
        Assert.Empty(TowerCounter.instance.towers);
    }

    [Fact]
    public void ReloadNeedsRoomAndReserve_InfiniteReserveNeverRunsOut_EmptyMagazineReloadsOnShoot()
    {
        var player = Host();
        var pistol = player.currentWeapon;
        // A full magazine does not start a reload.
        pistol.Reload();
        Assert.False(pistol.isReloading);

        pistol.currentMagazine = 3;
        pistol.currentAmmo = 2;
        // With 3 in the magazine and 2 in reserve, the reload can only add 2, giving 5 and 0, and
        // the second call during the reload adds nothing.
        pistol.Reload();
        pistol.Reload();
        Do("wait 1.02");
        Assert.Equal(5, pistol.currentMagazine);
        Assert.Equal(0, pistol.currentAmmo);
        // With an empty reserve there is nothing to reload.
        pistol.Reload();
        Assert.False(pistol.isReloading);

        pistol.currentMagazine = 0;
        pistol.isInfiniteAmmo = true;
        // Shooting with an empty magazine starts a reload, and with infinite reserve it fills to
        // the full 8 while currentAmmo stays 0.
        pistol.Shoot();
        Assert.True(pistol.isReloading);
        Do("wait 1.02");
        Assert.Equal(8, pistol.currentMagazine);
        Assert.Equal(0, pistol.currentAmmo);
    }

    [Fact]
    public void SecondSpeedPickupAddsItsTime_EachDistractionIsItsOwnBuff()
    {
        var player = Host();
        Drop("SpeedPickup", player.transform.position);
        Drop("DistractPickup", player.transform.position);
        Do("wait 0.1");
        Drop("SpeedPickup", player.transform.position);
        Drop("DistractPickup", player.transform.position);
        Do("wait 0.1");
        // The second speed pickup extends the single SpeedBuff to 10 s, while each distraction
        // adds its own DistractBuff component.
        Assert.Equal(10f, player.GetComponent<SpeedBuff>().buffTime);
        Assert.Equal(2, player.GetComponents<DistractBuff>().Length);
        Do("wait 6");
        // After 6 s more, the extended speed boost still holds at 9, but both distractions have
        // ended and their components are removed.
        Assert.Equal(9f, player.GetComponent<PlayerMovement>().speed);
        Assert.Empty(player.GetComponents<DistractBuff>());
    }

    [Fact]
    public void TowerTargetsTheNearestLivingEnemyInRange()
    {
        Host();
        Do("ui get Tower", "wait 0.1");
        var tower = Place(new Vector3(0, 0, 8));
        var far = SpawnEnemy(new Vector3(0, 0, 13));
        var near = SpawnEnemy(new Vector3(0, 0, 12));
        var outside = SpawnEnemy(new Vector3(0, 0, 14.5f));
        // The enemies are stopped so their distances stay fixed at 5, 4 and 6.5 units from the
        // tower at z = 8.
        foreach (var enemy in new[] { far, near, outside }) enemy.GetComponent<NavMeshAgent>().speed = 0;
        Do("wait 1");
        // The 4-unit enemy is chosen first, then the 5-unit one after it dies, and the 6.5-unit
        // enemy never is, so the range lies between 5 and 6.5.
        Assert.Same(near, tower.target);
        near.OnHit(null, 1000);
        Do("wait 1");
        Assert.Same(far, tower.target);
        far.OnHit(null, 1000);
        Do("wait 1");
        Assert.Null(tower.target);
    }

    [Fact]
    public void SpendingBreaksTheSavingStreak_DayEndCountsDaysWithoutSpending_NightfallResetsTheDaysSpending()
    {
        var player = Host();
        var wallet = player.GetComponent<PlayerInventory>();
        var stats = PlayerStatistics.instance;
        wallet.SetHasSpentMoneyThisDay(false);
        wallet.SetDaysSinceSpentMoney(3);
        wallet.OnMoneyChanged(15);
        Assert.Equal(15f, stats.GetStat(StatType.CurrentMoneySavingStreakInGold));
        // 15 − 5 + 20 = 30 gold: the spend resets the saving streak, the later 20 is not added
        // back to it, and the 5 is recorded as the day's spending.
        wallet.OnMoneyChanged(-5);
        wallet.OnMoneyChanged(20);
        Assert.Equal(30, wallet.GetMoney());
        Assert.Equal(0f, stats.GetStat(StatType.CurrentMoneySavingStreakInGold));
        Assert.Equal(5f, stats.GetStat(StatType.MoneySpentDuringOneDay));

        // Nightfall after 10.5 s clears the day's spending and the has-spent flag, and the
        // days-without-spending streak stays at 0 because this day had spending.
        Do("wait 10.5");
        Assert.False(DayNightEffects.instance.isDayCurrently);
        Assert.Equal(0f, stats.GetStat(StatType.MoneySpentDuringOneDay));
        Assert.Equal(0f, stats.GetStat(StatType.DaysWithoutSpendingMoneyStreak));
        Assert.False(wallet.GetHasSpentMoneyThisDay());
        // Moving to round 3 counts a day without spending and takes the streak to 1.
        MasterSpawner.instance.SetRoundTo(3);
        Assert.Equal(1f, stats.GetStat(StatType.DaysWithoutSpendingMoneyStreak));
    }
}
