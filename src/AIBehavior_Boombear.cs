/*
 * Drives a self-destructing enemy through a per-frame state machine that chases its target until
 * it comes within stop-attack range, then commits to a one-time fuse and explosion. Update reads
 * health, stun and target from the EnemyController on the same object and writes AIState. Once
 * bTriggered is set, the state logic is skipped and each frame only checks bExploding, so Explode
 * starts a single time. Explode halts the enemy, plays the fuse sound and effect, waits FuzeTime,
 * applies distance-scaled fire damage to the player and then kills the enemy through the
 * controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIBehavior_Boombear : MonoBehaviour
{
    private EnemyController Controller;

    [SerializeField]
    [Tooltip("This is how far from this character the explosive damage covers.")]
    private float ExplosionRange;

    [SerializeField]
    [Tooltip("This is the damage dealt to characters in range of the explosion.")]
    private float ExplosionDamage;

    [SerializeField]
    [Tooltip("This is the smallest alloted amount of damage to be dealt when a player is at the bounds of the damage raidus.")]
    private float MinimumDamage;

    [SerializeField]
    [Tooltip("This is the amount of time this character has before exploding when in range.")]
    private float FuzeTime;

    [SerializeField]
    [Tooltip("This is the effect played when the enemy is using its fuze.")]
    private ParticleSystem FuzeFX;


    private States AIState;
    /// <summary>
    /// Set when the target first comes within stop-attack range while Idle and never cleared, so
    /// the enemy cannot back out of exploding.
    /// </summary>
    private bool bTriggered;
    /// <summary>
    /// Set as Explode's first step; Update keeps running during the fuse and would otherwise start
    /// another Explode each frame.
    /// </summary>
    private bool bExploding;

    // Start is called before the first frame update
    private void Start()
    {
        // Spawning is replaced by Idle before Start returns.
        AIState = States.Spawning;
        Controller = gameObject.GetComponent<EnemyController>();
        bTriggered = false;
        AIState = States.Idle;
    }

    // Update is called once per frame
    private void Update()
    {
        // Without a target the else branch only resets to Idle, so a triggered enemy whose target
        // is gone waits until a target exists again before starting Explode.
        if (Controller.GetTarget())
        {
            if (!bTriggered)
            {
                if (Controller.GetHealth() <= 0.0f && AIState != States.Dead)
                {
                    AIState = States.Dead;
                    Controller.SetAttacking(false);
                }

                if (Controller.GetStunned())
                {
                    AIState = States.Stunned;
                }
                else if (Controller.GetStunned() == false && AIState == States.Stunned)
                {
                    AIState = States.Idle;
                }
                else if (Controller.GetHealth() > 0.0f && AIState == States.Dead)
                {
                    // Health above zero while Dead revives the enemy: back to Idle, and the
                    // controller's dead flag is cleared.
                    AIState = States.Idle;
                    Controller.bDead = false;
                }

                if (AIState != States.Dead && AIState != States.Stunned)
                {
                    if (AIState == States.Idle)
                    {
                        Controller.SetAttacking(false);

                        if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange())
                        {
                            AIState = States.Chasing;
                        }

                        // This runs after the chase test, so when both hold (for example attack
                        // range 2, stop-attack range 5, distance 3) Attacking overwrites Chasing
                        // in the same frame.
                        if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) <= Controller.GetStopAttackRange())
                        {
                            AIState = States.Attacking;
                            bTriggered = true;
                        }
                    }
                    else if (AIState == States.Chasing)
                    {
                        if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange())
                        {
                            StartCoroutine(Controller.AIMoveTo(Controller.GetTarget()));
                        }
                        else
                        {
                            AIState = States.Idle;
                        }
                    }
                    else if (AIState == States.Attacking)
                    {
                        gameObject.transform.LookAt(Controller.GetTarget().transform);
                        Controller.SetAttacking(true);
                        if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetStopAttackRange())
                        {
                            AIState = States.Idle;
                        }
                    }
                }
            }
            else if (!bExploding)
            {
                // StartCoroutine runs Explode up to its first yield at once, so bExploding is
                // already true before this Update returns.
                StartCoroutine(nameof(Explode));
            }
        }
        else
        {
            AIState = States.Idle;
        }
    }

    private IEnumerator Explode()
    {
        bExploding = true;

        Controller.SetEnableDamage(false);
        // Zero navigation speed keeps the enemy from moving while the fuse burns.
        gameObject.GetComponentInChildren<EnemyController>().GetNavigation().speed = 0.0f;

        FindObjectOfType<AudioManager>().Play("ExplodingSafe");
        // Parented to this enemy, so the fuse effect follows it.
        Instantiate(FuzeFX.gameObject, gameObject.transform);

        yield return new WaitForSeconds(FuzeTime);

        // Distance is measured after the fuse, so a target that leaves ExplosionRange during the
        // fuse, or is gone, takes no damage.
        float distance = Controller.GetTarget() ? Vector3.Distance(Controller.GetTarget().transform.position, gameObject.transform.position) : Mathf.Infinity;

        // Explode
        if (distance <= ExplosionRange)
        {
            // Damage falls off linearly and is clamped to [MinimumDamage, ExplosionDamage]; with
            // range 10, damage 50 and minimum 10: distance 0 gives 55, clamped to 50; distance 5
            // gives 30; distance 10 gives 5, raised to 10.
            Controller.InstigateDamageToPlayerController(Mathf.Clamp((1.1f - (distance / ExplosionRange)) * ExplosionDamage, MinimumDamage, ExplosionDamage), gameObject, DamageType.Fire);
        }

        // Stops the first AudioSource on this object or its children before the enemy is killed.
        gameObject.GetComponentInChildren<AudioSource>().Stop();

        // Kill self
        Controller.Kill();
    }
}
