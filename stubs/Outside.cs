// Stand-ins for outside code the scripts call: Unity Analytics, the GameJolt trophy service, the GlobalFog image effect and the network lobby prototype.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace GameJolt.API
{
    /// <summary>The trophy service is not rebuilt: an unlock is printed.</summary>
    public static class Trophies
    {
        public static void Unlock(int id) { Console.WriteLine("trophy unlocked: " + id); }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : MonoBehaviour
    {
        public float heightDensity = 2f;

        internal override string Shown() { return "heightDensity=" + heightDensity.ToString("0.##"); }
    }
}

namespace Prototype.NetworkLobby
{
    public class LobbyManager : NetworkLobbyManager { }

    public class LobbyPlayer : NetworkLobbyPlayer
    {
        public string playerName = string.Empty;
    }
}
