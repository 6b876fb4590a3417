/*
 * Runs a boss that starts hidden and then cycles through stages. Lure plays looping music, turns
 * off damage to the boss and fades the music with player distance until the player comes close
 * with the boss lit by the flashlight. StartFight then plays the pop-out animation and sounds
 * once, and Update starts a single Rotation coroutine that never ends. Rotation steps through four
 * stages indexed by iterations, matching AudioSource clips to animator states, while NextIteration
 * moves the stage on and spawns goons or drains the flashlight. Flags such as notLuring,
 * notStarted and notCharging stop a phase from starting twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIBehavior_Jack : MonoBehaviour
{

    /// <summary>
    /// Start replaces the inspector values of this and PopDistance with 12 and 8.
    /// </summary>
    [SerializeField] private float LureDistance;
    [SerializeField] private float PopDistance;
    [SerializeField] private float LureFadeTime;
    [SerializeField] private float ChargeDamage;
    [SerializeField] private float ChargeRange;
    [SerializeField] private float ChargeSpeed;
    [SerializeField] private float ChargeRate;
    [SerializeField] private float RecoveryTime;
    [SerializeField] private float StunTime;
    [SerializeField] private GameObject EnemySpawn_0;
    [SerializeField] private GameObject EnemySpawn_1;
    [SerializeField] private GameObject EnemySpawn_2;
    /// <summary>
    /// Indexed 0 to 4 by Action and by the Rotation stages, so at least five clips are needed.
    /// </summary>
    [SerializeField] private AudioClip[] Sounds;

    /// <summary>
    /// Stage names for iterations; values 0 to 3 match the cases in Rotation.
    /// </summary>
    enum iterationsName : int { jmusic, jappearance, laugh01, dslam }
    /// <summary>
    /// Compared with the layer-0 state's shortNameHash, so each string must be a state's short
    /// name.
    /// </summary>
    int jackmusic = Animator.StringToHash("Box Handle");
    int giggle = Animator.StringToHash("Char - Seek");
    int cackle = Animator.StringToHash("Char - Appearance");
    int slam = Animator.StringToHash("Char / Box - End");

    private Animator JackAnimator;
    private LineRenderer SlowBeam;
    private EnemyController Controller;
    private PlayerController Player;
    private AudioManager Audio;
    private AudioSource AudioSource;
    private FlashlightController Flashlight;
    private Canvas UI;

    private bool notActive = true;
    private bool notStarted = true;
    private bool notLuring = true;
    private bool notSpawning = true;
    /// <summary>
    /// Cleared by ReadyCharge and set again when NextIteration enters stage 1.
    /// </summary>
    private bool notCharging = true;
    private bool notSapping = true;

    private States AIState; 
    private GameObject CollidingObject;
    private GameObject Collision;
    private Vector3 Destination;
    /// <summary>
    /// Current Rotation stage; the dslam stage sets it back to 0.
    /// </summary>
    private int iterations;
    private float timeSinceCharge;
    private float chargeTimer;

    /// <summary>
    /// Update checks Rotation_Routine for null, so Rotation is started only once.
    /// </summary>
    IEnumerator Lure_Routine;
    IEnumerator StartFight_Routine;
    IEnumerator Rotation_Routine;
    IEnumerator Action_Routine;
    IEnumerator NextIteration_Routine;
    IEnumerator SpawnGoons_Routine;
    IEnumerator ReadyCharge_Routine;
    IEnumerator Charge_Routine;
    IEnumerator FinishCharge_Routine;
    IEnumerator StartSappingPlayer_Routine;
    IEnumerator StopSappingPlayer_Routine;

    void Awake()
    {
        Audio = FindObjectOfType<AudioManager>();
        AudioSource = GetComponent<AudioSource>();
    }

    // Start is called before the first frame update
    void Start()
    {
        Controller = GetComponent<EnemyController>();
        JackAnimator = GetComponent<Animator>();
        SlowBeam = GetComponent<LineRenderer>();
        // Needs an object tagged Player with a PlayerController and a FlashlightController among
        // its children.
        Flashlight = GameObject.FindWithTag("Player").GetComponentInChildren<FlashlightController>();
        Player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        UI = GetComponentInChildren<Canvas>();
        LureDistance = 12;
        PopDistance = 8;
        // The boss's canvas stays hidden until Lure reveals the boss.
        UI.enabled = false;
        ResetAnimator();
    }

    // Update is called once per frame
    void Update()
    {
        // Read by Charge as its timeout.
        chargeTimer += Time.deltaTime;
	// While no AudioManager is found, the lookup is repeated every frame.
	if (!Audio)
	{
	    Audio = FindObjectOfType<AudioManager>();
	}
        // Each branch fires once. Lure clears notLuring before its first yield, StartFight clears
        // notStarted, and Rotation_Routine stays set, so later frames do nothing here.
        if (notActive == true && notLuring == true)
        {
            StartCoroutine(Lure());
        }
        else if (notStarted == true && notActive == false)
        {
            StartCoroutine(StartFight());
        }
        else if (notStarted == false && notActive == false && Rotation_Routine == null)
        {
            Rotation_Routine = Rotation();
            StartCoroutine(Rotation_Routine);
        }
    }

    void ResetAnimator()
    {
        JackAnimator.SetBool("WindUp", false);
        JackAnimator.SetBool("PopOut", false);
        JackAnimator.SetBool("Look", false);
        JackAnimator.SetBool("Idle", false);
        JackAnimator.SetBool("Turtle", false);
        JackAnimator.SetBool("Dead", false);
    }

    bool IsInFlashlight()
    {
        return Player.IsInFlashlight(gameObject);
    }

    private void OnCollisionEnter(Collision collision)
    {
        CollidingObject = collision.gameObject;
    }

    void OnCollisionExit(Collision collision)
    {
        CollidingObject = null;
    }

    #region IEnumerators
    
    IEnumerator Lure()
    {
        // notFading and notGaining alternate, so FadeOut and FadeIn are called once for each
        // crossing of LureDistance and not on every 0.1 s tick.
        bool notFading = true;
        bool notGaining = true;
	bool notPlayed = true;
	notLuring = false;
	Audio.ChangeLoop("jackMusic", true);	
	Audio.PlayMusic("jackMusic");
	Controller.SetEnableDamage(false);
	// Nothing happens until the player has once been within LureDistance with the boss lit.
	yield return new WaitUntil(() => Vector3.Distance(transform.position, Player.transform.position) <= LureDistance && IsInFlashlight());
        while (notActive == true)
        {
            if (Vector3.Distance(transform.position, Player.transform.position) <= LureDistance && notFading == true)
            {
                notFading = false;
                notGaining = true;
		Audio.FadeOut("jackMusic", LureFadeTime);
            }
            else if (Vector3.Distance(transform.position, Player.transform.position) > LureDistance && notGaining == true)
            {
                notGaining = false;
                notFading = true;
		Audio.FadeIn("jackMusic", LureFadeTime, PlayerPrefs.GetFloat("MusicVolume"));
		// The giggle plays at most once: the first time the player is beyond LureDistance while
		// the boss is unlit.
		if (!IsInFlashlight() == true && notPlayed == true)
		{
		Audio.Play("jackGiggle");
		notPlayed = false;
		}
            }

            // Example with the Start values: the player must have backed out past 12 m while the
            // boss was unlit, then come within 8 m with it lit.
            if(Vector3.Distance(transform.position, Player.transform.position) <= PopDistance && IsInFlashlight() == true && notPlayed == false)
            {
                notActive = false;
                UI.enabled = true;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator StartFight()
    {
        notStarted = false;
        ResetAnimator();
        JackAnimator.SetBool("PopOut", true);
        yield return new WaitForSeconds(0.1f);
        transform.LookAt(Player.transform);
	Audio.Play("jackSlam");
	yield return new WaitForSeconds(0.1f);
	Audio.Play("jackCackle");

    }

    /// <summary>
    /// Loops forever; each pass handles one stage and then waits a frame, so a stage whose audio or
    /// animator condition is not met is tried again next frame.
    /// </summary>
    IEnumerator Rotation()
    {
        while (true)
        {
            switch (iterations)
            {
                case (int)iterationsName.jmusic:
                // When Action leaves stage 0, this case still checks notCharging, which
                // NextIteration has just set to true.
                yield return StartCoroutine(Action(JackAnimator, jackmusic));
                if (notCharging == true)
                {
                    yield return StartCoroutine(ReadyCharge());
                }
                break;
                case (int)iterationsName.jappearance:
		if (!GetComponent<AudioSource>().isPlaying)
		{
                    // Sounds[1] is replaced by Sounds[2] after 0.2 s, then the stage advances.
                    AudioSource.clip = Sounds[1];
                    GetComponent<AudioSource>().Play();
		    yield return new WaitForSeconds(0.2f);
		    AudioSource.clip = Sounds[2];
                    GetComponent<AudioSource>().Play();
                    yield return StartCoroutine(NextIteration());
		}
                break;
                case (int)iterationsName.laugh01:
		if (!GetComponent<AudioSource>().isPlaying)
		{
                    if (JackAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == giggle)
                    {
		        // The clip is assigned before the 1.2 s wait and played after it.
		        AudioSource.clip = Sounds[3];
		        yield return new WaitForSeconds(1.2f);
                        GetComponent<AudioSource>().Play();
                        yield return StartCoroutine(NextIteration());
                    }
                }
		break;
                case (int)iterationsName.dslam:
		if (!GetComponent<AudioSource>().isPlaying)
		{
                    if (JackAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == slam)
                    {
			AudioSource.clip = Sounds[4];
			GetComponent<AudioSource>().Play();
			yield return new WaitForSeconds(0.6f);
			AudioSource.clip = Sounds[1];
			GetComponent<AudioSource>().Play();
			yield return new WaitForSeconds(0.5f);
			// Goes back to stage 0 directly, without NextIteration, so no spawn or drain happens
			// on this step.
			iterations = 0;
                    }
		}
                break;
                default:
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Plays Sounds[iterations] while the animator is in the given state and nothing is sounding.
    /// Once the animator has left that state, it stops the audio and advances the stage.
    /// </summary>
    IEnumerator Action(Animator _jackAnimator, int stateHash)
    {
        if (_jackAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == stateHash && !GetComponent<AudioSource>().isPlaying)
        {
            AudioSource.clip = Sounds[iterations];
            GetComponent<AudioSource>().Play();
        }

        if (_jackAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != stateHash)
        {
	    GetComponent<AudioSource>().Stop();
            yield return StartCoroutine(NextIteration());
        }
    }

    /// <summary>
    /// Entering stage 1 sets notCharging again and spawns goon set 0 unless notSpawning is false.
    /// Entering stage 2 sets notSpawning again and waits out the 5 s flashlight drain.
    /// </summary>
    IEnumerator NextIteration()
    {
        iterations += 1;
        if (iterations == 1)
        {
            notCharging = true;
            if (notSpawning == true)
            {
                yield return StartCoroutine(SpawnGoons(0));
            }
        }
        if (iterations == 2)
        {
            notSpawning = true;
            yield return StartCoroutine(StartSappingPlayer());
        }
        yield return null;
    }

    /// <summary>
    /// The prefab is made a child of the boss; a set outside 0 to 2 spawns nothing but still sets
    /// notSpawning to false.
    /// </summary>
    IEnumerator SpawnGoons(int set)
    {
        notSpawning = false;
        switch (set)
        {
            case 0:
                Instantiate(EnemySpawn_0, transform);
                break;
            case 1:
                Instantiate(EnemySpawn_1, transform);
                break;
            case 2:
                Instantiate(EnemySpawn_2, transform);
                break;
        }
        yield return null;
    }

    IEnumerator ReadyCharge()
    {
        notCharging = false;
        chargeTimer = 0;
        timeSinceCharge = 0;
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
        Controller.GetNavigation().speed = 0;
        // The run aims at the target's position after a random 0.5 to 1 s pause.
        Destination = Controller.GetTarget().transform.position; 
        yield return StartCoroutine(Charge());
    }

    IEnumerator Charge()
    {
        Controller.GetNavigation().speed = ChargeSpeed; 
        Controller.GetNavigation().SetDestination(Destination); 
        // The timeout is re-rolled each frame the condition is checked, between 2.8 and 4.85
        // seconds. chargeTimer is reset in ReadyCharge and advanced in Update.
        yield return new WaitUntil(() => CollidingObject || chargeTimer >= Random.Range(2.8f, 4.85f));
        if (CollidingObject && CollidingObject.CompareTag("Player"))
        {
	    Controller.InstigateDamageToPlayerController(ChargeDamage, this.gameObject, DamageType.Earth);
	    // Pushes the player's CharacterController 3 units along the boss's facing.
	    Controller.GetTarget().GetComponent<CharacterController>().Move(this.gameObject.transform.forward * 3f);
        }
        else if (CollidingObject && CollidingObject.CompareTag("Obstacle"))
        {
            CollidingObject.GetComponent<ExplosiveBarrel>().ApplyDamage(ChargeDamage, this.gameObject, DamageType.Earth);
        }

        Controller.GetNavigation().isStopped = true; 
        Controller.GetNavigation().speed = 0; 
        yield return StartCoroutine(FinishCharge());
    }

    IEnumerator FinishCharge()
    {
        // Restores the base speed; notCharging stays false until NextIteration enters stage 1.
        Controller.GetNavigation().speed = Controller.GetBaseSpeed();
        Controller.GetNavigation().isStopped = false; 
        yield return null;
    }

    /// <summary>
    /// Adds 5 to DecaySpeed for 5 s, and StopSappingPlayer subtracts the same 5, so the pair leaves
    /// DecaySpeed as it found it.
    /// </summary>
    IEnumerator StartSappingPlayer()
    {
        notSapping = false;
        Flashlight.spooked = true; 
        Flashlight.DecaySpeed += 5; 
        yield return new WaitForSeconds(5f);
        yield return StartCoroutine(StopSappingPlayer());
    }

    IEnumerator StopSappingPlayer()
    {
        Flashlight.DecaySpeed -= 5; 
        Flashlight.spooked = false; 
        notSapping = true; 
        yield break;
    }
    #endregion
}
