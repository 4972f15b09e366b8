using UnityEngine;

/// <summary>
/// An item on the hotbar: a weapon, or a building the player can place. Activating it equips its weapon.
/// </summary>
public class SkillBarItem : IBuyable {

    public bool isWeapon = true;
    public FiringMechanism_InGame weapon;

    void Awake() {
        if (!weapon) {
            weapon = GetComponent<FiringMechanism_InGame>();
        }
    }

    public void Activate() {
        weapon._Player.EquipWeapon(weapon.netId);
    }
}
