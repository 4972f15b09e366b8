/*
 * Lets the local player's object record itself in a static field, and asks the server to spawn a
 * character prefab, chosen by name, tagged with that player's network id.
 */
using UnityEngine;
using UnityEngine.Networking;

public class AddCharacterModel : NetworkBehaviour {

	public static AddCharacterModel instance;

	void Start()
	{
		if(isLocalPlayer)
		{
			instance = this;
		}
	}


	[Command]
	public void CmdSetCharacter(string charName)
	{
		GameObject go = Instantiate( NetworkManager.singleton.spawnPrefabs.Find( a => a.name == charName) );
		go.GetComponent<CharacterModel>().ownerId = netId;
		NetworkServer.Spawn(go);
	}
}
