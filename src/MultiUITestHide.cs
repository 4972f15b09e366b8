/*
 * Clicks the host button on start when the scene has no NetworkLobbyManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MultiUITestHide : MonoBehaviour {

	[Header("(H) hide, (Space) spawn")]
	public Button spawnButton;
	public Button hostButton;

	void Start () {
	
		if (!FindObjectOfType<NetworkLobbyManager> ()) {
			hostButton.onClick.Invoke ();
		}

	}

}
