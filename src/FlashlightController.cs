using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashlightController : MonoBehaviour
{
    //  These Curves defines how its stats decay/grow with the affliction duration.

    [SerializeField]
    private AnimationCurve IntensityDecay;

    [SerializeField]
    private AnimationCurve RangeDecay;

    [SerializeField]
    private AnimationCurve SpeedDecay;

    [SerializeField]
    private AnimationCurve AngleDecay;

    private Light Flashlight;

    public bool spooked;
    private float Range, SpotAngle, Intensity, AfflictionDuration;
    private bool bAfflicted;
    private PlayerController PlayerScript;

    private Collider[] EnemiesInRange;

    [Header("Light Decay")]
    [SerializeField]
    public float DecaySpeed;

    [SerializeField]
    private float RegenerationSpeed;

    // Use this for initialization
    void Start()
    {
        // The base values are read once: OnEnable runs this again when the light may be decayed.
        if (!Flashlight)
        {
            Flashlight = gameObject.GetComponentInChildren<Light>();
            Range = Flashlight.range;
            Intensity = Flashlight.intensity;
            SpotAngle = Flashlight.spotAngle;
        }

        PlayerScript = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        StartCoroutine("SeeEnemy");
    }
    private void OnEnable()
    {
        Start();
    }
    // Update is called once per frame
    void Update()
    {
        // AfflictionDuration climbs toward 10 while spooked and falls back toward 0 otherwise. It
        // may overshoot either end by one frame's step, so the curves should be authored over
        // about 0 to 10. With DecaySpeed 2, it reaches 10 after about 5 seconds.
        if (AfflictionDuration < 10 && spooked)
        {
            AfflictionDuration += Time.deltaTime * DecaySpeed;
        }
        else
        {
            if (AfflictionDuration > 0)
            {
                AfflictionDuration -= Time.deltaTime * RegenerationSpeed;
            }
        }

        Flashlight.intensity = IntensityDecay.Evaluate(AfflictionDuration) * Intensity;
        Flashlight.range = RangeDecay.Evaluate(AfflictionDuration) * Range;
        // Player speed is overwritten every frame from BaseSpeed, so changes made elsewhere to
        // PlayerScript.Speed do not last.
        PlayerScript.Speed = SpeedDecay.Evaluate(AfflictionDuration) * PlayerScript.BaseSpeed;
        Flashlight.spotAngle = AngleDecay.Evaluate(AfflictionDuration) * SpotAngle;
    }
    /// <summary>
    /// While coroutine is active, it will look for all FlashlightAgents that can be affected and get their instanced gameobject (Actor) if one exists.
    /// This is done to add them into a list to make sure it works with gameobjects that are instantiated via ObjectPooler such as enemies.
    /// </summary>
    /// <returns></returns>
    IEnumerator SeeEnemy()
    {
        while (isActiveAndEnabled)
        {
            int proximity = 0;
            List<Collider> seen = new List<Collider>();
            Collider[] overlap = Physics.OverlapSphere(gameObject.transform.position, Range);
            foreach (Collider Actor in overlap)
            {
                // The test compares against the cosine of 0.9 × spotAngle. For a 60° light, that
                // is cos 54° ≈ 0.588, so actors within 54° of forward count. The distance test
                // uses the stored base Range, not the decayed range.
                if (Vector3.Dot((Actor.transform.position - gameObject.transform.position).normalized, transform.forward) >= Mathf.Cos(Mathf.Deg2Rad * (Flashlight.spotAngle * 0.9f))
                    && Vector3.Distance(Actor.transform.position, gameObject.transform.position) <= Range && Actor.gameObject.CompareTag("Enemy")
                    && Actor.gameObject.GetComponent<FlashlightAgent>())
                {
                    proximity++;
                    seen.Add(Actor);
                }
            }
            if (proximity > 0)
            {
                bAfflicted = true;
            } else
            {
                bAfflicted = false;
            }

            if (proximity > 0)
            {
                EnemiesInRange = seen.ToArray();
            } else
            {
                EnemiesInRange = null;
            }

            // Scans repeat every DecaySpeed seconds. A value of 0 rescans every frame.
            yield return new WaitForSeconds(DecaySpeed);
        }
        yield return null;
    }

    public bool CheckForObject(GameObject Other)
    {
        if (EnemiesInRange == null)
        {
            return false;
        }
        return Find(Other);
        
    }
    private bool Find(GameObject Other)
    {
        bool bFoundActor = false;
        if (EnemiesInRange.Length > 0)
        {
            foreach (Collider Actor in EnemiesInRange)
            {
                // Destroyed colliders compare equal to null in Unity, so they are skipped.
                if (Actor)
                {
                    if (Actor.gameObject == Other)
                    {
                        bFoundActor = true;
                        break;
                    }
                }
            }
        }
        if (bFoundActor)
        {
            return true;
        } else
        {
            return false;
        }
    }

}
