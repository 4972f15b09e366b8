/*
 * Speed pickup that expires after timeToLive seconds. On contact with a player it extends an
 * existing SpeedBuff by buffTime, or adds one with this duration and speedMultipler, and then
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PickupSpeed : IPickup {

    public float timeToLive = 30;
    public float buffTime = 5;

    public float speedMultipler = 1.5f;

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
            SpeedBuff sb = pi.gameObject.GetComponent<SpeedBuff>();
            if(sb)
            {
                // Only the duration stacks, and the multiplier set by the first pickup stays.
                sb.buffTime += buffTime;
            }
            else
            {
                sb = pi.gameObject.AddComponent<SpeedBuff>();
                sb.buffTime = buffTime;
                sb.speedMultipler = speedMultipler;
            }
            Destroy(gameObject);
        }
    }
}
