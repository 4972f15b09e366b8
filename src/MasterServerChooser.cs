/*
 * Points the lobby's matchmaking host at one of three regional servers, depending on which toggle
 * is on.
 */
using UnityEngine;
using UnityEngine.UI;
using Prototype.NetworkLobby;

public class MasterServerChooser : MonoBehaviour {

	
	public Toggle usat;
	public Toggle eut;
	public Toggle ast;

	public string usaAddress = "us1-mm.unet.unity3d.com";
	public string euAddress = "eu1-mm.unet.unity3d.com";
	public string asAddress = "ap1-mm.unet.unity3d.com";

	/// <summary>
	/// The toggles are checked in order and the first one that is on wins; when none is on,
	/// matchHost is unchanged.
	/// </summary>
	public void Changed(){

		LobbyManager lm = FindObjectOfType<LobbyManager> ();

		if (!!lm && !!usat) {
			if (usat.isOn) {
				lm.matchHost = usaAddress;
			} else if (eut.isOn) {
				lm.matchHost = euAddress;
			} else if (ast.isOn) {
				lm.matchHost = asAddress;
			}
		}

	}
}
