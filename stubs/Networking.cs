// Stand-in for UNET in host mode: the server and the one local client are this process, so a [Command] or [ClientRpc] runs when called.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NetworkSettingsAttribute : Attribute
    {
        public float sendInterval;
        public int channel;
    }

    public struct NetworkInstanceId
    {
        readonly uint value;

        public NetworkInstanceId(uint value) { this.value = value; }

        public uint Value { get { return value; } }
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.value == b.value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.value != b.value; }
        public override bool Equals(object o) { return o is NetworkInstanceId id && id.value == value; }
        public override int GetHashCode() { return (int)value; }
        public override string ToString() { return value.ToString(); }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        internal NetworkInstanceId instanceId;
        internal bool local, server, client;

        public NetworkInstanceId netId { get { return instanceId; } }
        public bool isLocalPlayer { get { return local; } }

        void OnDestroy() { ClientScene.objects.Remove(instanceId); }

        internal override string Shown() { return instanceId.Value == 0 ? "not spawned" : "netId=" + instanceId + (local ? " local player" : ""); }
    }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>() ?? new NetworkIdentity(); } }

        public bool isServer { get { return Identity.server; } }
        public bool isClient { get { return Identity.client; } }
        public bool isLocalPlayer { get { return Identity.local; } }
        public bool hasAuthority { get { return Identity.server || Identity.local; } }
        public NetworkInstanceId netId { get { return Identity.instanceId; } }
        public short playerControllerId { get { return 0; } }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
    }

    /// <summary>
    /// The body is empty, so no transform is sent anywhere, unlike UNET's NetworkTransform, which
    /// sends the object's movement to the other peers.
    /// </summary>
    public class NetworkTransform : NetworkBehaviour { }

    public class NetworkClient
    {
        public static bool active { get; internal set; }
    }

    public static class ClientScene
    {
        public static readonly Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity ni;
            return objects.TryGetValue(netId, out ni) && ni ? ni.gameObject : null;
        }
    }

    public static class NetworkServer
    {
        sealed class Hooked
        {
            public FieldInfo field;
            public string hook;
            public object last;
        }

        static uint lastId;
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly Dictionary<NetworkBehaviour, List<Hooked>> hooked = new Dictionary<NetworkBehaviour, List<Hooked>>();

        public static bool active { get; internal set; }

        internal static void Reset()
        {
            active = NetworkClient.active = false;
            lastId = 0;
            sceneObjects.Clear();
            hooked.Clear();
            ClientScene.objects.Clear();
            NetworkManager.singleton = null;
        }

        /// <summary>Gives a netId to the object and to each object inside it with a NetworkBehaviour, and starts them.</summary>
        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj.name + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            foreach (var ni in obj.GetComponentsInChildren<NetworkIdentity>(true).Where(n => n.instanceId.Value == 0))
            {
                ni.instanceId = new NetworkInstanceId(++lastId);
                ni.server = true;
                ni.client = NetworkClient.active;
                ClientScene.objects[ni.instanceId] = ni;
                foreach (var nb in ni.GetComponents<NetworkBehaviour>())
                {
                    var fields = new List<Hooked>();
                    for (var t = nb.GetType(); t != typeof(NetworkBehaviour); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            var sv = f.GetCustomAttribute<SyncVarAttribute>();
                            if (sv != null && sv.hook != null) fields.Add(new Hooked { field = f, hook = sv.hook, last = f.GetValue(nb) });
                        }
                    if (fields.Count > 0) hooked[nb] = fields;
                    nb.OnStartServer();
                    if (ni.client) nb.OnStartClient();
                }
            }
        }

        /// <summary>Removes the object from the network and destroys it, as the clients do.</summary>
        public static void UnSpawn(GameObject obj)
        {
            foreach (var ni in obj.GetComponentsInChildren<NetworkIdentity>(true)) ClientScene.objects.Remove(ni.instanceId);
            Object.Destroy(obj);
        }

        /// <summary>A scene's network objects wait, inactive, for a server.</summary>
        internal static void HoldSceneObjects(IEnumerable<GameObject> objects)
        {
            sceneObjects.RemoveAll(g => !g);
            foreach (var go in objects.Where(g => g.GetComponent<NetworkIdentity>()).ToList())
            {
                go.active = false;
                sceneObjects.Add(go);
            }
        }

        internal static void SpawnSceneObjectsIfActive()
        {
            if (!active) return;
            foreach (var go in sceneObjects.Where(g => g && !g.activeSelf).ToList())
            {
                go.SetActive(true);
                Spawn(go);
            }
        }

        internal static void Shutdown()
        {
            foreach (var ni in ClientScene.objects.Values.ToList())
            {
                if (!ni) continue;
                ni.instanceId = default(NetworkInstanceId);
                ni.server = ni.client = ni.local = false;
                if (sceneObjects.Contains(ni.gameObject)) ni.gameObject.SetActive(false);
                else Object.Destroy(ni.gameObject);
            }
            ClientScene.objects.Clear();
            hooked.Clear();
            active = NetworkClient.active = false;
        }

        /// <summary>At the end of a frame a hooked SyncVar that changed gets its old value back, its hook called with the new one, then the new value.</summary>
        internal static void RunHooks()
        {
            // In this stub the hook runs at the end of the frame, once for all the changes made in
            // that frame. UNET in host mode instead calls the hook from the generated setter at
            // the assignment itself. Here, a field changed and set back to its last value before
            // the frame ends calls no hook at all.
            foreach (var entry in hooked.ToList())
            {
                if (entry.Key.destroyed)
                {
                    hooked.Remove(entry.Key);
                    continue;
                }
                foreach (var h in entry.Value)
                {
                    object now = h.field.GetValue(entry.Key);
                    if (Equals(now, h.last)) continue;
                    h.field.SetValue(entry.Key, h.last);
                    Engine.Call(entry.Key, h.hook, new[] { now });
                    h.field.SetValue(entry.Key, now);
                    h.last = now;
                }
            }
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public bool dontDestroyOnLoad = true;
        public GameObject playerPrefab;
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        public int networkPort = 7777;
        public string matchHost = "mm.unet.unity3d.com";
        public NetworkMatch matchMaker;

        void Awake()
        {
            if (singleton == this) return;
            if (dontDestroyOnLoad)
            {
                if (singleton)
                {
                    Destroy(gameObject);
                    return;
                }
                DontDestroyOnLoad(gameObject);
            }
            singleton = this;
        }

        /// <summary>Spawns the scene's network objects and the local player.</summary>
        public void StartHost()
        {
            NetworkClient.active = true;
            StartServer();
            if (!playerPrefab) return;
            var player = Instantiate(playerPrefab);
            player.GetComponent<NetworkIdentity>().local = true;
            NetworkServer.Spawn(player);
            foreach (var nb in player.GetComponents<NetworkBehaviour>())
            {
                nb.OnStartLocalPlayer();
                nb.OnStartAuthority();
            }
        }

        public void StartServer()
        {
            NetworkServer.active = true;
            NetworkServer.SpawnSceneObjectsIfActive();
        }

        /// <summary>No remote server is reproduced: the client is only marked active.</summary>
        public void StartClient() { NetworkClient.active = true; }

        public void StopHost() { NetworkServer.Shutdown(); }
        public void StopServer() { NetworkServer.Shutdown(); }
        /// <summary>
        /// StopClient shuts the whole server down here, clearing every spawned object. In UNET it
        /// stops only the client, and a running server keeps going.
        /// </summary>
        public void StopClient() { NetworkServer.Shutdown(); }

        internal override string Shown() { return NetworkServer.active ? (NetworkClient.active ? "hosting" : "serving") : NetworkClient.active ? "client" : "idle"; }
    }

    public class NetworkLobbyManager : NetworkManager { }

    public class NetworkLobbyPlayer : NetworkBehaviour { }
}

namespace UnityEngine.Networking.Match
{
    public class NetworkMatch : MonoBehaviour { }
}

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
}
