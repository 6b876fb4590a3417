/*
 * Fires automatically for an enemy-owned weapon. When the cooldown is spent and the owner's
 * EnemyController reports attacking, it spawns a bullet and muzzle flash, shakes the player
 * camera, pushes the bullet along the owner's facing and plays the fire sound at a random pitch.
 */
using UnityEngine;

public class BulletBehaviorEnemy : Weapon
{

    private GameObject instBullet;
    private Animator anim;
    private Rigidbody body;
    
    private AudioManager am;
    private float lastShot;
    private float randF;
    // Start is called before the first frame update
    void Start()
    {
        am = FindObjectOfType<AudioManager>();
        altFireString = altFire.name;
        primaryFireString = primaryFire.name;
        

    }

    // Update is called once per frame
    void Update()
    {
        Fire();
    }

    void Fire()
    {
        // timer only counts down on frames that do not fire. Once it is at or below 0, the shot
        // waits for the owner to attack, then timer restarts at rateOfFire.
        if (Owner.CompareTag("Enemy") && timer <= 0 && Owner.GetComponent<EnemyController>().GetAttacking()==true)
        {
            actualDamage = primaryDamage;
            instBullet = Instantiate(bullet, transform.position, transform.rotation);                
            Instantiate(muzzleFlash, transform.position, transform.rotation);
            GameObject.FindWithTag("Player").GetComponent<PlayerController>().PlayerCamera.GetComponent<CameraShake>().ScreenShake(0.2f,rateOfFire, .02f, 0, .5f * rateOfFire, 0.2f, .08f, .2f,1,1);
            Rigidbody newBulletRigidBody = instBullet.GetComponent<Rigidbody>();                
            instBullet.GetComponentInChildren<BulletCollision>().Owner = Owner;
            newBulletRigidBody.AddForce(Owner.transform.forward * StartVelocity);
            // Pitch varies between 0.8 and 1.1 on each shot.
            randF = Random.Range(0.8f, 1.1f);                
            am.ChangePitch(primaryFireString, randF);
            am.Play(primaryFireString);
            timer = rateOfFire;                
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }
}
