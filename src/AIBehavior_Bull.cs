/*
 * Drives a charging melee enemy through the target, animator and NavMeshAgent held by its
 * EnemyController. While not charging, Update runs a death and stun check, then a state machine
 * with Idle at its centre, then a range check that can force Idle again. Idle picks charging,
 * chasing or attacking from the distance to the target. Entering Charging starts the ReadyCharge,
 * Charge and FinishCharge chain, which sets charging so that Update only advances ChargeTimer
 * until the chain ends. Collision callbacks keep CollidingObject current, and Charge reads it to
 * decide what takes damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AIBehavior_Bull : MonoBehaviour
{
    
    /// <summary>
    /// Damage dealt to a Player-tagged or Obstacle-tagged object that a charge ends against.
    /// </summary>
    [SerializeField] private float ChargeDamage;
    /// <summary>
    /// Idle picks Charging only inside this distance, and Activities_ChargeCheck forces Idle inside
    /// it.
    /// </summary>
    [SerializeField] private float ChargeRange;
    /// <summary>
    /// NavMeshAgent speed for the run itself; the agent's speed is 0 during the wind-up and the
    /// recovery.
    /// </summary>
    [SerializeField] private float ChargeSpeed;
    /// <summary>
    /// Centre of the random charge interval, and also the fixed wait that Activities_ChargeCheck
    /// compares TimeSinceCharge against.
    /// </summary>
    [SerializeField] private float ChargeRate;
    /// <summary>
    /// Seconds between the roar and the run; the bull turns to face the target once before this
    /// wait.
    /// </summary>
    [SerializeField] private float ChargeDelay;
    [SerializeField] private float ChargeLerp;

    private Animator bullanimator;
    private LineRenderer chargePath;

    private AudioManager Audio;
    /// <summary>
    /// Set by ReadyCharge and cleared by FinishCharge or EndJump; Update reads it to pause the
    /// state machine.
    /// </summary>
    private bool charging = false;
    private EnemyController Controller;

    /// <summary>
    /// Fixed when the wind-up ends, so the run heads for that point even if the target moves.
    /// </summary>
    private Vector3 destination;

    private States AIState;

    private BoxCollider Collision;
    /// <summary>
    /// Set on any collision enter and cleared on any collision exit; Charge polls it to end a run.
    /// </summary>
    private GameObject CollidingObject;

    /// <summary>
    /// Reset in ReadyCharge and advanced only while charging; Charge stops waiting once it reaches
    /// 8.
    /// </summary>
    private float ChargeTimer;

    /// <summary>
    /// Advanced only while not charging and reset when a charge begins.
    /// </summary>
    private float TimeSinceCharge;

    // The wait before the next charge, rolled once per charge.
    private float ChargeInterval;

    void Awake()
    {
        Audio = FindObjectOfType<AudioManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        AIState = States.Spawning;
        Controller = gameObject.GetComponent<EnemyController>();
        bullanimator = gameObject.GetComponent<Animator>();
        chargePath = gameObject.GetComponent<LineRenderer>();
        // ResetAnimator uses bullanimator, so it has to run after the GetComponent above.
        ResetAnimator();
        AIState = States.Idle;
        Collision = gameObject.GetComponent<BoxCollider>();
        CollidingObject = null;
        charging = false;
        // Initial roll, so the first charge also waits a random interval; ReadyCharge uses the
        // same formula.
        ChargeInterval = Random.Range(Mathf.Clamp(ChargeRate - 2f, 2f, ChargeRate), Mathf.Clamp(ChargeRate + 2f, ChargeRate, Mathf.Infinity));
    }

    // Update is called once per frame
    void Update()
    {
        // While a charge runs, only ChargeTimer advances; the state machine is paused so no
        // second charge can start until FinishCharge clears charging.
        if (!charging)
        {
            TimeSinceCharge += Time.deltaTime;

            // With no target, everything else is skipped and the bull is held Idle with all
            // animator flags cleared each frame.
            if (Controller.GetTarget())
            {
                // The order matters: death and stun are settled first so that Activities_Normal
                // can skip Dead and Stunned, and the charge check runs last so it can override the
                // state just chosen.
                Activities_DeathOrStun();
                Activities_Normal();
                Activities_ChargeCheck();
            }
            else
            {
                AIState = States.Idle;
                ResetAnimator();
            }
        }
        else if (charging == true)
        {
            ChargeTimer += Time.deltaTime;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        CollidingObject = collision.gameObject;
    }

    /// <summary>
    /// Any exit clears the field, even if another contact is still going on.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        CollidingObject = null;
    }

    /// <summary>
    /// Clears every animator bool the bull uses; called at start and on every frame without a
    /// target.
    /// </summary>
    void ResetAnimator()
    {
        bullanimator.SetBool("moving", false);
        bullanimator.SetBool("chargeRange", false);
        bullanimator.SetBool("charging", false);
        bullanimator.SetBool("badCharge", false);
        bullanimator.SetBool("stunned", false);
        bullanimator.SetBool("recovered", false);
        bullanimator.SetBool("landed", false);
        bullanimator.SetBool("attacking", false);
        bullanimator.SetBool("dead", false);
        bullanimator.SetBool("badTarget", false);
    }

    void Activities_DeathOrStun()
    {
        // The AIState check makes the death transition run only once and not on every frame.
        if (Controller.GetHealth() <= 0 && AIState != States.Dead)
        {
            AIState = States.Dead;
            bullanimator.SetBool("dead", true);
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
            // Health back above zero while Dead returns the bull to Idle and clears the
            // controller's bDead.
            AIState = States.Idle;
            Controller.bDead = false;
        }
    }

    void Activities_Normal()
    {
        if (AIState != States.Dead && AIState != States.Stunned)
        {
            // From Idle, each frame picks one state and the branches below act on it in the same
            // call. Example: ChargeRange 10, attack range 3, target at 8 m gives Charging if the
            // interval has passed, otherwise Chasing because 8 > 3.
            if (AIState == States.Idle)
            {
                Controller.SetAttacking(false);

                // The charge interval is randomised around ChargeRate, floored at 2, and rolled at
                // the start and at each charge. Example:
                // ChargeRate 5 gives a roll between 3 and 7 seconds; ChargeRate 1 gives between 1
                // and 3, because the lower clamp cannot exceed ChargeRate.
                if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) <= ChargeRange && TimeSinceCharge >= ChargeInterval)
                {
                    AIState = States.Charging;
                    bullanimator.SetBool("chargeRange", true);
                }
                else if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange())
                {
                    AIState = States.Chasing;
                    Debug.Log("Bull: IDLE > CHASING");
                }
                else
                {
                    AIState = States.Attacking;
                }
            }

            if (AIState == States.Charging)
            {
                if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) <= ChargeRange)
                {
                    // ReadyCharge runs at once up to its first yield, so charging is already true
                    // when this returns and Update stops calling the state machine.
                    StartCoroutine(ReadyCharge());
                }
            }
            else if (AIState == States.Chasing)
            {
                if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange() && charging == false)
                {
                    // A new AIMoveTo coroutine is started on every frame spent chasing.
                    StartCoroutine(Controller.AIMoveTo(Controller.GetTarget()));
                    if (bullanimator.GetBool("moving") == false)
                    {
                        bullanimator.SetBool("moving", true);
                    }
                }
                else
                {
                    AIState = States.Idle;
                    bullanimator.SetBool("moving", false);
                    Debug.Log("Bull: NO LONGER CHASING");
                }
            }
            else if (AIState == States.Attacking)
            {
                if (Vector3.Distance(gameObject.transform.position, Controller.GetTarget().transform.position) <= Controller.GetAttackRange())
                {
                    gameObject.transform.LookAt(Controller.GetTarget().transform);
                    // A BulletBehaviorEnemy owned by this enemy fires only while this attacking
                    // flag is true.
                    Controller.SetAttacking(true);
                    bullanimator.SetBool("attacking", true);
                }
                else
                {
                    AIState = States.Idle;
                    bullanimator.SetBool("attacking", false);
                }
            }
        }
    }

    void Activities_ChargeCheck()
    {
         // Uses the Player-tagged object and ChargeRate, not the target and the rolled interval.
         // Example: ChargeRate 5 and an interval of 6.5: from 5 s to 6.5 s inside range, each
         // frame this forces Idle, Idle picks chase or attack, and the charge comes at 6.5 s.
         if (Vector3.Distance(gameObject.transform.position, GameObject.FindWithTag("Player").transform.position) <= ChargeRange && TimeSinceCharge >= ChargeRate)
         {
            bullanimator.SetBool("moving", false);
            bullanimator.SetBool("attacking", false);
            AIState = States.Idle; 
         }
    }

    Vector3 GetBehindPosition()
    {
        // Example: a target at the origin facing +Z gives (0, 0, -50), so against a target facing
        // the bull the run aims through it and past it.
        return Controller.GetTarget().transform.position - (Controller.GetTarget().transform.forward * ChargeOvershoot);
    }

    float ChargeOvershoot = 50f;
    
    /// <summary>
    /// Timers are reset and the interval re-rolled before the first yield, so all charge
    /// bookkeeping is ready before Update pauses.
    /// </summary>
    IEnumerator ReadyCharge()
    {
        Audio.Play("Roar");
        notPlayed = false;
        charging = true;
        ChargeTimer = 0;
        TimeSinceCharge = 0;
        ChargeInterval = Random.Range(Mathf.Clamp(ChargeRate - 2f, 2f, ChargeRate), Mathf.Clamp(ChargeRate + 2f, ChargeRate, Mathf.Infinity));

        gameObject.transform.LookAt(Controller.GetTarget().transform);
        yield return new WaitForSeconds(ChargeDelay); 
        Controller.GetNavigation().speed = 0; 
        // The destination is taken after the delay, from where the target stands then.
        destination = GetBehindPosition(); 
        bullanimator.SetBool("charging", true);
        yield return StartCoroutine(Charge());
    }

    IEnumerator Charge()
    {
        Controller.GetNavigation().speed = ChargeSpeed; 
        Controller.GetNavigation().SetDestination(destination); 
        // Ends on any collision or after 8 seconds of ChargeTimer, whichever comes first.
        yield return new WaitUntil(() => CollidingObject || ChargeTimer >= 8);
        // A run that times out, or that ends on something tagged neither Player nor Obstacle,
        // deals no damage.
        if (CollidingObject && CollidingObject.CompareTag("Player"))
        {
	    Controller.InstigateDamageToPlayerController(ChargeDamage, this.gameObject, DamageType.Earth);
	    Controller.Knockback(Controller.GetTarget(), 5.0f);
        }
        else if (CollidingObject && CollidingObject.CompareTag("Obstacle"))
        {
            // Any Obstacle-tagged object hit here must carry an ExplosiveBarrel component.
            CollidingObject.GetComponent<ExplosiveBarrel>().ApplyDamage(ChargeDamage, this.gameObject, DamageType.Earth);
        }

        // The agent is halted for a random 1 to 2.8 s recovery before FinishCharge restores
        // movement.
        Controller.GetNavigation().isStopped = true; 
        Controller.GetNavigation().speed = 0; 
        yield return new WaitForSeconds(Random.Range(1f, 2.8f)); 
        yield return StartCoroutine(FinishCharge());
    }

    private bool notPlayed = true;
    /// <summary>
    /// Undoes the charge setup; charging is cleared last, so Update resumes the state machine from
    /// Idle on the next frame.
    /// </summary>
    IEnumerator FinishCharge()
    {
       notPlayed = true;
       bullanimator.SetBool("charging", false);
       Controller.GetNavigation().speed = Controller.GetBaseSpeed();
       Controller.GetNavigation().isStopped = false;
       AIState = States.Idle;
       charging = false;
       yield return null;
    }

    /// <summary>
    /// Disables the NavMeshAgent and makes the collider a trigger so the transform can be moved
    /// directly. It then waits until the bull is near destination or a random timeout passes,
    /// restores the agent halted at speed 0 and solid collision, and after one second runs EndJump.
    /// </summary>
    IEnumerator StartJump()
    {
        Collision.isTrigger = true;
        bullanimator.SetBool("badTarget", true);
        Controller.GetComponent<NavMeshAgent>().enabled = false;
        // MoveTowards is applied once, with a step of ChargeLerp times the seconds since startup.
        gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, Controller.GetTarget().transform.position, ChargeLerp * Time.time);
        // The timeout is re-rolled each time the condition is checked.
        yield return new WaitUntil(() => Vector3.Distance(transform.position, destination) <= 1 || ChargeTimer >= Random.Range(2.8f, 4.85f));
        Controller.GetComponent<NavMeshAgent>().enabled = true;
        Controller.GetNavigation().isStopped = true;
        Controller.GetNavigation().speed = 0;
        Collision.isTrigger = false;
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(EndJump());
    }

    /// <summary>
    /// Plays the landing sound, sets both landing flags and clears charging so Update resumes.
    /// </summary>
    IEnumerator EndJump()
    {
        Audio.Play("Punches");
        Collision.isTrigger = false;
        bullanimator.SetBool("badTarget", true);
        bullanimator.SetBool("landed", true); 
        charging = false;
        yield return null;
    }
}
