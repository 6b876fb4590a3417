using System.Collections;
using UnityEngine;

/// <summary>
/// Enemy health, damage, hit effects, death and loot. HealthCurrent starts at HealthMaximum and
/// changes only through ApplyDamage, SetHealth and Kill. It can drop below zero, so readers of
/// GetHealth should expect negative values.
/// </summary>
public class EnemyController : MonoBehaviour, IDamageable
{
    /// <summary>
    ///private variables
    /// </summary>
    private Material baseMaterial;
    private Color32 baseColor;
    [Tooltip(
        "This is the maximum allowed health for this character to have."
    )]
    [SerializeField][Range(15, 8500)]
    private float HealthMaximum;
    private float HealthCurrent;
    [Tooltip(
        "This is the speed the character will walk at."
    )]
    [SerializeField][Range(0, 15)]
    private float Speed;
    [Tooltip(
        "This is the distance at which the enemy will start attacking the player and stop chasing, if they are chasing."
    )]
    [SerializeField][Range(1, 50)]
    private float AttackRange;
    [Tooltip(
        "This is the distance at which the enemy will be forced to stop attacking and start chasing if they are not already."
    )]
    [SerializeField][Range(1, 100)]
    private float StopAttackRange;
    [Tooltip(
        "This is the distance at which the enemy will try to flee from the player."
    )]
    [SerializeField][Range(1, 100)]
    private float DangerCloseRange;
    [Tooltip(
        "This is the scalar to make enemies have more health than the base."
    )]
    public float DifficultyScalar;
    private bool bStunned;
    [Tooltip(
        "This is the Particle System that appears when this character initially spawns."
    )]
    [SerializeField]
    private GameObject SpawnFX;
    [Tooltip(
        "This is the Particle System that appears when a shot is landed on this character."
    )]
    [SerializeField]
    private GameObject HitFX;
    [Tooltip(
        "This is the Particle System that appears when this character perishes."
    )]
    [SerializeField]
    private GameObject DeathFX;
    [Tooltip(
        "This is the Particle System that appears when this character perishes after the main DeathFX."
    )]
    [SerializeField]
    private GameObject DeathFxSecondary;
    [Tooltip(
        "This is the Sound that plays on death."
    )]
    [SerializeField]
    private AudioClip DeathSound;
    private string dSoundString;
    [Tooltip(
        "Checking this will make the EnemyController skip its kill check in favor of a custom one in their AIBehavior script."
    )]
    [SerializeField]
    private bool ForceAIKill;
    private GameObject ActiveTarget;
    private bool bAttacking;
    private bool bEnableDamage;
    [SerializeField]
    private bool bLifetimeDamage;
    /// <summary>
    ///public variables
    /// </summary>
    [System.NonSerialized]
    public bool bDead;
    private UnityEngine.AI.NavMeshAgent Navigation;
    // Loot Variables
    [Range(0, 100)]
    [SerializeField]
    private int HeartChance;

    [SerializeField]
    private GameObject PickupHeart;

    [Range(0, 100)]
    [SerializeField]
    private int DiamondChance;

    [SerializeField]
    private GameObject PickupDiamond;

    [Range(0, 100)]
    [SerializeField]
    private int StarChance;

    [SerializeField]
    private GameObject PickupStar;

