using System.Collections;
using UnityEngine;

/// <summary>
/// Primary fire ramps damage with FiringTime. Holding the trigger builds heat, and each alternate
/// shot adds heat. Reaching AlternateOverheat starts Cooldown, which blocks both fire modes for
/// CooldownPeriod.
/// </summary>
public class LaserGun : MonoBehaviour, IDamageable
{

    LineRenderer line;

    [Range(0, 1000)]
    public float primaryDamage;
    [Range(0, 1000)]
    public int altDamage;
    [SerializeField]
    private AnimationCurve DamageRamping;
    [Range(0, 2)]
    public float damageScaler;
    [Range(.01f, 10f)]
    public float altRateOfFire;

    [SerializeField]
    public float AlternateOverheat;
    [SerializeField]
    private float AlternateOverheatBoost;
    [SerializeField]
    public float CooldownPeriod;
    [SerializeField]
    private GameObject OverheatVFX;
    [HideInInspector]
    public float actualDamage;

    protected AudioSource gunShot;
    public GameObject Owner;
    public DamageType DType;
    public ParticleSystem particleSystem;
    public ParticleSystem muzzleFlash;

    private WaitForSeconds Wait;
    private RaycastHit hit;
    private Ray ray;
    public float timer;
    public float altTimer;
    public float FiringTime;
    public bool allowInput;
    private bool bCooldown;
    private string primaryFireString;
    private string altFireString;


