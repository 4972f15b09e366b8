using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Linq;

public class EnemyHealth : IHealth {

    [Header("How fast the sinking is.")]
    public float deathSinkSpeed = 0.3f;
    [Header("How long they stay on the ground before starting to sink.")]
    public float deathSinkDelay = 1f;
    [Header("Y position where it gets destroyed.")]
    public float minYPosition = -1f;
    public GameObject dmgText;
    public bool isDead;
    public Material outLineMat;
    public Material baseMat;

    public float dropRate = 0.05f;
    public List<GameObject> drops = new List<GameObject> ();

    public GameObject onDamageEffect = null;

    private SkinnedMeshRenderer _renderer;
    NavMeshAgent nma;
    EnemyMover em;

    [Header("Number of coins dropped!")]
    [Header ("x is the chance, y is the amount")]
    [Header("Do not set it too high (stay below 5-10)!")]
    public AnimationCurve moneyDropChance;

    Vector3 lastHitPos;
    Vector3 lastHitDir;
    float lastHitPow;

    bool JustDied;

    public float forceMultipler = 1;

    public GameObject RagdollPrefab;
    public float ttlAfterDeath = 10f;

    public string tookDmgLastByBulletTag;

    /// <summary>
    /// Bool for checking whether or not the enemey has been hit.
    /// </summary>
    private bool wasHit;

    // Use this for initialization
    private void Start () {
        nma = GetComponent<NavMeshAgent>();
        em = GetComponent<EnemyMover>();
        _renderer = GetComponentInChildren<SkinnedMeshRenderer>();
        // Start runs once per instance, so the day/night scale is applied once. Health then starts
        // at the scaled maximum.
        maxHealth = maxHealth * DayNightEffects.instance.enemyHpScale;
        health = maxHealth;
        nma.speed = nma.speed * RoundCalculator.instance.SpeedMultipler();
    }

    [ClientRpc]
    private void RpcSetSpeed(float speed)
    {
        if (!nma)
            nma = GetComponent<NavMeshAgent>();
        nma.speed = speed;
    }

    void OnDamaged(float dmg, Vector3 direction, float _forceMultipler)
    {
        // The damage goes through PHelp because this client may not have authority over the enemy.
        PHelp.instance.CmdDealDamageToEnemy(netId, dmg, direction, _forceMultipler);
    }

    /*
     * This is the command that deals damage and then calls the rpc version
     * It exists solely because normal commands imply that you have authority over the enemy
     * where in this case you may not
     */
    [Command]
    public void CmdOnDamaged(float dmg, Vector3 direction, float _forceMultipler)
    {
        RpcOnDamaged(dmg, direction, _forceMultipler);
    }

    [ClientRpc]
    public void RpcOnDamaged(float dmg, Vector3 direction, float _forceMultipler)
    {
        // The RPC runs on every client, so late hits on a dead enemy must not change health or
        // spawn effects.
        if (isDead)
            return;
        // The position is passed as zero, so lastHitPos falls back to the enemy's own position.
        OnHitEffect(dmg, Vector3.zero, direction, _forceMultipler);
        SetHealth(health - dmg);
        ShowDamage(dmg);
    }

