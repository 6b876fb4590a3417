using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weapon that fires a physics bullet on Fire1 and, on Fire2, an explosion at the point under the
/// cursor after a half-second delay.
/// </summary>
public class ProjectileBehavior : Weapon
{
    private GameObject instBullet;

    private Animator anim;
    // SFX
    private Rigidbody body;
    private AudioManager am;
    private float lastShot;
    private float randF;

    private void Start()
    {
        am = FindObjectOfType<AudioManager>();
        altFireString = altFire.name;
        primaryFireString = primaryFire.name;
    }
    // Update is called once per frame
    private void Update()
    {
        // Re-read every frame so input lock changes on the player take effect at once.
        allowInput = FindObjectOfType<PlayerController>().GetAllowInput();
        Fire();
        // Retries setup while no AudioManager has been found yet.
        if (!am)
        {
            Start();
        }
    }

        private void OnEnable()
    {
        Start();
        // Started here only: Unity also calls Start after OnEnable, and two loops fired twice.
        StartCoroutine("CheckForExplode");
    }

    /// <summary>
    /// Runs for as long as the component is active, so it is started again from OnEnable after the
    /// object is re-enabled.
    /// </summary>
    private IEnumerator CheckForExplode()
    {
        while (isActiveAndEnabled)
        {
            Vector3 mousePos = Input.mousePosition;
            var direction = Camera.main.ScreenPointToRay(mousePos);
            RaycastHit hit;
            
            if (Input.GetButton("Fire2") && altTimer <= 0)
            {
                Vector3 worldPos;
                
                // The explosion lands on whatever collider the cursor ray hits first; with no hit
                // it falls back to the screen point converted to world space.
                if (Physics.Raycast(direction, out hit, Mathf.Infinity))
                {
                    worldPos = hit.point;

                }
                else
                {
                    // The depth is the camera's height above the gun, so the point lies at the
                    // gun's level.
                    mousePos.z = Camera.main.transform.position.y - transform.position.y;
                    worldPos = Camera.main.ScreenToWorldPoint(mousePos);
                    
                    Debug.Log(worldPos);
                }

                actualDamage = altDamage;
                randF = Random.Range(0.8f, 1.1f);
                am.ChangePitch(altFireString, randF);
                am.Play(altFireString);
                Instantiate(muzzleFlash, transform.position, transform.root.rotation);
                // The explosion is spawned 0.5 seconds after the muzzle flash, and during that
                // wait this loop checks no input.
                yield return new WaitForSeconds(0.5f);
                if (particleSystem)
                {
                    actualDamage = altDamage;
                    Component worldExplosion = Instantiate(particleSystem, worldPos, Quaternion.identity);

                    GameObject.FindWithTag("Player").GetComponent<PlayerController>().PlayerCamera.GetComponent<CameraShake>().ScreenShake(5f, 1f, 0.03f, 0f, 0.5f, 0.2f, 0.08f, 0.2f, 1f, 1f);
                    worldExplosion.GetComponentInChildren<BulletCollision>().Owner = Owner;
                    Debug.Log("Fired");
                    am.Play("QuickExplode");
                }
                // Reset Timer
                altTimer = altRateOfFire;
            }
            else
            {

                // Count down if not ready to fire
                if (altTimer > 0)
                {
                    // The cooldown ticks in fixed 0.1 steps because each pass waits 0.1 seconds,
                    // so altRateOfFire is counted in seconds without Time.deltaTime.
                    altTimer -= 0.1f;
                }
                else
                {
                    altTimer = 0.0f;
                }

                // Only the not-firing branch waits here; after a shot the loop goes round again
                // straight away with altTimer already reset.
                yield return new WaitForSeconds(0.1f);
            }

        }

    }
    /// <summary>
    /// Called every frame; timer keeps dropping below zero while idle because it is never clamped
    /// here.
    /// </summary>
    private void Fire()
    {
        // Fire when Fire1 is pressed, timer is over 0 (off cooldown), weapons owner is player.
        if (Input.GetButton("Fire1") && timer <= 0 && Owner.CompareTag("Player") && allowInput || (Owner.CompareTag("Enemy") && timer <= 0 && Owner.GetComponent<EnemyController>().GetAttacking()))
        {
            actualDamage = primaryDamage;
            instBullet = Instantiate(bullet, transform.position, transform.rotation);
            Instantiate(muzzleFlash, transform.position, transform.rotation);
            // Both shake duration and ease-out scale with rateOfFire, so the shake never outlasts
            // one shot interval.
            GameObject.FindWithTag("Player").GetComponent<PlayerController>().PlayerCamera.GetComponent<CameraShake>().ScreenShake(0.2f, rateOfFire, 0.02f, 0f, 0.5f*rateOfFire, 0.2f, 0.08f, 0.2f, 1f, 1f);

            // Sets the rigidbody of the instantiated bullet
            Rigidbody bulletRigidbody = instBullet.GetComponent<Rigidbody>();

            // Identifies Owner to bullet (Player or Enemy). This way Enemy AI doesn't attack itself.
            instBullet.GetComponentInChildren<BulletCollision>().Owner = Owner;

            // Add us forward force to the bullet
            bulletRigidbody.AddForce(Owner.transform.forward * StartVelocity);

            randF = Random.Range(0.8f, 1.1f);
            am.ChangePitch(primaryFireString, randF);
            am.Play(primaryFireString);

            // Reset Timer
            timer = rateOfFire;

        }
        else
        {
            timer -= Time.deltaTime;
        }
    }

    private IEnumerable LaunchGrenade()
    {
        yield return null;

    }
}