    private void Start()
    {
        // Renderer.material returns this renderer's own material instance, so recoloring this
        // enemy does not recolor others that share the asset. The instance and its color are kept
        // so CollideFlash can restore them.
        baseMaterial = gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material;
        if (gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.HasProperty("_Color"))
        {
            baseColor = gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.color;
        }
        // The Player is looked up once at spawn. If nothing is tagged Player, ActiveTarget stays
        // null and InstigateDamageToPlayerController does nothing.
        ActiveTarget = GameObject.FindWithTag("Player");
        // DeathSound must be assigned, because AudioManager plays clips by their name.
        dSoundString = DeathSound.name;

        HealthCurrent = HealthMaximum;
        // A zero means the field was left unset, and a default is used instead, before Navigation
        // reads Speed and AttackRange below.
        if (Speed == 0) { Speed = 5; }
        if (DifficultyScalar == 0) { DifficultyScalar = 1; }
        if (AttackRange == 0) { AttackRange = 5; }
        if (StopAttackRange == 0) { StopAttackRange = 10; }
        Navigation = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        // The agent halts at AttackRange, so chasing ends where attacking begins.
        Navigation.stoppingDistance = AttackRange;
        Navigation.speed = Speed;


        bEnableDamage = true;

        // SpawnFX is parented to the enemy, so it follows the enemy and is destroyed with it.
        Instantiate(SpawnFX, gameObject.transform);
    }
    /// <summary>
    /// Stops physics for specific Duration chosen.
    /// </summary>
    /// <param name="Duration"></param>
    private void Delay(float Duration)
    {
        StartCoroutine(WaitForCo(Duration));
    }
    /// <summary>
    /// Overwritten WaitForSeconds to prevent Time.deltaTime being pasued for the game. The stun
    /// ends once the wait is over.
    /// </summary>
    /// <param name="Duration"></param>
    /// <returns></returns>
    private IEnumerator WaitForCo(float Duration)
    {
        yield return new WaitForSeconds(Duration);
        bStunned = false;
    }
    /// <summary>
    /// The duration of time the target will stay stunned.
    /// </summary>
    /// <param name="Duration"></param>
    public void Stun(float Duration)
    {
        bStunned = true;
        Delay(Duration);
    }
    /// <summary>
    /// Handles loot dropped on death.
    /// </summary>
    public void Death()
    {
        // LootTable never yields before it spawns a pickup, so the drop happens inside
        // StartCoroutine, before Destroy takes effect.
        StartCoroutine(LootTable());
        Destroy(gameObject);
    }
    /// <summary>
    /// Enables and Disables Damage from External Sources.
    /// </summary>
    /// <param name="State"></param>
    /// <returns></returns>
    public bool SetEnableDamage(bool State)
    {
        bEnableDamage = State;
        return bEnableDamage;
    }
    /// <summary>
    ///Gets the Target the AI is actively going after
    /// </summary>
    /// <returns></returns>
    public GameObject GetTarget()
    {
        return ActiveTarget;
    }
    /// <summary>
    /// Gets the attacking range for the AI
    /// </summary>
    /// <returns></returns>
    public float GetAttackRange()
    {
        return AttackRange;
    }
    /// <summary>
    /// Gets the stop attacking range for the AI
    /// </summary>
    /// <returns></returns>
    public float GetStopAttackRange()
    {
        return StopAttackRange;
    }
    /// <summary>
    /// Gets the danger close range for the AI
    /// </summary>
    /// <returns></returns>
    public float GetDangerCloseRange()
    {
        return DangerCloseRange;
    }
    public void SetAttacking(bool Attack)
    {
        bAttacking = Attack;
    }
    public bool GetAttacking()
    {
        return bAttacking;
    }
    public float GetHealth()
    {
        return HealthCurrent;
    }

