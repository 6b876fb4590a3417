using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// This is the class that controls the player's actions their basic statistics etc.
/// </summary>
[RequireComponent(typeof(CharacterController))]


public class PlayerController : MonoBehaviour, IDamageable
{
    // Movement & Physics
    private Vector3 MoveDirection = Vector3.zero;

    /// <summary>
    /// Health regenerates after HealthRechargeDelay seconds without damage, at HealthRechargeRate
    /// per second, up to MaximumHealth.
    /// </summary>
    public float CurrentHealth;
    [Header("Statistics")]
    [SerializeField] public float MaximumHealth;
    [Tooltip("This is the amount of time before the Player's health begins to regenerate.")]
    [SerializeField] private float HealthRechargeDelay;
    [Tooltip("This is the rate at which the player regains health. Setting of 1 is 1 health per second. This is HP gain per second.")]
    [SerializeField] private float HealthRechargeRate;
    [Tooltip("This is the lerp speed when a player turns using a controller joystick.")]
    [SerializeField] [Range(4f, 8f)] public float BaseSpeed;
    public float Speed;
    [Header("Movement")]
    
    [Range(0.1f, 0.5f)] [SerializeField] private float RotationSpeed;
    
    [Header("Physics")]
    [SerializeField] private bool bEnableGravity;
    [SerializeField] private float Gravity;
    [Tooltip("This is the height from the ground that gravity will ignore moving the player.")]
    [SerializeField] private float GravityIgnorance;

    [Header("Miscellaneous")]
    [SerializeField] public Camera PlayerCamera;
    [SerializeField] private AudioClip HealthChargeSFX;
    string clipString;
    [SerializeField] private ParticleSystem HitFX;
    
    [Header("Miscellaneous")]
    [SerializeField] private ParticleSystem FootstepVFX;

    [HideInInspector] public float BaseHealth;
    [HideInInspector] public float BaseRechargeDelay;
    [HideInInspector] public float BaseRechargeRate;

    private Vector3 startMarker;
    private Vector3 endMarker;
    private float startTime;
    private float journeyLength;
    private bool RechargingHealth;

    private Vector2 LastMousePosition;
    private Vector3 LastMouse3D;
    
    private CharacterController CharController;
    private Animator PlayerAnimator;

    private bool bAllowRotation;

    private bool bAllowInput;
    private bool bMouseUsed;
    private bool bImmune;
    private float TimeSinceHurt;
    public List<int> CompletedLevels;
    [HideInInspector] public PersistentController SaveData;
    [HideInInspector] public  Difficulty DifficultySetting;
    // Use this for initialization
    void Start ()
    {
        // Replaced by the saved list once LoadSaveData runs, if a save exists.
        CompletedLevels = new List<int>();

        clipString = HealthChargeSFX.name;
        LastMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y); // Sets Mouse Positions
        CharController = GetComponent<CharacterController>();
        PlayerAnimator = GetComponent<Animator>();
        CurrentHealth = MaximumHealth;
        bAllowRotation = true;
        bAllowInput = true;
        bMouseUsed = false;
        TimeSinceHurt = 0f;
        RechargingHealth = false;
        bImmune = false;
        // Zero values left in the inspector fall back to a speed of 4 and a health of 100.
        if(BaseSpeed == 0f)
        {
            BaseSpeed = 4f;
        }

        Speed = BaseSpeed;

        if(MaximumHealth == 0f)
        {
            MaximumHealth = 100f;
            CurrentHealth = MaximumHealth;
        }

