/*
 * A test panel whose buttons start and stop hosting or joining through the NetworkManager. Every
 * frame it hides the "off" objects while a local player exists and shows the "on" objects
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class MultiTestUI : MonoBehaviour {

	public NetworkManager manager;

	public GameObject turnOffOnJoined;
	public GameObject turnOnOnLeft;


	public List<GameObject> turnoffs = new List<GameObject>();
	public List<GameObject> turnons = new List<GameObject> ();

	public void StartHost(){
		// The integer Random.Range excludes its maximum, so the port is between 1 and 64999.
		manager.networkPort = Random.Range(1, 65000);
		manager.StartHost ();
	}


	public void JoinMatch(){
		manager.StartClient ();
	}

	public void LeaveMatch(){
		manager.StopClient ();
	}

	public void StopHost(){
		manager.StopHost ();
	}

	void Start () {
	}

	void Update () {

		if (!!PHelp.instance) {
			if (!!turnOffOnJoined) {
				turnOffOnJoined.SetActive (false);
			}

			if (turnoffs != null) {
				for (int i = 0; i < turnoffs.Count; i++) {
					if (turnoffs[i] != null) {
						turnoffs [i].SetActive (false);
					}
				}
			}
		}


		// This is the exact complement of the check above, so each frame runs only one of the two
		// blocks.
		if (!PHelp.instance) {
			if (!!turnOnOnLeft) {
				turnOnOnLeft.SetActive (true);
			}

			if (turnons != null) {
				for (int i = 0; i < turnons.Count; i++) {
					if (turnons[i] != null) {
						turnons [i].SetActive (true);
					}
				}
			}
		}

	}
}
