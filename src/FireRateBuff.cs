/*
 * Raises the fire rate of every weapon under the player for buffTime seconds, then removes itself.
 * Start records the weapons and their base rates in two parallel lists, and Update rewrites each
 * rate from that record every frame until the time runs out.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the player's weapons fire faster for buffTime seconds, then puts their base fire rates back and removes itself.
/// </summary>
public class FireRateBuff : MonoBehaviour {

    private PlayerMovement movement;
    public float buffTime = 5f;
    public float buffLeft = 0f;
    public float fireRateMultipler = 1.5f;
    private float startTime;

    private List<FiringMechanism_InGame> weapons = new List<FiringMechanism_InGame>();
    private List<float> baseRates = new List<float>();

    void Start () {
        movement = GetComponentInParent<PlayerMovement>();
        if (movement) {
            weapons = new List<FiringMechanism_InGame>(movement.GetComponentsInChildren<FiringMechanism_InGame>());
            // baseRates[i] belongs to weapons[i]. A weapon gained after Start is never boosted.
            weapons.ForEach(a => baseRates.Add(a.fireRate));
            startTime = Time.time;
            if (PlayerStatistics.instance) {
                PlayerStatistics.instance.UpdateTotalNumberOfPowerUps();
            }
        } else {
            Destroy(this);
        }
    }

    void Update () {
        bool isOver = startTime + buffTime < Time.time;
        for (int i = 0; i < weapons.Count; i++) {
            if (weapons[i]) {
                // For example, a base rate of 4 with a multiplier of 1.5 gives 6 shots a second.
                // Because the rate is set from the recorded base each frame, the boost never
                // compounds.
                weapons[i].fireRate = isOver ? baseRates[i] : baseRates[i] * fireRateMultipler;
            }
        }
        if (isOver) {
            Destroy(this);
        } else {
            buffLeft = startTime + buffTime - Time.time;
        }
    }
}
