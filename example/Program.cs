// The start: registers the scenes and runs the player loop on the commands typed on standard input.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>Starts in the main menu, or in the scene named by the first argument.</summary>
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.Start(args.Length > 0 ? args[0] : Scenes.Menu);
        Engine.Run(Console.In);
    }
}
