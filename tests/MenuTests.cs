/*
 * Checks the menu scene and the move into the lobby: which objects exist in each scene, the
 * orbiting menu camera with its fog and light settings, the music player carried across scenes,
 * the intro shown only once, and the buttons, region toggles, dragged window and tooltip.
 * BackToMenuAfterGameOver returns from the lobby the way a finished game does and is shared by
 * several tests.
 */
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Shows the game-over canvas directly, clicks its menu button, then waits for the scene load.
    /// </summary>
    static void BackToMenuAfterGameOver()
    {
        GameOverCanvas.instance.Show();
        Do("ui menu", "wait 0.1");
    }

    [Fact]
    public void MenuShownOnlyInMenu_PlayLoadsTheGame_MenuDropsTheLobbyManager()
    {
        Engine.Start(Scenes.Menu);
        Do("wait 0.1");
        Assert.True(GameObject.Find("MainMenu"));
        Do("ui play", "wait 0.1");
        Assert.Equal(Scenes.Lobby, SceneManager.GetActiveScene().name);
        Assert.False(GameObject.Find("MainMenu"));
        // The lobby manager exists only after play, and returning to the menu must drop it again,
        // as checked below.
        Assert.True(GameObject.Find("LobbyManager_Dev"));

        BackToMenuAfterGameOver();
        Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("MainMenu"));
        Assert.False(GameObject.Find("LobbyManager_Dev"));
    }

    [Fact]
    public void MenuCameraOrbitsTheCampfire_FogAndLightsApplied()
    {
        Engine.Start(Scenes.Menu);
        var camera = GameObject.Find("Main Camera").transform;
        Vector3 start = camera.position;
        Do("wait 1");
        Assert.NotEqual(start, camera.position);
        // The position changes while its distance from the world origin stays the same to three
        // decimals, so the camera moves on a circle about the origin.
        Assert.Equal(start.magnitude, camera.position.magnitude, 3);
        Assert.Equal(1.57f, camera.GetComponent<GlobalFog>().heightDensity);
        Assert.Equal(GameObject.Find("MenuLighting").GetComponent<MenuFog>().fogColor, RenderSettings.fogColor);
        Assert.Equal(6f, Find<Light>("CampfireLight").range);
        Assert.Equal(1.77f, Find<Light>("NightLight").intensity);
    }

    [Fact]
    public void MusicPlayerKeptIntoTheGame_InGameMusicWhenTheGameStarts()
    {
        Engine.Start(Scenes.Menu);
        Do("ui play", "wait 0.1");
        // Exactly one music manager must exist after the load, so the player is carried over
        // rather than duplicated.
        var players = All<BackgroundMusicManager>();
        Assert.Single(players);
        Assert.Equal("NightTheme", players[0].GetComponent<AudioSource>().clip.name);
        Assert.True(players[0].GetComponent<AudioSource>().isPlaying);
        BackToMenuAfterGameOver();
        Assert.Equal("MenuTheme", Find<AudioSource>("Music").clip.name);

        // A fresh engine started straight in the lobby shows that the night music also starts
        // there without passing through the menu.
        Engine.Reset();
        Scenes.Register();
        Engine.Start(Scenes.Lobby);
        var source = Find<AudioSource>("Music");
        Assert.Equal("NightTheme", source.clip.name);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void IntroShownOnFirstLoadOnly()
    {
        Engine.Start(Scenes.Menu);
        Do("wait 0.1");
        Assert.True(GameObject.Find("Intro"));
        Do("ui play", "wait 0.1");
        BackToMenuAfterGameOver();
        Assert.False(GameObject.Find("Intro"));
        // After returning, the intro is gone and no second skipper has been created.
        Assert.Single(All<IntroSkipper>());
    }

    [Fact]
    public void WebsiteButtonOpensTheUrl()
    {
        Engine.Start(Scenes.Menu);
        Do("ui website");
        // The engine prints opened URLs to the console, which the base class captures in Output.
        Assert.Contains("open url: https://example.com/", Output);
    }

    [Fact]
    public void RegionTogglesSetTheMatchmakingHost()
    {
        Engine.Start(Scenes.Menu);
        Do("ui play", "wait 0.1", "ui EU");
        var lobby = Find<LobbyManager>("LobbyManager_Dev");
        Assert.Equal("eu1-mm.unet.unity3d.com", lobby.matchHost);
        Do("ui Asia");
        Assert.Equal("eu1-mm.unet.unity3d.com", lobby.matchHost);
        Do("ui USA");
        Assert.Equal("us1-mm.unet.unity3d.com", lobby.matchHost);
    }

    [Fact]
    public void WindowFollowsTheDrag()
    {
        Engine.Start(Scenes.Menu);
        // The drags add up, 30 + 5 = 35 on x and -20 + 5 = -15 on y, so each drag moves the panel
        // on from where the last one left it.
        Do("press Tab", "drag window 30 -20", "drag window 5 5");
        Vector2 moved = Find<RectTransform>("AchievementPanel").anchoredPosition;
        Assert.Equal(35f, moved.x);
        Assert.Equal(-15f, moved.y);
    }

    [Fact]
    public void TooltipShownWhileHovered()
    {
        Engine.Start(Scenes.Menu);
        Do("press Tab", "hover help");
        Assert.True(GameObject.Find("tooltip"));
        Do("unhover help");
        Assert.False(GameObject.Find("tooltip"));
    }
}
