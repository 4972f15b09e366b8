// Test helper: a fresh engine with the example's scenes, driven by typed commands; output and the save file go to a scratch folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        string folder = Path.Combine(Path.GetTempPath(), "camp-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        File.Delete("Save.sav");
        Console.SetOut(output);
        Engine.Reset();
        Scenes.Register();
    }

    public void Dispose() { Console.SetOut(console); }

    protected string Output { get { return output.ToString(); } }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Engine.Execute(command);
    }

    protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    protected static T[] All<T>() where T : class { return UnityEngine.Object.FindObjectsOfType<T>(); }

    /// <summary>From the menu: play, host, choose a character and start, as a player does.</summary>
    protected static PHelp Host(string character = "Winston")
    {
        Engine.Start(Scenes.Menu);
        Do("ui play", "ui host", "wait 0.1", "ui " + character, "ui start", "wait 0.1");
        return PHelp.instance;
    }

    /// <summary>Points the mouse at a ground point, seen by the game's top-down camera at (0, 20, 0).</summary>
    protected static void AimAt(Vector3 point)
    {
        Do(FormattableString.Invariant($"mouse {400 + point.x / Camera.UnitsPerPixel} {300 + point.z / Camera.UnitsPerPixel}"));
    }

    /// <summary>Equips the building in the second hotbar slot and clicks to place it at a ground point.</summary>
    protected static TowerScript Place(Vector3 at)
    {
        var before = All<TowerScript>().Where(t => t.isPlaced).ToList();
        Do("press Alpha2");
        AimAt(at);
        Do("wait 0.02", "press Mouse0", "wait 0.1");
        return All<TowerScript>().Single(t => t.isPlaced && !before.Contains(t));
    }

    /// <summary>Spawns an enemy of the night's first kind at a point, as the spawner does.</summary>
    protected static EnemyHealth SpawnEnemy(Vector3 at)
    {
        var spawner = MasterSpawner.instance;
        return spawner.SpawnEnemy(spawner.weakEnemyprefs[0], at, Quaternion.identity).GetComponent<EnemyHealth>();
    }

    protected static GameObject Drop(string name, Vector3 at)
    {
        var prefab = MasterSpawner.instance.weakEnemyprefs[0].GetComponent<EnemyHealth>().drops.First(d => d.name == name);
        return UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
    }
}
