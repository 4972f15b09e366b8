using UnityEngine;
using UnityEngine.Networking;


public class IPickup : NetworkBehaviour {

}
