/*
 * Integration tests that drive the game through GameTest helpers, sending scripted key and UI
 * commands with Do and then checking scene objects and the logged Output. They cover the
 * achievement panel and unlock flow, how statistics and unlocks survive an engine restart,
 * counting after a return to the menu, and small visual and audio effects. Each test starts a
 * session with Host and reads the singletons that session creates.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StatisticsTests : GameTest
{
    /// <summary>
    /// Searches every child of the manager, inactive ones included because of the true argument;
    /// Single throws when no name matches or when two do, so duplicate achievement names fail the
    /// test.
    /// </summary>
    static Achievement Entry(string name)
    {
        return AchievementManager.instance.GetComponentsInChildren<Achievement>(true).Single(a => a.name == name);
    }

    [Fact]
    public void KillUnlocksAnAchievement_TrophyAndPopup_PanelKeysAndTabs()
    {
        var player = Host();
        var panel = Find<CanvasGroup>("AchievementPanel");
        // While the panel is closed the Combat tab only logs that it is not interactable; once Tab
        // opens the panel, the same command swaps the scroll content to the combat area.
        Do("ui Combat");
        Assert.Contains("Combat is not interactable", Output);
        Do("press Tab");
        Assert.Equal(1f, panel.alpha);
        Assert.True(player.GetComponent<PlayerMovement>().isInUI);
        Do("ui Combat");
        Assert.False(GameObject.Find("SurvivalAchievementArea"));
        Assert.Equal("CombatAchievementArea", Find<ScrollRect>("AchievementMask").content.name);

        var firstBlood = Entry("First Blood");
        Assert.Equal("0/1", firstBlood.progressTracker.text);
        SpawnEnemy(new Vector3(0, 0, 10)).OnHit(null, 1000);
        Assert.Contains("trophy unlocked: 4", Output);
        Assert.Equal("1/1", firstBlood.progressTracker.text);
        Assert.Equal(1f, firstBlood.content.fillAmount);
        Assert.Equal(firstBlood.unlockedColor, firstBlood.achievementImage.color);
        var popup = Find<Transform>("Popups").GetChild(0);
        Assert.Equal(4, popup.GetComponent<Achievement>().ID);
        Assert.True(File.Exists("Save.sav"));
        Do("wait 1.5");
        // At 1.5 seconds the popup should be about half faded, and by 3.6 seconds Unity's bool
        // conversion reports it destroyed.
        Assert.InRange(popup.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
        Do("wait 2.1");
        Assert.False(popup);

        Do("press I");
        Assert.Equal(0f, panel.alpha);
        Assert.False(player.GetComponent<PlayerMovement>().isInUI);
        // Tab opens and then closes the panel again, so it ends hidden.
        Do("press Tab", "press Tab");
        Assert.Equal(0f, panel.alpha);
    }

    [Fact]
    public void StatisticsAndUnlocksSurviveARestart()
    {
        Host();
        SpawnEnemy(new Vector3(0, 0, 10)).OnHit(null, 1000);
        Assert.Equal(1f, PlayerStatistics.instance.GetStat(StatType.EnemiesKilled));

        // After the restart the kill count and unlock must be loaded from the save written at the
        // kill; the unlock line appears twice across both runs, yet no popup is created.
        Engine.Reset();
        Scenes.Register();
        Engine.Start(Scenes.Menu);
        Assert.Equal(1f, PlayerStatistics.instance.GetStat(StatType.EnemiesKilled));
        Assert.Equal(new[] { 4 }, AchievementManager.instance.UnlockedAchievements);
        Assert.Equal(Entry("First Blood").unlockedColor, Entry("First Blood").achievementImage.color);
        Assert.Equal(2, Output.Split("trophy unlocked: 4").Length - 1);
        Assert.Equal(0, Find<Transform>("Popups").childCount);
    }
}

public class MenuReturnTests : GameTest
{
    [Fact]
    public void StatisticsKeepCountingAfterAReturnToTheMenu()
    {
        Host();
        GameOverCanvas.instance.Show();
        Do("ui menu", "wait 0.1", "ui play", "ui host", "ui Max", "ui start", "wait 0.1");
        SpawnEnemy(new Vector3(0, 0, 10)).OnHit(null, 1000);
        Assert.Equal(1f, PlayerStatistics.instance.GetStat(StatType.EnemiesKilled));
        // Guards against the menu round trip leaving a second manager.
        Assert.Single(All<AchievementManager>());
        Assert.Contains("trophy unlocked: 4", Output);
    }
}

public class EffectsTests : GameTest
{
    [Fact]
    public void SmallEffects_EditorOnlyTextsHiddenInABuild()
    {
        var player = Host();
        AimAt(new Vector3(-10, 0, -2));
        Do("wait 0.1");
        Assert.InRange(Vector3.Distance(new Vector3(90, 0, 0), Find<Transform>("PlayerHUD").eulerAngles), 0f, 0.1f);
        var name = Find<Transform>("Name");
        Assert.Equal(1f, Vector3.Dot(name.forward, (Camera.main.transform.position - name.position).normalized), 3);

        var coin = Object.Instantiate(player.moneyPref, new Vector3(8, 0, 8), Quaternion.identity);
        Do("wait 0.04");
        float tilt = coin.transform.eulerAngles.z;
        // eulerAngles.z wraps into 0 to 360, so a tilt of -5 degrees reads 355; the check accepts
        // about ±10 degrees but not exactly 0.
        Assert.True(tilt > 0 && tilt <= 10 || tilt >= 350);
        Assert.Equal("CoinDrop", coin.GetComponent<AudioSource>().clip.name);
        Assert.True(coin.GetComponent<AudioSource>().isPlaying);

        Assert.False(GameObject.Find("InShopText"));
        Do("press Tab", "wait 0.02");
        Assert.True(GameObject.Find("InShopText"));

        SpawnEnemy(new Vector3(5, 0, 5));
        Do("wait 0.04");
        Assert.False(GameObject.Find("PlayTime"));
        Assert.False(GameObject.Find("HpText"));
    }
}