        // The Base* values capture the inspector stats before loading, which applies any saved
        // difficulty at once when the save object already exists.
        BaseHealth = MaximumHealth;
        BaseRechargeDelay = HealthRechargeDelay;
        BaseRechargeRate = HealthRechargeRate;
        LoadGame();
    }

    /// <summary>
    /// Undoes ChangeDifficulty's scaling, using the stats captured in Start.
    /// </summary>
    public void ResetDifficultySettings()
    {
        MaximumHealth = BaseHealth;
        HealthRechargeDelay = BaseRechargeDelay;
        HealthRechargeRate = BaseRechargeRate;
    }

    /// <summary>
    /// This function is hidden behind a proxy to ensure execution order.
    /// </summary>
    public void LoadGame()
    {
        StartCoroutine("LoadSaveData");
    }

    public void SaveGame()
    {
        StartCoroutine("StartSaveData");
    }

    IEnumerator LoadSaveData()
    {
        // Waits for the persistent save object, which may not exist yet in this frame.
        yield return new WaitUntil(() => GameObject.FindWithTag("SaveData"));
        SaveData = GameObject.FindWithTag("SaveData").GetComponent<PersistentController>();
        SaveData.LoadGame();
        SaveData.PlayerSpawn();
    }

    IEnumerator StartSaveData()
    {
        yield return new WaitUntil(() => GameObject.FindWithTag("SaveData"));
        SaveData = GameObject.FindWithTag("SaveData").GetComponent<PersistentController>();
        SaveData.SaveGame();
    }

    
    // Update is called once per frame
    void Update ()
    {
        Vector2 Current = new Vector2(Input.mousePosition.x, Input.mousePosition.y); // sets current mouse values.

        if (LastMousePosition != Current) // Vector2 check for each value.
        {
            LastMouse3D = Input.mousePosition; // sets 3D storage if used
            bMouseUsed = true; // Sets our mouse as used.
            LastMousePosition = Current; // now is sets last position to current.
        }
        else
        {
            bMouseUsed = false;
        }

        MoveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")); //Gets the horizontal/vertical movement axes.
                                                                                                // NOTE: We place them in the X and Z axis, as Y is the height/up/down axis.

        if (bEnableGravity)
        {
            RaycastHit hit;
            // Gravity applies only when nothing is within GravityIgnorance units straight below
            // the player's pivot.
            Physics.Linecast(gameObject.transform.position, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - GravityIgnorance, gameObject.transform.position.z), out hit); // Checks if they are touching ground.

            if (!hit.collider)
            {
                // Only the current frame's fall is added, since MoveDirection is rebuilt every
                // frame.
                MoveDirection.y -= Gravity * Time.deltaTime; // If not a hit with the ground, bring down.
            }


        }

       if (bAllowInput)
        {
        // Normalizing also scales analogue stick input to full speed and removes the vertical
        // gravity component's share. Diagonal input moves at Speed instead of about 1.41 times
        // Speed.
        CharController.Move(MoveDirection.normalized * Speed * Time.deltaTime); // apparently the .move function is probably the best method to do movement.
        // normalized keeps the velocity the same, even when moving diagonal (speed normally increases if not.)

        PlayerAnimator.SetFloat("XSpeed", CharController.velocity.x);
        PlayerAnimator.SetFloat("YSpeed", CharController.velocity.z);
        }
       else
        {
            // Calls Move with zero so the controller's velocity reads 0 for the animator.
            CharController.Move(Vector3.zero);
            PlayerAnimator.SetFloat("XSpeed", 0f);
            PlayerAnimator.SetFloat("YSpeed", 0f);
        }
        
        // Mouse aiming wins only on frames where the mouse moved. Otherwise the right stick aims.
        if (bAllowRotation && bMouseUsed)
        {
            // We define the distance vector by just solving for camera's height to player's height.
            float distance = PlayerCamera.transform.position.y - gameObject.transform.position.y;

            // We then take the last/most recent mouse location, and convert it to world space.
            Vector3 mouse3D = PlayerCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance));

            Vector3 mouse3DLook = new Vector3(mouse3D.x, gameObject.transform.position.y, mouse3D.z);

            // We then look in that direction. No setting of the X/Z axis, or delta time is required since we're explicitly getting the
            // converted world space location and using that as our rotation.
            gameObject.transform.LookAt(mouse3DLook); 
            

        }
        
        else if (bAllowRotation) // If not using mouse/keyboard controls, then it becomes controller controls.
        {
            float stickLookX = Input.GetAxisRaw("Horizontal2"); // These are the axes for the joysticks on a controller.
            float stickLookZ = Input.GetAxisRaw("Vertical2"); // Default is left stick for movement, right for turning.
            
            // A centred stick keeps the last facing instead of turning to look at the player's own
            // position.
            if ((stickLookX != 0f) | (stickLookZ != 0f)) // make sure that we are not zeroing the directionality of the attacks.
            {
                Vector3 stickLook = new Vector3(stickLookX, 0, stickLookZ);
                gameObject.transform.LookAt(stickLook + gameObject.transform.position);
            }
        }

        // health code for the healthbar
        if (CurrentHealth < MaximumHealth)
        {
            // Regeneration never revives the player at zero health. It can pass MaximumHealth by
            // up to one frame's gain.
            if (TimeSinceHurt >= HealthRechargeDelay && CurrentHealth > 0f)
            {
                CurrentHealth += Time.deltaTime * HealthRechargeRate; // Get health to replenish.
            }
        }

        // The recharge sound and the bar colour change fire only on the frame the delay expires.
        if (TimeSinceHurt < HealthRechargeDelay)
        {
            TimeSinceHurt += Time.deltaTime;

            if (TimeSinceHurt >= HealthRechargeDelay)
            {
                FindObjectOfType<AudioManager>().Play(clipString);
                GameObject.FindGameObjectWithTag("Healthbar").GetComponent<HealthBarController>().ChargingColor();
            }
        }
       
        
        // A TimeSinceHurt of exactly 0 is only true on the frame damage was taken.
        if(TimeSinceHurt == 0f || CurrentHealth >= MaximumHealth)
        {
            GameObject.FindGameObjectWithTag("Healthbar").GetComponent<HealthBarController>().NormalColor();
        }

        // The low health state is set every frame at or below 25% of maximum, for example 25 of
        // 100.
        if(CurrentHealth <= MaximumHealth * (.25f))
        {
            GameObject.FindGameObjectWithTag("Healthbar").GetComponent<HealthBarController>().LowHealth();
        }
    }



    public void GiveHealth(float Amount)
    {
        // A heal stops at MaximumHealth. For example, 95 of 100 plus 90 gives 100.
        if (CurrentHealth < MaximumHealth)
        {
            CurrentHealth = Mathf.Min(CurrentHealth + Amount, MaximumHealth);
        }
    }

    public float GetHealth()
    {
        return CurrentHealth;
    }


    public float GetMaxHealth()
    {
        return MaximumHealth;
    }

    /// <summary>
    ///  This function controls the playerController's rotation using the mouse.
    ///  It basically forces mouse usage to control rotation, whilst also forcing other
    ///  methods of controlling rotation - such as keyboard or joysticks, to cease affecting rotation control.
    /// </summary>
    /// <param name="Allow"></param>
    public void SetAllowRotation(bool Allow)
    {
        bAllowRotation = Allow;
    }

    /// <summary>
    /// This function controls the playerController's input. Basically forces no input from most sources,
    /// and instead, is toggled to have no input of any kind.
    /// </summary>
    /// <param name="Allow"></param>
    public void SetAllowInput(bool Allow)
    {
        bAllowInput = Allow;

        Debug.Log("Allow Input: " + bAllowInput.ToString());
    }

    /// <summary>
    /// This function controls if the player can have input.
    /// </summary>
    public bool GetAllowInput()
    {
        return bAllowInput;
    }

    public bool IsInFlashlight(GameObject Other)
    {
        return gameObject.GetComponentInChildren<FlashlightController>().CheckForObject(Other);
    }

    public IEnumerator MakeImmune(float Time)
    {
        bImmune = true;
        yield return new WaitForSeconds(Time);
        bImmune = false;
        // The shield visual shown by the pickup goes with the immunity.
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void StartImmunity()
    {
        StartCoroutine(MakeImmune(5f));
    }

    /// <summary>
    /// Raises BaseSpeed for Time seconds, and the increase is taken back afterwards. Movement reads
    /// Speed, so BaseSpeed changes only show up where Speed is set from it.
    /// </summary>
    public IEnumerator Speedup(float Time)
    {
        float AlterationAmount = 0;

        // The boost is 2, capped so that current velocity plus the boost is at most 8. At velocity
        // 7, the boost is 1.
        if (gameObject.GetComponent<CharacterController>().velocity.magnitude + 2f <= 8)
        {
            AlterationAmount = 2f;
        }
        else
        {
            AlterationAmount = 8f - gameObject.GetComponent<CharacterController>().velocity.magnitude;
        }

        BaseSpeed += AlterationAmount;
        yield return new WaitForSeconds(Time);
        // The same amount is removed, so overlapping boosts unwind correctly.
        BaseSpeed -= AlterationAmount;
    }
    public void StartSpeedup()
    {
        StartCoroutine(Speedup(5f));
    }

    public void SetFinishedTutorial(bool Value)
    {
        SaveData.FinishedTutorial = Value;
        gameObject.GetComponent<OnScreenText>().bShowTutorialTips = !Value;
    }

    public void LevelComplete(int Level)
    {
        if (!CompletedLevels.Contains(Level))
        {
            CompletedLevels.Add(Level);
            SaveGame();
        }
    }

    public void UpdateSpawn(Vector3 Location)
    {
        SaveData.ObjectiveLocation = Location;
        SaveGame();
    }

    public void ChangeDifficulty(Difficulty NewDifficulty)
    {
        DifficultySetting = NewDifficulty;

        // Scales from the current values, so repeated calls compound. With maximum 300 and
        // difficulty 1, health becomes 165, and current health is refilled to that value.
        MaximumHealth = CurrentHealth = MaximumHealth - ((int)DifficultySetting * 135f);
        // The delay is multiplied by (1 + difficulty). At difficulty 1, a delay of 2 becomes 4.
        HealthRechargeDelay += (HealthRechargeDelay * (int)DifficultySetting);
        // The rate is multiplied by (1 - 0.48 × difficulty). At difficulty 1, a rate of 10 becomes
        // 5.2.
        HealthRechargeRate -= (HealthRechargeRate * (int)DifficultySetting * (0.48f));
        SaveGame();
    }

    public float ApplyDamage(float Damage, GameObject Source, DamageType DType = DamageType.Physical)
    {
        if (!bImmune)
        {
            // Health can go negative. AnyDamage treats anything at or below 0 as death.
            CurrentHealth -= Damage;
            AnyDamage(Damage, Source, DType);
            GameObject.FindGameObjectWithTag("Healthbar").GetComponent<HealthBarController>().NormalColor();
            return Damage;
        }
        else
        {
            return 0;
        }
    }

    public void AnyDamage(float Damage, GameObject Source, DamageType DType)
    {
        // Restarts the regeneration delay on every hit.
        TimeSinceHurt = 0f;
        if (CurrentHealth > 0f)
        {
            GameObject.FindGameObjectWithTag("Healthbar").GetComponent<HealthBarController>().NormalColor();
            // The hit effect is removed after 1 second.
            Destroy(Instantiate(HitFX.gameObject, gameObject.transform.position, gameObject.transform.rotation), 1f);
        }
        else
        {
            Kill();
            // Kill deactivates the player first. TriggerScreen still works, because it only uses
            // components on this object.
            gameObject.GetComponent<LossController>().TriggerScreen();
        }

        // Each element rolls separately against its boost chance and only when the type matches.
        // Requires an ElementalDamage component on the player.
        if (
            (
            ((DType == DamageType.Earth) && (UnityEngine.Random.value <= gameObject.GetComponent<ElementalDamage>().ElectricBoost))
            || ((DType == DamageType.Water) && (UnityEngine.Random.value <= gameObject.GetComponent<ElementalDamage>().AcidBoost))
            || ((DType == DamageType.Fire) && (UnityEngine.Random.value <= gameObject.GetComponent<ElementalDamage>().FireBoost))
            )
            )
        {
            gameObject.GetComponent<ElementalDamage>().ApplyDamage(Damage, Source, DType);
        }
    }

    public void Kill()
    {
        // The death is counted and saved before the player is deactivated, directly rather than
        // through a coroutine on this object, which then becomes inactive.
        if (SaveData) { SaveData.DeathCount++; SaveData.SaveGame(); } 

        CurrentHealth = 0f;
        gameObject.SetActive(false);
        Cursor.visible = true;
    }
}
