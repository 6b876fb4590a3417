/*
 * Moves the shade each frame among Idle, Fleeing, Chasing, Attacking, Stunned and Dead, based on
 * the target, health and stun that the EnemyController reports, and sets the matching Animator
 * bools. Entering Attacking starts a chain of coroutines. StartSappingPlayer raises the
 * flashlight's decay and turns on the beam. SapPlayer then loops every 0.1 s, growing the
 * LineRenderer toward the target while the state stays Attacking. StopSappingPlayer undoes the
 * decay and hides the beam. bSapping is the shared flag that keeps each decay increase paired with
 * exactly one reversal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Header: Shade AI Behavior
 * Description: AI behavior for Shade.
 */
/// <summary>
/// Enemy that drains the player's flashlight. It flees while lit, chases beyond attack range, and
/// between danger-close and stop-attack range saps the flashlight with its beam.
/// </summary>
[RequireComponent(typeof(EnemyController))]
public class AIBehavior_Shade : MonoBehaviour
{
    private Animator shadeAnimator;

    // Visual for draining flashlight
    public float slowBeam_DrawSpeed = 6f;
    private LineRenderer slowBeam;
    private Transform slowBeam_Origin;
    private Transform slowBeam_Destination;
    private float slowBeam_Counter;
    /// <summary>
    /// Recomputed on every sap step, because the target may move.
    /// </summary>
    private float slowBeam_Distance;

    private PlayerController player;
    private FlashlightController flashlight;
    private EnemyController Controller;
    private AudioManager Audio;
    /// <summary>
    /// Lets the scared sound play once per flight: cleared when the sound plays and set again once
    /// the shade is out of the light.
    /// </summary>
    private bool notPlayed = true;

    private bool bSapping;
    private float SapTimer;
    private bool bSapped;

    private Vector3 LookLocation;

    private States AIState;

    private void Awake()
    {
        Audio = FindObjectOfType<AudioManager>();
    }

    private void Start()
    {
        AIState = States.Spawning;

        Controller = this.gameObject.GetComponentInChildren<EnemyController>();
        shadeAnimator = gameObject.GetComponent<Animator>();
        shadeAnimator.SetBool("Spawned", true);

        slowBeam = this.gameObject.GetComponent<LineRenderer>();
        // The beam starts from the shade's own position.
        slowBeam_Origin = this.gameObject.transform;
        slowBeam.enabled = false;

        // Requires an object tagged Player with a PlayerController when the shade starts; the
        // flashlight is looked up under that player.
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        flashlight = player.GetComponentInChildren<FlashlightController>();

        AIState = States.Idle;
    }

