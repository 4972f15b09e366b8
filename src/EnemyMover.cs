using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The enemy's legs and claws: walks to its target and hits it every attackInterval seconds once in range. Without a
/// living, targetable target it takes the nearest such player.
/// </summary>
public class EnemyMover : NetworkBehaviour {

    public float attackRange = 1.5f;
    public float attackDamage = 10f;
    public float attackInterval = 1f;

    [HideInInspector]
    public IHealth target;

    private NavMeshAgent nma;
    private float nextAttack;

    void Start() {
        nma = GetComponent<NavMeshAgent>();
    }

    void Update() {
        if (!isServer) {
            return;
        }
        if (!IsValidTarget(target)) {
            target = NearestPlayer();
        }
        if (!target) {
            nma.isStopped = true;
            return;
        }

        nma.isStopped = false;
        nma.SetDestination(target.transform.position);
        if (Vector3.Distance(transform.position, target.transform.position) <= attackRange && Time.time >= nextAttack) {
            nextAttack = Time.time + attackInterval;
            PHelp.instance.CmdDealDamageToIHealth(target.netId, attackDamage);
        }
    }

    bool IsValidTarget(IHealth aTarget) {
        return aTarget && aTarget.health > 0 && aTarget.isTargetable;
    }

    IHealth NearestPlayer() {
        List<PlayerHealth> players = new List<PlayerHealth>(FindObjectsOfType<PlayerHealth>());
        players = players.FindAll(a => IsValidTarget(a) && !a.isDead);
        players.Sort((a, b) => Vector3.Distance(a.transform.position, transform.position).CompareTo(Vector3.Distance(b.transform.position, transform.position)));
        return players.Count > 0 ? players[0] : null;
    }

    /// <summary>
    /// Turns the enemy on whoever shot it: a player or a tower.
    /// </summary>
    [ClientRpc]
    public void RpcChooseTarget(NetworkInstanceId id) {
        GameObject go = ClientScene.FindLocalObject(id);
        if (go) {
            target = go.GetComponent<IHealth>();
        }
    }
}
