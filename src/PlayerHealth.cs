/*
 * Player health on top of IHealth. The client with authority sets full health and marks the player
 * spawned. Both OnHealthChanged and OnDamaged run the same death handling once health is zero or
 * below: they disable PlayerMovement, make the player untargetable, log analytics, play the lost
 * animation and, on the server, ask DayNightEffects to check for game over. Respawn reverses this
 * and restores full health.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class PlayerHealth : IHealth
{
    Animator anim;  
    [HideInInspector] public bool isDead;   
    PlayerMovement pm;
    public ParticleSystem particlePrefab;

    static int nightsSinceTakingDamage = 0;

    void Start()
    {
        pm = GetComponent<PlayerMovement>();

        if (hasAuthority)
        {
            SetHealth(maxHealth);
            SetIsSpawned(true);
        }
    }

    public override void OnHealthChanged()
    {
        if (health <= 0)
        {
            pm.enabled = false;
            SetIsTargetable(false);

            // isDead is still false only on the first pass after dying, so the analytics event is
            // sent once per death even if health changes again while dead.
            if(!isDead)
            {
                Analytics.CustomEvent("Player death",
                    new System.Collections.Generic.Dictionary<string, object>
                     {
                        {"Night when died", DayNightEffects.instance.nightsSurvived},
                        {"Death position", transform.position}
                });
            }

            isDead = true;
            if(!anim)
            {
                // The true argument also finds an Animator on an inactive child.
                anim = GetComponentInChildren<Animator>(true);
            }

            if(anim)
            {
                anim.SetBool("Lost", true);
                // Zeroing the UpperBody layer weight leaves the Lost pose unmixed with upper-body
                // animation; Respawn restores the weight to 1.
                anim.SetLayerWeight(anim.GetLayerIndex("UpperBody"), 0);
            }            

            if (isServer)
            {
                DayNightEffects.instance.Cmd_CheckGameOver();
            }
        }
    }

    public void OnDamaged(float dmg)
    {
        // A negative dmg heals, and only a positive dmg is reported as taking damage.
        SetHealth(health - dmg);
        if(dmg > 0 && PlayerStatistics.instance)
            PlayerStatistics.instance.UpdateNightsInARowWithoutTakingDamage(true);

        if (health <= 0)
        {
            pm.enabled = false;
            SetIsTargetable(false);

            if (!isDead)
            {
                Analytics.CustomEvent("Player death",
                    new System.Collections.Generic.Dictionary<string, object>
                     {
                        {"Night when died", DayNightEffects.instance.nightsSurvived},
                        {"Death position", transform.position}
                });
            }

            isDead = true;
            if (!anim)
            {
                anim = GetComponentInChildren<Animator>(true);
            }
            if (anim)
            {
                anim.SetBool("Lost", true);
                anim.SetLayerWeight(anim.GetLayerIndex("UpperBody"), 0);
            }
            if (isServer)
            {
                DayNightEffects.instance.Cmd_CheckGameOver();
            }
        }

        // Accumulated damage is reported on every call, including zero or negative dmg.
        if(PlayerStatistics.instance)
            PlayerStatistics.instance.UpdateAccumulativeDamageTaken(dmg);
    }


    public void Respawn()
    {
        if(!anim)
        {
            anim = GetComponentInChildren<Animator>();
        }
        if (anim)
        {
            anim.SetBool("Lost", false);
            anim.SetLayerWeight(anim.GetLayerIndex("UpperBody"), 1);
        }
        // Checked before SetHealth below, so the effect plays only when a dead player respawns.
        if (health <= 0)
        {
            particlePrefab.Play();
        }

        isDead = false;
        pm.enabled = true;
        SetIsTargetable(true);
        SetHealth(maxHealth);
    }
}
