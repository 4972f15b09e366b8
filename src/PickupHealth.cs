/*
 * Health pickup that sets a touching player's health to maxHealth and destroys itself, or expires
 * after timeToLive seconds; colliders with a SkillBarItem do not trigger it.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PickupHealth : IPickup {

    public float timeToLive = 30;

    // Use this for initialization
    void Start () {
        Destroy(gameObject, timeToLive);
    }

    public void OnTriggerEnter(Collider other)
    {
        PlayerHealth ph = other.gameObject.GetComponentInParent<PlayerHealth>();
        SkillBarItem sbi = other.GetComponent<SkillBarItem>();

        if (ph && sbi == null)
        {
            ph.SetHealth(ph.maxHealth);
            Destroy(gameObject);
        }
    }
}