    // Update is called once per frame
    private void Update()
    {
        if (Controller.GetTarget())
        {

            if (Controller.GetHealth() <= 0.0f && AIState != States.Dead)
            {
                AIState = States.Dead;
                // Dying ends any drain; StopSappingPlayer restores the flashlight only if this
                // shade was sapping.
                StartCoroutine(StopSappingPlayer());
                shadeAnimator.SetBool("Death", true);
                Controller.SetAttacking(false);
            }

            // This runs after the death test, so a stunned shade at zero health ends each frame as
            // Stunned, and the death branch above runs again on the next frame.
            if (Controller.GetStunned() == true)
            {
                AIState = States.Stunned;
                shadeAnimator.SetBool("Struggling", true);
            }
            else if (Controller.GetStunned() == false && AIState == States.Stunned)
            {
                AIState = States.Idle;
                shadeAnimator.SetBool("Struggling", false);
            }
            else if (Controller.GetHealth() > 0.0f && AIState == States.Dead)
            {
                AIState = States.Idle;
                // Health restored above zero revives the shade and clears the controller's dead
                // flag.
                Controller.bDead = false;
                shadeAnimator.SetBool("Idle", true);
            }

            if (AIState != States.Dead && AIState != States.Stunned)
            {
                if (AIState == States.Idle)
                {
                    Controller.SetAttacking(false);

                    // The light is checked first, so a lit shade flees even when it is inside
                    // attack range.
                    if (IsInFlashlight())
                    {
                        AIState = States.Fleeing;
                    }
                    else if (Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange())
                    {
                        AIState = States.Chasing;
                    }
                    else if (Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetDangerCloseRange())
                    {
                        // Attacking needs a distance within attack range but beyond danger-close
                        // range; with attack range 6 and danger-close range 2, distance 7 chases,
                        // 4 attacks, and 1.5 stays Idle.
                        AIState = States.Attacking;
                        // Sapping starts once on entering Attacking; its loop ends when the state
                        // changes.
                        StartCoroutine(StartSappingPlayer());
                    }

                }

                // This is a plain if, not else if, so a state chosen from Idle above takes effect
                // in the same frame.
                if (AIState == States.Fleeing)
                {
                    if (IsInFlashlight())
                    {
                        if (notPlayed)
                        {
                            Audio.Play("GhostScared");
                            notPlayed = false;
                        }
                        // A flee coroutine is started on each frame the shade stays lit.
                        StartCoroutine(Controller.AIMoveFrom(Controller.GetTarget()));
                        shadeAnimator.SetBool("Struggling", true);
                    }
                    else
                    {
                        notPlayed = true;
                        AIState = States.Idle;
                        shadeAnimator.SetBool("Struggling", false);
                    }
                    
                }
                else if (AIState == States.Chasing)
                {
                    if(Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetAttackRange())
                    {
                        StartCoroutine(Controller.AIMoveTo(Controller.GetTarget()));
                        shadeAnimator.SetBool("Moving", true);
                    }
                    else
                    {
                        AIState = States.Idle;
                        shadeAnimator.SetBool("Moving", false);
                    }
                }
                else if (AIState == States.Attacking)
                {
                    // Attacking has no flashlight check, so light does not interrupt a drain that
                    // has already begun.
                    this.gameObject.transform.LookAt(Controller.GetTarget().transform);
                    Controller.SetAttacking(true);
                    shadeAnimator.SetBool("Sapping", true);

                    // Leaving Attacking here is what ends SapPlayer's loop at its next 0.1 s
                    // check, which then restores the flashlight.
                    if (Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) > Controller.GetStopAttackRange() ||
                        Vector3.Distance(this.gameObject.transform.position, Controller.GetTarget().transform.position) <= Controller.GetDangerCloseRange())
                    {
                        AIState = States.Idle;
                        shadeAnimator.SetBool("Sapping", false);
                        // The beam is hidden at once; the flashlight itself is restored only when
                        // SapPlayer's loop notices the change of state.
                        slowBeam.enabled = false;
                    }
                }
            }
            
        }
        else
        {
            // Without a target the shade idles, and since the state is no longer Attacking any
            // running sap loop ends.
            if(AIState != States.Idle && IsInFlashlight())
            {
                AIState = States.Idle;
                shadeAnimator.SetBool("Idle", true);
                return;
            }
             
            AIState = States.Idle;
            shadeAnimator.SetBool("Idle", true);

        }

    }

    public bool IsInFlashlight()
    {
        return player.IsInFlashlight(this.gameObject);
    }

    /// <summary>
    /// RoomController calls this before destroying the shade; StopSappingPlayer has no yield before
    /// its restore, so the flashlight is restored within this call.
    /// </summary>
    public void StopSapping()
    {
        StartCoroutine(StopSappingPlayer());
    }

    /// <summary>
    /// Raising DecaySpeed by 0.1 is undone by the matching 0.1 subtraction in StopSappingPlayer.
    /// A shade already sapping starts no second drain.
    /// </summary>
    IEnumerator StartSappingPlayer()
    {
        if (bSapping)
        {
            yield break;
        }
        bSapping = true;
        flashlight.spooked = true;
        slowBeam.enabled = true;
        // Point 0 is set only here; SapPlayer updates only point 1, so the beam keeps this start
        // even if the shade moves.
        slowBeam.SetPosition(0, slowBeam_Origin.position);
        // Each sap draws its beam out from the shade again.
        slowBeam_Counter = 0f;
        flashlight.DecaySpeed += 0.1f;

        // Waits for SapPlayer to finish, which happens only after the state leaves Attacking.
        yield return StartCoroutine(SapPlayer());
    }

    IEnumerator SapPlayer()
    {
        // The looping sound runs for as long as the drain lasts; StopSappingPlayer turns the loop
        // off.
        Audio.ChangeLoop("Spooked", true);
        Audio.Play("Spooked");

        while (AIState == States.Attacking)
        {
            flashlight.spooked = true;
            slowBeam_Destination = Controller.GetTarget().transform;
            slowBeam_Distance = Vector3.Distance(slowBeam_Origin.position, slowBeam_Destination.position);
            if (slowBeam_Counter < slowBeam_Distance)
            {
                // The counter is the Lerp fraction; each 0.1 s step adds 0.1 / slowBeam_DrawSpeed,
                // so with the default of 6 the beam reaches full length after 60 steps, about 6
                // seconds.
                slowBeam_Counter += .1f / slowBeam_DrawSpeed;

                float drawnLength = Mathf.Lerp(0f, slowBeam_Distance, slowBeam_Counter);
                Vector3 beamStart = slowBeam_Origin.position;
                Vector3 beamEnd = slowBeam_Destination.position;
                // Measures drawnLength along the direction to the target, so the beam end tracks a
                // moving player.
                Vector3 pointAlongLine = drawnLength * Vector3.Normalize(beamEnd - beamStart) + beamStart;
                slowBeam.SetPosition(1, pointAlongLine);
            }
            yield return new WaitForSeconds(.1f);
        }
        // Reached only once the state has left Attacking.
        yield return StartCoroutine(StopSappingPlayer());
    }

    /// <summary>
    /// Also called from death and StopSapping; the flashlight is restored only if this shade's
    /// drain actually started (bSapping).
    /// </summary>
    IEnumerator StopSappingPlayer()
    {
        // The sound is stopped whether or not this shade was sapping; only the flashlight changes
        // depend on bSapping.
        Audio.ChangeLoop("Spooked", false);
        Audio.Stop("Spooked");
        if (bSapping)
        {
            bSapping = false;
            flashlight.DecaySpeed -= 0.1f;
            flashlight.spooked = false;
        }
        slowBeam.enabled = false;
        yield break;
    }
}
