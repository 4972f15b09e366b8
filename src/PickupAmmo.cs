/*
 * Ammo pickup that despawns after timeToLive seconds or when a player collider without a
 * SkillBarItem touches it. On touch it refills the weapons of every PlayerHealth in the scene, not
 * only the toucher's. Each player rolls one ratio that all of that player's weapons share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PickupAmmo : IPickup {

    public float timeToLive = 30;

    public float minRatio = 0.1f;
    public float maxRatio = 0.15f;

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
            List<PlayerHealth> players = new List<PlayerHealth>(FindObjectsOfType<PlayerHealth>());
            for(int i = 0; i < players.Count; i++)
            {
                if(players[i])
                {
                    List<FiringMechanism_InGame> fItems = new List<FiringMechanism_InGame>(players[i].GetComponentsInChildren<FiringMechanism_InGame>());
                    var ratio = (Random.Range(minRatio, maxRatio));
                    // Reserve ammo grows by a fraction of maxAmmo, capped at maxAmmo; e.g. maxAmmo
                    // 100, ratio 0.12, current 95 gives min(107, 100) = 100.
                    fItems.ForEach((FiringMechanism_InGame a) => { a.currentAmmo = Mathf.Min(a.currentAmmo + (int)(a.maxAmmo * ratio), a.maxAmmo); });
                    fItems.ForEach((FiringMechanism_InGame a) => { a.currentMagazine = a.magazineSize; });
                }
            }

            Destroy(gameObject);
        }
    }
}
