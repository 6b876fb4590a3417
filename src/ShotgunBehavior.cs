using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shotgun weapon: Fire1 spawns a particle blast, Fire2 launches a physics bullet, each with its
/// own cooldown.
/// </summary>
public class ShotgunBehavior : Weapon
{
    private GameObject instBullet;
    // SFX
    private float lastShot;
    private float randF;
    private AudioManager am;
    /// <summary>
    /// Allocated in Start so it exists before any collision data is read into it.
    /// </summary>
    public List<ParticleCollisionEvent> CollisionEvents;

    private void Start()
    {
        am = FindObjectOfType<AudioManager>();
        altFireString = altFire.name;
        primaryFireString = primaryFire.name;
        CollisionEvents = new List<ParticleCollisionEvent>();
    }
    // Update is called once per frame
    private void Update()
    {
        allowInput = FindObjectOfType<PlayerController>().GetAllowInput();

        if(!am)
        {
            Start();
        }
        // While input is locked neither fire method runs, so both cooldowns pause instead of
        // counting down.
        if (allowInput)
        {
            PrimaryFire();
            AltFire();
        }
    }

    //If fire1 is held, then shoot.
    private void PrimaryFire()
    {
        // Manual Firing
        if (Input.GetButton("Fire1") && timer <= 0)
        {
            actualDamage = primaryDamage;
            Instantiate(muzzleFlash, transform.position, transform.root.rotation);
            // Uses the root's rotation so the blast faces the way the owner faces rather than the
            // weapon's local tilt.
            ParticleSystem attack = Instantiate(particleSystem, transform.position, transform.root.rotation);
            // A short, light shake for each primary blast.
            GameObject.FindWithTag("Player").GetComponent<PlayerController>().PlayerCamera.GetComponent<CameraShake>().ScreenShake(0.25f, 0.15f, 0.03f, 0f, 0.1f, 0.2f, 0.08f, 0.2f, 1f, 1f);

            // Identifies Owner to bullet (Player or Enemy). This way Enemy AI doesn't attack itself.
            attack.GetComponentInChildren<BulletCollision>().Owner = Owner;

            randF = Random.Range(0.8f, 1.1f);
            am.ChangePitch(primaryFireString, randF);
            am.Play(primaryFireString);

            // Reset Timer
            timer = rateOfFire;

        }
        else
        {

            // Count down if not ready to fire
            if (timer > 0)
            {
                // Counts down with frame time and clamps at zero once ready.
                timer -= Time.deltaTime;
            }
            else
            {
                timer = 0.0f;
            }
        }
    }

    private void AltFire()
    {
        // Fire when Fire2 is pressed and the alt timer is off cooldown.
        if (Input.GetButton("Fire2") && altTimer <= 0)
        {
            actualDamage = altDamage;
            instBullet = Instantiate(bullet, transform.position, transform.root.rotation);
            Instantiate(muzzleFlash, transform.position, transform.rotation);
            // A stronger but shorter shake than the primary fire.
            GameObject.FindWithTag("Player").GetComponent<PlayerController>().PlayerCamera.GetComponent<CameraShake>().ScreenShake(1.55f, 0.09f, 0.03f, 0f, 0.1f, 0.2f, 0.08f, 0.2f, 1f, 1f);

            // Sets the rigidbody of the instantiated bullet
            Rigidbody bulletRigidbody = instBullet.GetComponent<Rigidbody>();

            // Identifies Owner to bullet (Player or Enemy). This way Enemy AI doesn't attack itself.
            instBullet.GetComponentInChildren<BulletCollision>().Owner = Owner;

            // Add us forward force to the bullet
            bulletRigidbody.AddForce(Owner.transform.forward * StartVelocity);

            randF = Random.Range(0.8f, 1.1f);
            // The alt shot reuses the primary fire sound with a random pitch between 0.8 and 1.1.
            am.ChangePitch(primaryFireString, randF);
            am.Play(primaryFireString);

            // Reset Timer
            altTimer = altRateOfFire;

        }
        else
        {

            // Count down if not ready to fire
            if (altTimer > 0)
            {
                altTimer -= Time.deltaTime;
            }
            else
            {
                altTimer = 0.0f;
            }
        }
    }
}
