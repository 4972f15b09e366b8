/*
 * Makes the parent PlayerHealth untargetable for buffTime seconds, then restores targeting and
 * removes itself. Without a PlayerHealth above it, the component disables and destroys itself at
 * once.
 */
using UnityEngine;

public class DistractBuff : MonoBehaviour {
    public float buffTime = 5;
    public float buffLeft = 1;
    PlayerHealth health;
    float startTime;
    // Use this for initialization
    void Start () {
        health = GetComponentInParent<PlayerHealth>();
        if (health)
        {
            startTime = Time.time;
            if(PlayerStatistics.instance)
                PlayerStatistics.instance.UpdateTotalNumberOfPowerUps();
        }
        else { enabled = false; Destroy(this); }
    }
	
	// Update is called once per frame
	void Update () {
        // isTargetable is forced false every frame until expiry; for example, starting at 10 with
        // buffTime 5, at time 12 buffLeft is 3.
        if (startTime + buffTime < Time.time)
        {
            health.isTargetable = true;
            Destroy(this);
        }
        else
        {
            health.isTargetable = false;
            buffLeft = (startTime + buffTime) - Time.time;
        }
	}
}
