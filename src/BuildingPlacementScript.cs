using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On a building item: while the local player holds it and lives, it follows the cursor on the ground, and a left click places the
/// building there. TowerScript removes this script once the building is placed.
/// </summary>
public class BuildingPlacementScript : MonoBehaviour {

    private FiringMechanism_InGame weapon;
    private SkillBarItem sbi;

    void Start() {
        weapon = GetComponent<FiringMechanism_InGame>();
        sbi = GetComponent<SkillBarItem>();
    }

    void Update() {
        if (!weapon.isEquiped || !weapon._Player || !weapon._Player.isLocalPlayer || PHelp.localMovement.isInUI || PHelp.localHealth.isDead) {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane ground = new Plane(Vector3.up, 0f);
        float distance;
        if (ground.Raycast(ray, out distance)) {
            transform.position = ray.GetPoint(distance);
        }

        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject()) {
            PHelp.instance.PlaceBuilding(gameObject, transform.position, transform.rotation, PHelp.instance.gameObject);
            ItemBar.instance.BuildingUsed(sbi);
        }
    }
}