    public void OnHit (GameObject aBullet = null, float dmg = 0, Vector3 position = default (Vector3), Vector3 direction = default (Vector3), float _forceMultipler = 1) {

        /*
         * This code stores information about the last attack done to the enemey for statistics
         * and attempt to designate that the player has a target if the enemey is shot for
         * the first time
         */
        if (aBullet)
        {
            tookDmgLastByBulletTag = aBullet.tag;
            // Only the first hit from a weapon with an IHealth parent picks a target. Hits without
            // one leave wasHit false.
            if(!wasHit)
            {
                BulletScript bs = aBullet.GetComponent<BulletScript>();
                if (bs && bs._Weapon)
                {
                    IHealth ih = bs._Weapon.GetComponentInParent<IHealth>();
                    if (ih)
                    {
                        wasHit = true;
                        // Buildings are targeted by their own netId. Other weapons target their
                        // player.
                        if (bs._Weapon.isBuilding)
                        {
                            PHelp.instance.CmdChooseTarget(netId, bs._Weapon.netId);
                        }
                        else
                        {
                            PHelp.instance.CmdChooseTarget(netId, bs._Weapon._Player.netId);
                        }
                    }
                }
            }
        }

        OnDamaged (dmg, direction, _forceMultipler);

    }
    public override void OnHealthChanged () {
        CheckForDeath ();
    }
    void OnHitEffect (float dmg=0, Vector3 position=default (Vector3), Vector3 direction=default (Vector3), float _forceMultipler=1) {
        // A zero vector means no direction was given. The fallback points out of the enemy's back.
        if (direction != Vector3.zero) {
            lastHitDir = direction;
        } else {
            lastHitDir = -transform.forward;
        }
        if(position!=Vector3.zero) {
            lastHitPos = position;
        } else {
            lastHitPos = transform.position;
        }
        // For example, 20 damage with a multiplier of 1.5 stores a power of 30.
        lastHitPow = dmg * _forceMultipler;
        if(onDamageEffect)
            Instantiate (onDamageEffect, lastHitPos, Quaternion.LookRotation (lastHitDir));
    }
    void DeathProcess()
    {
        isDead = true;
        Destroy(gameObject, ttlAfterDeath);
        if(em && em.enabled) {
            em.enabled=false;
        }
        if(nma && nma.enabled){
            nma.enabled=false;
        }
        // JustDied keeps the statistics and the ragdoll to one run, even if DeathProcess is called
        // again.
        if (!JustDied) {
            JustDied = true;
            if (PlayerStatistics.instance) {
                PlayerStatistics.instance.UpdateNumberOfEnemiesKilled(StatType.EnemiesKilled);
                PlayerStatistics.instance.UpdateNumberOfEnemiesKilledBySpecificWeapon(tookDmgLastByBulletTag);
                PlayerStatistics.instance.UpdateKillsWithInstaKillPowerup(false);
                if(gameObject.tag == "Ghoul") {
                    PlayerStatistics.instance.UpdateNumberOfEnemiesKilled(StatType.GhoulsKilled);
                } else if(gameObject.tag == "Skeleton") {
                    PlayerStatistics.instance.UpdateNumberOfEnemiesKilled(StatType.SkeletonsKilled);
                } else if (gameObject.tag == "Necromancer")
                {
                    PlayerStatistics.instance.UpdateNumberOfEnemiesKilled(StatType.NecromancersKilled);
                }
            }
            if (RagdollPrefab)
            {
                GameObject g = Instantiate(RagdollPrefab);
                g.transform.position = transform.position;
                g.transform.rotation = transform.rotation;
                // The impulse pushes against the stored hit direction. For a direction of (0,0,1),
                // a power of 30 and a multiplier of 1, the force is (0,0,-30).
                Vector3 force = -lastHitDir * lastHitPow * forceMultipler;
                // The random offset moves the push point by up to one unit, so ragdolls do not all
                // fall the same way.
                g.GetComponent<Rigidbody>().AddForceAtPosition(force, lastHitPos + Random.insideUnitSphere, ForceMode.Impulse);
                Destroy(g, ttlAfterDeath);
            }
            Destroy(gameObject);
        }
    }

    //Spawns health and coins based on the enemy's drop rates

    void CheckForDeath () {
        // Only the server decides death, and only once. Health at or below zero counts, so
        // overkill that leaves health negative still kills.
        if (health <= 0 && !isDead && isServer) {
            SetToDead();
            BroadcastMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
            GetComponent<NetworkTransform>().enabled = false;

            // Random.value in [0,1] is the x on the curve, and y is the coin count, rounded. A y
            // of 2.6 drops 3 coins.
            int coinsDropped = Mathf.RoundToInt (moneyDropChance.Evaluate (Random.value));
            PHelp.instance.CmdDropMoney (transform.position, coinsDropped);

            // The count check keeps the index below from running on an empty list. A dropRate of
            // 0.05 gives a 5% drop chance.
            if (drops.Count>0
                && Random.value < dropRate) {
                GameObject drop = drops[Random.Range(0, drops.Count)];
                // Null entries in the list drop nothing.
                if (drop)
                {
                    PHelp.instance.CmdDropPickUp(transform.position, drop);
                }
            }
        }
    }

    public void ShowDamage(float dmg)
    {
        Vector3 pos = transform.position;
        pos += Vector3.up;
        // The text spreads up to 0.25 units sideways and shows 2.5 units above the enemy.
        pos += transform.right * Random.Range(-0.25f, 0.25f);
        GameObject g = Instantiate(dmgText, pos+Vector3.up*1.5f, Quaternion.identity);
        g.GetComponent<DrawValue>().value = dmg;
    }

    void OnMouseEnter()
    {
        // The outline shows only while the enemy is alive. Exit always restores the base material.
        if (!isDead)
            _renderer.material = outLineMat;
    }
    void OnMouseExit()
    {
        _renderer.material = baseMat;
    }

    /*
     * This is the command that sets the enemy to dead and then calls the rpc version
     * It exists solely because normal commands imply that you have authority over the enemy
     * where in this case you may not
     */
    [Command]
    public void CmdSetToDead()
    {
        RpcSetToDead();
    }
    /*
     * All this does is set the enemy client side to dead.
     * This is needed because this script is normally executed server side
     * but the server doesn't control the enemey. The client does.
     */
    [ClientRpc]
    public void RpcSetToDead()
    {
        isDead = true;
        DeathProcess();
    }

    /*
     * Wrapper function.
     */
    public void SetToDead()
    {
        CmdSetToDead();
    }
}
