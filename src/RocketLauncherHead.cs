/*
 * Polls the firing mechanism on the same object each frame and hides the rocket mesh while it is
 * reloading, showing it again once reloading ends.
 */
using UnityEngine;

public class RocketLauncherHead : MonoBehaviour {
    public MeshRenderer rocketMesh;
    FiringMechanism_InGame weapon;
    void Awake () {
        weapon = GetComponent<FiringMechanism_InGame>();
    }

    void Start () {

    }

    void Update()
    {
        //scuffed but I don't want to map it to animation
        if (weapon && rocketMesh)
        {
            // Checking activeSelf first means SetActive is only called when visibility actually
            // has to change.
            if (weapon.isReloading && rocketMesh.gameObject.activeSelf)
            {
                rocketMesh.gameObject.SetActive(false);

            }
            else if (!weapon.isReloading && !rocketMesh.gameObject.activeSelf)
            {
                rocketMesh.gameObject.SetActive(true);
            }

        }
    }

}
