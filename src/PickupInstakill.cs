/*
 * Instakill pickup that expires after timeToLive seconds. Touching it with a player collider
 * lengthens the player's existing InstakillBuff by buffTime or attaches a new one lasting
 * buffTime, and then the pickup is destroyed.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PickupInstakill : IPickup {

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
            InstakillBuff sb = pi.gameObject.GetComponent<InstakillBuff>();
            if(sb)
            {
                sb.buffTime += buffTime;
            }
            else
            {
                sb = pi.gameObject.AddComponent<InstakillBuff>();
                sb.buffTime = buffTime;
            }
            Destroy(gameObject);
        }
    }
}