    // Use this for initialization
    void Start()
    {
        // The primary fire cadence is 0.15 s, about 6.7 shots per second.
        Wait = new WaitForSeconds(0.15f);
        gunShot = GetComponentInParent<AudioSource>();
        line = gameObject.GetComponent<LineRenderer>();
        gameObject.GetComponent<Light>().enabled = false;
        line.enabled = false;
        actualDamage = primaryDamage;
        // Coroutines stop when the object is deactivated, so a cooldown cut short restarts here.
        // Otherwise bCooldown would stay true.
        if(bCooldown)
        {
            StartCoroutine("Cooldown");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The beam end is updated every frame while input is allowed, so it tracks aim even
        // between shots.
        allowInput = FindObjectOfType<PlayerController>().GetAllowInput();
        if (allowInput)
        {
            ray = new Ray(transform.position, transform.forward);
            line.SetPosition(0, ray.origin);

            if (Physics.Raycast(ray, out hit, 100))
            {
                line.SetPosition(1, hit.point);
            }
            else
            {
                line.SetPosition(1, ray.GetPoint(100));
            }
            AltFire();
            if (Input.GetButton("Fire1"))
            {
                FiringTime += Time.deltaTime;
                
            }
            else
            {
                // Heat drains three times faster than it builds. Two seconds of firing clear in
                // about 0.67 s.
                if (FiringTime > 0)
                {
                    FiringTime -= Time.deltaTime * 3;
                    
                }
            }
            if (FiringTime >= AlternateOverheat)
            {
                if (!bCooldown)
                {
                    StartCoroutine("Cooldown");
                }
            }
        }
    }
    /// <summary>
    /// On each enable, the firing loop restarts and the fields are reset through Start.
    /// </summary>
    public void OnEnable()
    {
        Start();
        StartCoroutine("Fire");
        
    }
    IEnumerator Fire()
    {
        while (isActiveAndEnabled)
        {
            // If the player has pressed the fire button and it's time to fire...
            while (Input.GetButton("Fire1") && !bCooldown)
            {
                Instantiate(muzzleFlash, transform.position, transform.rotation);
                GameObject.FindWithTag("Player").GetComponent<PlayerController>().PlayerCamera.GetComponent<CameraShake>().ScreenShake(1,0.1f,.02f,0,0.05f,0.2f,0.08f,0.2f,1f,1f);
                // ... enable the line renderer...

                ray = new Ray(transform.position, transform.forward);
                line.enabled = true;
                GetComponent<Light>().enabled = true;

                // Set the start position for the ray renderer.
                line.SetPosition(0, ray.origin);

                // Perform the raycast and if it hits something...
                if (Physics.Raycast(ray, out hit, 100))
                {
                    // ... set the second position of the line renderer to the point the raycast hit.
                    line.SetPosition(1, hit.point);

                    // damageScaler is replaced on every hit, so its inspector value does not
                    // survive the first shot.
                    damageScaler = DamageRamping.Evaluate(FiringTime);
                    actualDamage = primaryDamage * damageScaler;
                    // Enemy
                    if (hit.rigidbody && this.gameObject && hit.rigidbody.tag == "Enemy")
                    {
                        // Hits are matched through the hit Rigidbody's tag, so targets need a
                        // Rigidbody on the tagged object.
                        hit.rigidbody.GetComponentInChildren<EnemyController>().ApplyDamage(actualDamage, this.gameObject, DType);
                    }
                    // Barrel
                    else if (hit.rigidbody && this.gameObject && hit.rigidbody.tag == "Obstacle")
                    {
                        hit.rigidbody.GetComponentInChildren<ExplosiveBarrel>().ApplyDamage(actualDamage, this.gameObject, DType);
                    }
                }
                // If the raycast didn't hit anything...
                else
                {
                    // ... set the second position of the line renderer to the fullest extent of the gun's range.
                    line.SetPosition(1, ray.GetPoint(100));
                }
                // If the laser has previously "overheated", play the overheat sound, otherwise play a spark sound
                if (FiringTime >= 3)       // 3 is the moment of overheat in the shot's timeline
                {
                    FindObjectOfType<AudioManager>().Play("LaserOverheat");
                }
                else
                {
                    FindObjectOfType<AudioManager>().Play("QuickSpark");
                }
                // Wait for .15 seconds
                yield return Wait;

                // Turn off the line renderer.
                line.enabled = false;
                GetComponent<Light>().enabled = false;
            }
            yield return Wait;
        }
        yield return null;
    }
    /// <summary>
    /// Checks for timer == 0 and if RightMbDown.
    /// Then executes 3 major pieces, execution code of Alt-Fire, Instantiation of Shot, Cast of damage at a RoF.
    /// </summary>
    private void AltFire()
    {
        //Use Ultimate

        if (Input.GetButton("Fire2") && timer <= 0 && !bCooldown && allowInput)
        {
            // The primary loop recomputes actualDamage on its next hit, so this value holds only
            // until then.
            actualDamage = altDamage;
            Instantiate(muzzleFlash, transform.position, transform.rotation);
           
            // The particle effect takes the root's rotation, so it faces the way the player faces
            // rather than the gun.
            Component PtSys = Instantiate(this.particleSystem, transform.position, transform.root.rotation); //Cast Particle system rotation to Particle System instead of Game Object.
            //Due to these two the particle system will rotate equal to the root gameObject which is the player.
            GameObject.FindWithTag("Player").GetComponent<PlayerController>().PlayerCamera.GetComponent<CameraShake>().ScreenShake(4.6f, 1, .03f, 0, 0.5f, 0.2f, 0.08f, 0.2f, 1,1);
            PtSys.GetComponentInChildren<BulletCollision>().Owner = Owner; //Owner of Bullet Collider must be the player.
            FindObjectOfType<AudioManager>().Play("LaserFaceSmack");
            // timer and altTimer count down together. A new alternate shot is allowed only once
            // timer is at or below zero.
            timer = altTimer = altRateOfFire; //Rate of Fire between each shot.
            // Each alternate shot adds heat toward AlternateOverheat, so spamming it can trigger
            // Cooldown.
            FiringTime += AlternateOverheatBoost;

            



        }
        else if (altTimer > 0)
        {
            timer -= Time.deltaTime;
            altTimer = timer;

        }
        else
        {
            // This also clears the small negative remainder left by the last countdown step.
            timer = altTimer = 0;

        }
    }

    private IEnumerator Cooldown()
    {
        bCooldown = true;
        // Filling the timers blocks alternate fire for the cooldown.
        timer = altTimer = CooldownPeriod;
        if (OverheatVFX)
        {
            Instantiate(OverheatVFX, gameObject.transform, true);
        }
        
        yield return new WaitForSeconds(CooldownPeriod);
        // Clearing altTimer makes AltFire's reset branch zero timer on the next frame.
        altTimer = 0;
        FiringTime = 0f;
        bCooldown = false;
    }

    /// <summary>
    /// Bounced Apply Damage to Any Damage
    /// </summary>
    /// <param name="Damage"></param>
    /// <param name="Source"></param>
    /// <param name="DType"></param>
    /// <returns></returns>
    public float ApplyDamage(float Damage, GameObject Source, DamageType DType = DamageType.Physical)
    {
        // Returns the full damage even though AnyDamage does nothing with it.
        AnyDamage(Damage, Source, DType);
        return Damage;
    }
    /// <summary>
    /// Use of apply damage or any damage does not matter as is listed to the players properties unless overrided within Player Controller.
    /// </summary>
    /// <param name="Damage"></param>
    /// <param name="Source"></param>
    /// <param name="DType"></param>
    public void AnyDamage(float Damage, GameObject Source, DamageType DType)
    {
        
    }

    /// <summary>
    /// Empty body; the method exists because IDamageable requires it.
    /// </summary>
    public void Kill()
    {
        // This prevents errors.
    }
}
