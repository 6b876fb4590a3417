using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy that drains the player. After 3 s in the Sapping state it takes 20 health once, locks the
/// player's control for 6 s, then pulls the player's camera in.
/// </summary>
public class AIBehavior_Shade : MonoBehaviour
{
    private EnemyController Controller;

    private bool bSapping;
    private float SapTimer;
    private bool bSapped;

    private Vector3 LookLocation;

    // Start is called before the first frame update
    private void Start()
    {
        Controller = gameObject.GetComponent<EnemyController>();
    }

    // Update is called once per frame
    private void Update()
    {
        //runs the combat AI while range is within euclidean distanc as well as no obstructions, after a short length of time after the target is within the hit zone target hp by 20
        if (Controller.GetTarget() && Controller.GetTarget().GetComponent<PlayerController>())
        {
            // Minions skip the sapping logic and only run their own death handling.
            if (!Controller.bShadeMinion)
            {
                if (!bSapping)
                {
                    if (Controller.GetHealth() <= 0.0f)
                    {
                        Controller.SetAttacking(false);
                    }

                    // State is reset to Stunned or Idle every frame, so Sapping has to be
                    // re-earned each frame by standing near a source.
                    if (Controller.GetStunned())
                    {
                        Controller.StateChanged(States.Stunned);
                    }
                    else if (Controller.GetStunned() == false)
                    {
                        Controller.StateChanged(States.Idle);
                    }

                    if (Controller.GetAIState() != States.Dead && Controller.GetAIState() != States.Stunned)
                    {
                        if (Controller.GetAIState() == States.Idle)
                        {
                            Controller.SetAttacking(false);
                        }

                        // Being within 1 unit of any of the player's enemy sources switches to
                        // Sapping. Destroyed or null entries are skipped.
                        foreach (GameObject source in Controller.GetTarget().GetComponent<PlayerController>().EnemySources)
                        {
                            if (source)
                            {
                                if (Vector3.Distance(gameObject.transform.position, source.transform.position) <= 1.0f)
                                {
                                    Controller.StateChanged(States.Sapping);
                                }
                            }
                        }
                        if (Controller.GetAIState() == States.Sapping)
                        {
                            if (LookLocation != null)
                            {
                                gameObject.transform.LookAt(LookLocation);
                            }
                            else
                            {
                                gameObject.transform.LookAt(gameObject.transform.position);
                            }

                            Controller.SetAttacking(true);

                            // SapTimer only grows while sapping. At 3 s the drain fires once, and
                            // bSapped blocks repeats until StopSapping clears it.
                            if (SapTimer >= 3.0f && !bSapped)
                            {
                                bSapping = true;
                                Controller.GetTarget().GetComponent<PlayerController>().ChangeHealthPoints(-20.0f);
                                bSapped = true;
                                StartCoroutine(Sapping());
                            }
                            else if (!bSapped)
                            {
                                SapTimer += Time.deltaTime;
                            }
                        }
                        // Removes the enemy
                        else if (SapTimer != 0.0f || Controller.GetTarget().GetComponent<PlayerController>().CheckMisting() == true)
                        {
                            StartCoroutine(StopSapping());
                            StartCoroutine(Controller.AIMoveTo(Controller.GetTarget()));
                        }
                        else
                        {
                            Controller.StateChanged(States.Idle);
                            StartCoroutine(StopSapping());
                        }
                    }
                }
            }
            else
            {
                if (Controller.GetHealth() <= 0.0f && Controller.GetAIState() != States.Dead)
                {
                    Controller.StateChanged(States.Dead);
                    Controller.SetEnableDamage(false);
                    Controller.SetDetectiveEffectActivated(Controller.GetInstigatorAlternative());

                    gameObject.GetComponent<Animator>().SetBool("bDying", true);

                    StartCoroutine(Controller.DeathCoroutine());
                }
            }
        }
        else
        {
            Controller.StateChanged(States.Idle);
        }
    }

    /// <summary>
    /// The 6 s control lock matches the wait that follows, so control returns as the camera pull
    /// starts.
    /// </summary>
    private IEnumerator Sapping()
    {
        FindObjectOfType<AudioManager>().Play("Drain");
        bSapping = true;
        Controller.GetTarget().GetComponent<AudioSource>().Play();
        if (Controller.GetTarget().GetComponent<PlayerController>())
        {
            Controller.GetTarget().GetComponent<PlayerController>().LockControl(6.0f);
        }

        yield return new WaitForSeconds(6.0f);

        float timetotal = 0.0f;
        // For about 3 s, each frame moves the camera 5% of the way to the player. From 10 units
        // away it moves 0.5 units, then 0.475, and so on.
        while (timetotal <= 3.0f)
        {
            timetotal += Time.deltaTime;

            if (Controller.GetTarget().GetComponent<PlayerController>())
            {
                Vector3 direction = Vector3.Lerp(new Vector3(0.0f, 0.0f, 0.0f), Controller.GetTarget().transform.position - Controller.GetTarget().GetComponent<PlayerController>().PlayerCamera.transform.position, 0.05f);
                Controller.GetTarget().GetComponent<PlayerController>().PlayerCamera.transform.position = new Vector3(Controller.GetTarget().GetComponent<PlayerController>().PlayerCamera.transform.position.x + direction.x, Controller.GetTarget().GetComponent<PlayerController>().PlayerCamera.transform.position.y + direction.y, Controller.GetTarget().GetComponent<PlayerController>().PlayerCamera.transform.position.z + direction.z);
                LookLocation = new Vector3(LookLocation.x + direction.x, LookLocation.y + direction.y, LookLocation.z + direction.z);
            }
            else
            {
                // Pushing the timer past 3 ends the loop when the target no longer has a
                // PlayerController.
                timetotal = 4.0f;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The timer and bSapped are always reset. The player-side restore runs only if a drain
    /// actually started (bSapping).
    /// </summary>
    public IEnumerator StopSapping()
    {
        bSapped = false;
        SapTimer = 0.0f;

        if (bSapping)
        {
            bSapping = false;

            LookLocation = gameObject.transform.position;

            if (Controller.GetTarget().GetComponent<AudioSource>())
            {
                Controller.GetTarget().GetComponent<AudioSource>().Stop();
            }

            if (Controller.GetTarget().GetComponent<PlayerController>())
            {
                Controller.GetTarget().GetComponent<PlayerController>().ResetStats();
                // A lock time of zero releases the 6 s lock set in Sapping.
                Controller.GetTarget().GetComponent<PlayerController>().LockControl(0.0f);
            }
        }
        yield break;
    }
}
