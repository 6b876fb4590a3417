/*
 * Drives one enemy through a per-frame state machine using the EnemyController on the same object,
 * which supplies the target, health, stun flag, ranges and movement. Update first syncs the Moving
 * animator flag, then resolves death, stun and revival before acting on the Idle, Chasing or
 * Attacking state. StopMovement and StartMovement zero or restore the navigation speed.
 */
using UnityEngine;
using UnityEngine.AI;

/**
 * Header: Mama Blob AI Behavior
 * Description: AI behavior for Mama Blob.
 */
[RequireComponent(typeof(EnemyController))]
public class AIBehavior_MamaBlob : MonoBehaviour
{
    private EnemyController Controller;
    private States AIState;

    private Animator Animation;

    private void Start()
    {
        AIState = States.Spawning;

        Controller = this.gameObject.GetComponent<EnemyController>();

        AIState = States.Idle;

        Animation = this.gameObject.GetComponentInChildren<Animator>();
    }

    private void Update()
    {
        // Any nonzero rigidbody speed counts as moving, so even slight drift plays the move
        // animation.
        Animation.SetBool("Moving", this.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 0.0f);

        if (Controller.GetTarget())
        {

            if (Controller.GetHealth() <= 0.0f && AIState != States.Dead)
            {
                AIState = States.Dead;
                Controller.SetAttacking(false);
            }

            // Stun outranks every other state each frame, and the revival branch below is only
            // reached while not stunned.
            if (Controller.GetStunned() == true)
            {
                AIState = States.Stunned;
            }
            else if (Controller.GetStunned() == false && AIState == States.Stunned)
            {
                AIState = States.Idle;
            }
            else if(Controller.GetHealth() > 0.0f && AIState == States.Dead)
            {
                // Health raised above zero while Dead revives the enemy and clears the
                // controller's dead flag.
                AIState = States.Idle;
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

                    // The stop-attack check runs after the chase check. With attack range 5 and
                    // stop-attack range 2, distance 6 gives Chasing, 1.5 gives Attacking and 3
                    // stays Idle.
                    if (Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) <= Controller.GetStopAttackRange())
                    {
                        AIState = States.Attacking;
                    }
                }
                else if (AIState == States.Chasing)
                {
                    if (Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange())
                    {
                        // Movement is requested again every frame while the target is beyond
                        // attack range. Reaching it drops back to Idle, which picks the next
                        // state.
                        StartCoroutine(Controller.AIMoveTo(Controller.GetTarget()));
                    }
                    else
                    {
                        AIState = States.Idle;
                    }
                }
                else if (AIState == States.Attacking)
                {
                    this.gameObject.transform.LookAt(Controller.GetTarget().transform);
                    Controller.SetAttacking(true);

                    // Nothing in this branch leaves Attacking. Only death, stun or a lost target
                    // change the state.
                    Controller.Kill();
                }
            }

        }
        else
        {
            AIState = States.Idle;
        }
    }

    public void StopMovement()
    {
        if (Controller.GetNavigation())
        {
            Controller.GetNavigation().speed = 0.0f;
        }
    }

    public void StartMovement()
    {
        if (Controller.GetNavigation())
        {
            // Restores the controller's base speed rather than any value saved by StopMovement.
            Controller.GetNavigation().speed = Controller.GetBaseSpeed();
        }
    }
}
