/*
 * A keyboard-driven network control. While showGUI is set and nothing is running without a
 * matchmaker, S, H and C start a server, a host or a client. X stops the host, but only while the
 * server and client are both active.
 */
using System.ComponentModel;
using UnityEngine;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    /// <summary>
    /// RequireComponent ensures Awake's GetComponent finds a NetworkManager.
    /// </summary>
    [AddComponentMenu("Network/NetworkManagerHUD")]
    [RequireComponent(typeof(NetworkManager))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class NetworkManagerHUD : MonoBehaviour
    {
        public NetworkManager manager;

		[SerializeField] public int offsetX;
		[SerializeField] public int offsetY;
		[SerializeField] public bool showGUI = true;

        bool showServer = false;

        void Awake()
        {
            manager = GetComponent<NetworkManager>();
        }

		void Update(){
			if (!this.showGUI) {
				return;
			}

			if (!NetworkClient.active && !NetworkServer.active && manager.matchMaker == null) {

				if (Input.GetKeyDown (KeyCode.S)) {
					manager.StartServer ();
				}

				if (Input.GetKeyDown (KeyCode.H)) {
					manager.StartHost ();
				}

				if (Input.GetKeyDown (KeyCode.C)) {
					manager.StartClient();
				}
			}

			// Both being active means this instance is a host; a lone server or client ignores X.
			if (NetworkServer.active && NetworkClient.active) {
				if (Input.GetKeyDown (KeyCode.X)) {
					manager.StopHost ();
				}
			}

		}
        
    }
};
