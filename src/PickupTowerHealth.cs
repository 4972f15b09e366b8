/*
 * Tower-repair pickup. When a player touches it, each TowerScript in the scene is healed by a
 * random fraction of its maxHealth, capped at maxHealth, through PHelp.instance.CmdHealMyBuilding
 * with the tower's netId. With randomForAllTowers each tower rolls its own fraction; otherwise all
 * towers share the roll made before the loop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PickupTowerHealth : IPickup {

    public float timeToLive = 30;

    public float minHeal = 0.2f;
    public float maxHeal = 1;

    public bool randomForAllTowers = true;

	// Use this for initialization
	void Start () {
        Destroy(gameObject, timeToLive);
    }

    public void OnTriggerEnter(Collider other)
    {
        PlayerInventory pi = other.gameObject.GetComponentInParent<PlayerInventory>();
        SkillBarItem sbi = other.GetComponent<SkillBarItem>();

        if (pi && sbi == null)
        {
            float rnd = Random.Range(minHeal, maxHeal);
            List<TowerScript> towers = new List<TowerScript>(FindObjectsOfType<TowerScript>());
            for(int i = 0; i < towers.Count;i++)
            {
                if(randomForAllTowers)
                {
                    rnd = Random.Range(minHeal, maxHeal);
                }
                // The new absolute health is sent; e.g. maxHealth 200, health 150, rnd 0.5
                // requests min(200, 250) = 200.
                PHelp.instance.CmdHealMyBuilding(towers[i].netId, Mathf.Min(towers[i].maxHealth, towers[i].health + (towers[i].maxHealth * rnd)));
            }

            Destroy(gameObject);
        }
    }
}
