/*
 * Pickup that despawns after timeToLive seconds, or on contact with a player collider that carries
 * no SkillBarItem, in which case it attaches a DistractBuff lasting buffTime.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PickupDistract : IPickup {

    public float timeToLive = 30;
    public float buffTime = 5;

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
            // This always adds a new component, even if the player already has a DistractBuff.
            DistractBuff db = pi.gameObject.AddComponent<DistractBuff>();
            db.buffTime = buffTime;

            Destroy(gameObject);
        }
    }
}
