/*
 * Multiplies the parent PlayerMovement's speed for buffTime seconds, then restores it and removes
 * itself. Start records the base speed, and Update writes base times multiplier until the time
 * runs out.
 */
using UnityEngine;

/// <summary>
/// Makes the player faster for buffTime seconds, then puts the base speed back and removes itself.
/// </summary>
public class SpeedBuff : MonoBehaviour {

    private PlayerMovement movement;
    public float buffTime = 5f;
    public float buffLeft = 0f;
    public float speedMultipler = 1.5f;
    private float startTime;
    private float baseSpeed;

    void Start () {
        movement = GetComponentInParent<PlayerMovement>();
        if (movement) {
            baseSpeed = movement.speed;
            startTime = Time.time;
            if (PlayerStatistics.instance) {
                PlayerStatistics.instance.UpdateTotalNumberOfPowerUps();
            }
        } else {
            // Disabling first keeps Update, which uses movement, from running this frame before
            // the deferred destroy.
            enabled = false;
            Destroy(this);
        }
    }

    void Update () {
        if (startTime + buffTime < Time.time) {
            movement.speed = baseSpeed;
            Destroy(this);
        } else {
            // For example, a base speed of 5 with a multiplier of 1.5 gives 7.5.
            movement.speed = baseSpeed * speedMultipler;
            buffLeft = startTime + buffTime - Time.time;
        }
    }
}
