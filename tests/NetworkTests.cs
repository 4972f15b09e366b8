/*
 * Exercises the network flow: hosting from the lobby, stopping, joining and leaving as a client,
 * and the S, X and H keys. It also covers self-hosting when the game scene starts alone, the
 * chosen character joining the spawned player, and pickups relayed to clients. Within each test
 * the steps depend on the network state the previous step left.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkTests : GameTest
{
    [Fact]
    public void HostJoinLeaveStop_AndTheKeys()
    {
        Engine.Start(Scenes.Menu);
        Do("ui play", "wait 0.1", "ui host", "wait 0.1");
        Assert.True(PHelp.instance && PHelp.instance.isLocalPlayer);
        Assert.False(GameObject.Find("LobbyPanel"));
        Assert.True(DayNightEffects.instance);

        Do("ui stop", "wait 0.1");
        Assert.False(NetworkServer.active);
        Assert.False(PHelp.instance);
        Assert.True(GameObject.Find("host"));

        Do("ui join");
        Assert.True(NetworkClient.active);
        Do("ui leave");
        Assert.False(NetworkClient.active);

        // S starts a server alone. X while only a server runs leaves it active, and H then adds no
        // player, so a player appears only after the server is stopped first.
        Do("press S");
        Assert.True(NetworkServer.active && !NetworkClient.active);
        Do("press X");
        Assert.True(NetworkServer.active);
        Do("press H");
        Assert.True(NetworkServer.active);
        Assert.False(PHelp.instance);

        Do("ui stop", "press H", "wait 0.1");
        Assert.True(PHelp.instance);
        // With a host running, X stops both the server and the player.
        Do("press X", "wait 0.1");
        Assert.False(NetworkServer.active || PHelp.instance);
    }

    [Fact]
    public void WithoutALobbyTheGameHostsItself()
    {
        Engine.Start(Scenes.Game);
        Do("wait 0.1");
        Assert.True(NetworkServer.active && NetworkClient.active);
        Assert.True(PHelp.instance.isLocalPlayer);
        // With no lobby no name was chosen, so the player name stays empty.
        Assert.Equal(string.Empty, PHelp.instance.playerName);
    }

    [Fact]
    public void ChosenCharacterJoinsThePlayer_NameShownAfterIt()
    {
        Engine.Start(Scenes.Menu);
        Do("ui play", "ui host", "wait 0.1");
        var name = Find<UnityEngine.UI.Text>("Name");
        Assert.False(name.enabled);
        Do("ui start");
        // Start stays disabled until a character is picked, and the click is reported instead of
        // acting.
        Assert.Contains("start is not interactable", Output);

        Do("ui Izzy", "ui start", "wait 0.1");
        var model = PHelp.instance.GetComponentInChildren<CharacterModel>();
        Assert.Equal("Izzy", model.tag);
        Assert.Equal(PHelp.instance.netId, model.ownerId);
        Assert.False(GameObject.Find("CharacterSelection"));
        Assert.True(name.enabled);
        Assert.Equal("Player 1", name.text);
        Assert.Contains("analytics: CharacterSelection {Selected character=Izzy}", Output);
    }

    [Fact]
    public void MoneyPickupRelayedToEveryClient_PickupRelayLogged()
    {
        var player = Host();
        var coin = Object.Instantiate(player.moneyPref, player.transform.position, Quaternion.identity);
        NetworkServer.Spawn(coin);
        Do("wait 0.1");
        // The coin is spawned on the player's own spot, so it is picked up and destroyed within
        // 0.1 s.
        Assert.False(coin);

        var pickup = Drop("SpeedPickup", new Vector3(10, 0, 10)).GetComponent<IPickup>();
        MHelp.instance.OnPickUp(pickup, player.netId);
        Assert.Contains("rpc :PickupSpeed, " + player.netId, Output);
    }
}
