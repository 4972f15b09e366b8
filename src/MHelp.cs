/*
 * Relays pickup events over the network: each public method calls a Command, which then sends a
 * ClientRpc to every client. Item pickups send only the type name and player id, which clients
 * log, and money pickups destroy the given object on every client.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MHelp : NetworkBehaviour {

	public static MHelp instance;

	void OnEnable () {
		
		instance = this;

	}

	#region pickups

	public void OnPickUp(IPickup pickup, NetworkInstanceId pcid){
		if (isServer) {
			CmdPickUp (pickup.GetType ().Name, pcid);
		}
	}

	[Command]
	private void CmdPickUp(string typeName, NetworkInstanceId pcid){
		RpcPickUp (typeName, pcid);
	}

	[ClientRpc]
	private void RpcPickUp(string typeName, NetworkInstanceId pcid){
		Debug.Log ("rpc :" + typeName + ", " + pcid.Value.ToString ());
	}

	#endregion

	#region money pickup

	public void OnMoneyPickUp(GameObject go){
		CmdMoneyPickUp (go);
	}

	[Command]
	private void CmdMoneyPickUp(GameObject go){
		RpcMoneyPickUp (go);
	}

	[ClientRpc]
	private void RpcMoneyPickUp(GameObject go){
		Destroy (go);
	}
	#endregion
}
