using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A chosen character's model. It moves under its owner's player and tells it that a character was selected.
/// </summary>
public class CharacterModel : NetworkBehaviour {

    [SyncVar]
    public NetworkInstanceId ownerId;

    void Start() {
        GameObject owner = ClientScene.FindLocalObject(ownerId);
        if (owner) {
            transform.SetParent(owner.transform, false);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            owner.BroadcastMessage("OnCharacterSelected", SendMessageOptions.DontRequireReceiver);
        }
    }
}
