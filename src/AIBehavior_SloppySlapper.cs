/*
 * Drives a per-frame enemy state machine from the EnemyController on the same object, resolving
 * death, stun and revival first. Idle then chooses Chasing or Attacking by distance to the target.
 * Attacking triggers Smash, which damages the player and calls the controller's Kill, and it
 * returns to Idle once the target is past the stop-attack range.
 */
using UnityEngine;

/**
 * Header: Sloppy Slapper AI Behavior
 * Description: AI behavior for Sloppy Slapper.
 */
[RequireComponent(typeof(EnemyController))]
public class AIBehavior_SloppySlapper : MonoBehaviour
{
    private EnemyController Controller;
    private States AIState;

    private Animator Animation;

    [Tooltip("Amount of damage this enemy deals on leap.")]
    [SerializeField] private float Damage;

    private void Start()
    {
        AIState = States.Spawning;

        Controller = this.gameObject.GetComponent<EnemyController>();

        AIState = States.Idle;

        // Fetched here but not used.
        Animation = this.gameObject.GetComponentInChildren<Animator>();
    }

    private void Update()
    {
        if (Controller.GetTarget())
        {

            if (Controller.GetHealth() <= 0.0f && AIState != States.Dead)
            {
                AIState = States.Dead;
                Controller.SetAttacking(false);
            }

            // Stun outranks the other states each frame, and revival from Dead below is only
            // reached while not stunned.
            if (Controller.GetStunned() == true)
            {
                AIState = States.Stunned;
            }
            else if (Controller.GetStunned() == false && AIState == States.Stunned)
            {
                AIState = States.Idle;
            }
            else if (Controller.GetHealth() > 0.0f && AIState == States.Dead)
            {
                AIState = States.Idle;
                // Revival needs health above zero while Dead, and it also resets the controller's
                // dead flag.
                Controller.bDead = false;
            }

            if (AIState != States.Dead && AIState != States.Stunned)
            {
                if (AIState == States.Idle)
                {
                    Controller.SetAttacking(false);

                    if (Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange())
                    {
                        AIState = States.Chasing;
                    }

                    // Checked after the chase test, so with attack range 5 and stop-attack range
                    // 2, distance 6 gives Chasing, 1.5 gives Attacking and 3 stays Idle.
                    if (Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) <= Controller.GetStopAttackRange())
                    {
                        AIState = States.Attacking;
                    }
                }
                else if (AIState == States.Chasing)
                {
                    if (Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange())
                    {
                        // Movement is requested again every frame until the target is within
                        // attack range.
                        StartCoroutine(Controller.AIMoveTo(Controller.GetTarget()));
                    }
                    else
                    {
                        AIState = States.Idle;
                    }
                }
                else if (AIState == States.Attacking)
                {
                    StartCoroutine("Smash");

                    // Unlike Idle's entry test, this exits on distance alone. With a stop-attack
                    // range of 2, a distance of 2.5 returns to Idle, which may then choose
                    // Chasing.
                    if(Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetStopAttackRange())
                    {
                        AIState = States.Idle;
                    }
                }
            }

        }
        else
        {
            AIState = States.Idle;
        }
    }

    private void Smash()
    {
        // Damage is dealt before Kill is called on the controller.
        Controller.InstigateDamageToPlayerController(Damage, this.gameObject, DamageType.Physical);
        Controller.Kill();
    }
}
