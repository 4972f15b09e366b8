using UnityEngine;

/// <summary>
/// Flies forward until it touches a living enemy or its time runs out.
/// </summary>
public class BulletScript : MonoBehaviour {

    public FiringMechanism_InGame _Weapon;
    public float damage;
    public float speed = 30f;
    public float lifeTime = 2f;

    void Start() {
        Destroy(gameObject, lifeTime);
    }

    void Update() {
        transform.position += transform.forward * speed * Time.deltaTime;
    }

    void OnTriggerEnter(Collider other) {
        EnemyHealth enemy = other.GetComponentInParent<EnemyHealth>();
        if (!enemy || enemy.isDead) {
            return;
        }
        // Only the shooter's own client reports the hit, so it is counted once.
        if (_Weapon && _Weapon._Player && _Weapon._Player.isLocalPlayer) {
            enemy.OnHit(gameObject, _Weapon.instakill ? enemy.health : damage, transform.position, transform.forward);
        }
        Destroy(gameObject);
    }
}