    public float GetMaxHealth()
    {
        return HealthMaximum;
    }
    /// <summary>
    /// Sets the health with a substituted value.
    /// </summary>
    /// <param name="Health"></param>
    /// <returns></returns>
    public float SetHealth(float Health)
    {
        HealthCurrent = Health;
        return HealthCurrent;
    }
    /// <summary>
    /// Gets the NavMesh of this AI
    /// </summary>
    /// <returns></returns>
    public UnityEngine.AI.NavMeshAgent GetNavigation()
    {
        return Navigation;
    }
    /// <summary>
    /// Gets the stun status of this actor.
    /// </summary>
    /// <returns></returns>
    public bool GetStunned()
    {
        return bStunned;
    }
    /// <summary>
    /// Gets the base speed for this actor.
    /// </summary>
    /// <returns></returns>
    public float GetBaseSpeed()
    {
        return Speed;
    }
    /// <summary>
    /// Extended Navigation to desired Vector3 or GameObject.
    /// </summary>
    /// <param name="Target"></param>
    /// <returns></returns>
    public IEnumerator AIMoveTo(GameObject Target)
    {
        Navigation.SetDestination(Target.transform.position);
        yield break;
    }
    /// <summary>
    /// Retreats away from desired location at the current gameObject instantiation.
    /// </summary>
    /// <param name="Target"></param>
    /// <returns></returns>
    public IEnumerator AIMoveFrom(GameObject Target)
    {
        // Goal_Offset is not normalized, so the retreat distance scales with the current
        // separation. At 3 units apart, the destination lies 15 units further out, 18 from the
        // target.
        Vector3 Goal_Offset = (transform.position - Target.transform.position); // New Vector3 calculation for direction.
        Vector3 Destination = (transform.position + (Goal_Offset * 5));
        Navigation.SetDestination(Destination);
        yield break;
    }
    /// <summary>
    /// Implementations of IDamageable.
    /// </summary>
    /// <param name="Damage"></param>
    /// <param name="Source"></param>
    /// <param name="DType"></param>
    /// <returns></returns>
    public float ApplyDamage(float Damage, GameObject Source, DamageType DType = DamageType.Physical)
    {
        // Damage lands only when bEnableDamage and bLifetimeDamage are both true. Otherwise
        // nothing changes and 0 is returned. Damage is not clamped to the remaining health.
        if (bEnableDamage && bLifetimeDamage == true)
        {
            HealthCurrent = HealthCurrent - Damage;
            StartCoroutine("CollideFlash");

            // This runs after the subtraction, so the death check sees the new health.
            AnyDamage(Damage, Source, DType);
            return Damage;
        }

        return 0;
    }
    /// <summary>
    /// Ensures this actor will kill and set properties for output if not AI is handled based.
    /// </summary>
    /// <param name="Damage"></param>
    /// <param name="Source"></param>
    /// <param name="DType"></param>
    public void AnyDamage(float Damage, GameObject Source, DamageType DType)
    {
        // bDead stops a second kill when more hits arrive in the same frame.
        if (HealthCurrent <= 0 && bDead == false)
        {
            // Destroy is deferred to the end of the frame, so Kill below still finds this Canvas.
            Destroy(gameObject.transform.GetComponentInChildren<Canvas>().gameObject);
            Kill();
        }
        else if (bDead == false)
        {

            Instantiate(HitFX.gameObject,
             new Vector3(
              gameObject.transform.position.x,
              gameObject.transform.position.y + 1.25f,
              gameObject.transform.position.z),
               Quaternion.identity);
        }

        // && binds tighter than ||, so each damage type is paired with its own chance.
        // Random.value lies in [0, 1], so a chance of 1 always triggers. An ElementalDamage
        // component must be present whenever an Earth, Water or Fire hit arrives.
        if (DType == DamageType.Earth && Random.value <= gameObject.GetComponent<ElementalDamage>().ElectricBoost
            || DType == DamageType.Water && Random.value <= gameObject.GetComponent<ElementalDamage>().AcidBoost
            || DType == DamageType.Fire && Random.value <= gameObject.GetComponent<ElementalDamage>().FireBoost)
        {
            gameObject.GetComponent<ElementalDamage>().ApplyDamage(Damage, Source, DType);
        }
    }
    /// <summary>
    /// Directly kill this actor.
    /// </summary>
    public void Kill()
    {
        // The health bar is removed before the death effects.
        if (gameObject.transform.GetComponentInChildren<Canvas>().gameObject)
        {
            Destroy(gameObject.transform.GetComponentInChildren<Canvas>().gameObject); //Kill off healthbar.
        }
        HealthCurrent = 0;
        // bDead is set before Death, so damage reaching this object afterwards skips the kill
        // path.
        bDead = true;
        FindObjectOfType<AudioManager>().Play(dSoundString);
        if (DeathFX)
        {
            Instantiate(DeathFX, gameObject.transform.position, Quaternion.identity);
        }

        if (DeathFxSecondary)
        {
            Instantiate(DeathFxSecondary, gameObject.transform.position, Quaternion.identity);
        }

        //This will cause Death() to scale on the AIController if the type has an override. Or if any Actor has a singular override would not call it either.
        // This is so it doesn't occur on AI and destroy too early.
        if (!ForceAIKill)
        {
            Death();
        }

    }
    /// <summary>
    /// This does nothing when no Player was found at spawn.
    /// </summary>
    public void InstigateDamageToPlayerController(float Damage, GameObject Source, DamageType DType = DamageType.Physical)
    {
        if (ActiveTarget)
        {
            ActiveTarget.GetComponent<PlayerController>().ApplyDamage(Damage, Source, DType);
        }
    }

    /// <summary>
    /// The victim is pushed along this enemy's facing, not away from the point of contact. The
    /// speed value is the distance of this single Move call.
    /// </summary>
    public void Knockback(GameObject victim, float speed)
    {

        Vector3 direction = this.transform.forward;
        victim.GetComponent<CharacterController>().Move(direction * speed);
    }
    IEnumerator CollideFlash()
    {
        // The flash colours a copy, so baseMaterial keeps its own colour.
        gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material = new Material(baseMaterial);
        gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.yellow;

        yield return new WaitForSeconds(0.1f);

        gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.red;
        yield return new WaitForSeconds(0.1f);
        gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material = baseMaterial;
        if (gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.HasProperty("_Color"))
        {
            gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.color = baseColor;
        }
        else
        {
            gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.white;
        }


    }
    /// <summary>
    /// At most one pickup drops. Diamond is tested first, then Star, then Heart, so the chances are
    /// cumulative thresholds, not separate odds. With 10, 30 and 50, rolls 0–9 give a diamond
    /// (10%), 10–29 a star (20%) and 30–49 a heart (20%). A missing prefab lets the next larger
    /// threshold take the roll.
    /// </summary>
    IEnumerator LootTable()
    {
        // The int overload returns 0 to 99, so a chance of 0 never drops and 100 always does.
        float lootChance = Random.Range(0, 100);

        if(lootChance < DiamondChance && PickupDiamond)
        {
            Instantiate(PickupDiamond, transform.position, transform.rotation);
            yield break;
        }
        else if(lootChance < StarChance && PickupStar)
        {
            Instantiate(PickupStar, transform.position, transform.rotation);
            yield break;
        }
        else if(lootChance < HeartChance && PickupHeart)
        {
            Instantiate(PickupHeart, transform.position, transform.rotation);
            yield break;
        }
    }

}
