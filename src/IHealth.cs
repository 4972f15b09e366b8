using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Health shared by players, towers and enemies. Subclasses react in OnHealthChanged and take damage in OnDamaged(float).
/// </summary>
public class IHealth : NetworkBehaviour {

    public float health = 100f;
    public float maxHealth = 100f;
    public bool isTargetable = true;
    public bool isSpawned;
    public bool isFriend;

    public void SetHealth(float value) {
        health = value;
        OnHealthChanged();
    }

    public virtual void OnHealthChanged() {
    }

    public void SetIsSpawned(bool value) {
        isSpawned = value;
    }

    public void SetIsTargetable(bool value) {
        isTargetable = value;
    }

    /// <summary>
    /// Hands the damage to the subclass's OnDamaged(float) by message.
    /// </summary>
    [Command]
    public void CmdRegisterDamaged(float dmg) {
        SendMessage("OnDamaged", dmg, SendMessageOptions.DontRequireReceiver);
    }
}
