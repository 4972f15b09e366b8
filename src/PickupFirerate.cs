/*
 * Fire-rate pickup that expires after timeToLive seconds. On contact with a player it extends an
 * existing FireRateBuff by buffTime, or adds a new one with this pickup's duration and multiplier,
 * and then destroys itself.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PickupFirerate : IPickup {

    public float timeToLive = 30;
    public float buffTime = 5;

    [Header("Higher means faster")]
    public float firerateMultipler = 1.5f;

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
            FireRateBuff sb = pi.gameObject.GetComponent<FireRateBuff>();
            if(sb)
            {
                // Stacking adds duration only, and the existing buff keeps its multiplier.
                sb.buffTime += buffTime;
            }
            else
            {
                sb = pi.gameObject.AddComponent<FireRateBuff>();
                sb.buffTime = buffTime;
                sb.fireRateMultipler = firerateMultipler;
            }
            Destroy(gameObject);
        }
    }
}
