/*
 * Drives an enemy through a small state machine each frame, using the EnemyController on the same
 * object for its target, health, stun, ranges and movement. Update first settles death, stun and
 * revival. It then runs the Idle, Fleeing, Chasing and Attacking checks in that order as separate
 * ifs, so a state picked in Idle also acts in the same frame. Idle chooses by distance: beyond
 * attack range it chases, inside danger-close range it flees, and otherwise it attacks. The
 * movement itself happens in coroutines started on the controller.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class AIBehavior_Zombunny : MonoBehaviour
{

    private EnemyController Controller;
    private States AIState;

    // Start is called before the first frame update
    void Start()
    {
        // Spawning is overwritten by Idle before Start returns, so Update never sees it.
        AIState = States.Spawning;

        Controller = gameObject.GetComponent<EnemyController>();

        AIState = States.Idle;
    }

    // Update is called once per frame
    void Update()
    {

        // A missing or destroyed target converts to false, which sends the enemy to Idle in the
        // else branch.
        if (Controller.GetTarget())
        {
            // The state check means the switch to Dead, and the call that stops attacking, happen
            // only once.
            if (Controller.GetHealth() <= 0 && AIState != States.Dead)
            {
                AIState = States.Dead;
                Controller.SetAttacking(false);
            }

            if (Controller.GetStunned())
            {
                AIState = States.Stunned;
            }
            else if (!Controller.GetStunned() && AIState == States.Stunned)
            {
                AIState = States.Idle;
            }
            else if (Controller.GetHealth() > 0 && AIState == States.Dead)
            {
                // Health above zero while Dead counts as revival: the state goes back to Idle and
                // the controller's dead flag is cleared.
                AIState = States.Idle;
                Controller.bDead = false;
            }

            if (AIState != States.Dead && AIState != States.Stunned)
            {

                if (AIState == States.Idle) // STATE IDLE
                {
                    Controller.SetAttacking(false);

                    // Example: with attack range 5 and danger-close range 2, a distance of 6
                    // chases, 1.5 flees and 3 attacks.
                    if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange())
                    {
                        AIState = States.Chasing;
                    }
                    else if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) <= Controller.GetDangerCloseRange())
                    {
                        AIState = States.Fleeing;
                    }
                    else
                    {
                        AIState = States.Attacking;
                    }
                }
                if (AIState == States.Fleeing) // STATE FLEEING
                {
                    if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) <= Controller.GetDangerCloseRange())
                    {
                        // A new move-away coroutine is started on every frame the target stays
                        // within danger-close range.
                        StartCoroutine(Controller.AIMoveFrom(Controller.GetTarget()));
                    }
                    else
                    {
                        AIState = States.Idle;
                    }
                }
                if (AIState == States.Chasing) // STATE CHASING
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
                if (AIState == States.Attacking) // STATE ATTACKING
                {
                    gameObject.transform.LookAt(Controller.GetTarget().transform);
                    Controller.SetAttacking(true);

                    // Leaving uses the stop-attack range rather than the attack range. Once
                    // attacking, the enemy keeps at it until the target passes that range or comes
                    // danger-close.
                    if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetStopAttackRange() ||
                        Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) <= Controller.GetDangerCloseRange())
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
}
