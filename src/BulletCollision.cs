using UnityEngine;

/// <summary>
/// Sits on bullet and blast prefabs; the gun that spawns one sets Owner. A hit deals the owner's
/// current weapon's actualDamage to the other side, never to the owner's own.
/// </summary>
public class BulletCollision : MonoBehaviour
{
    // Set by the gun right after Instantiate.
    public GameObject Owner;

    private void OnTriggerEnter(Collider other)
    {
        Hit(other.gameObject);
    }

    private void OnCollisionEnter(Collision collision)
    {
        Hit(collision.gameObject);
    }

    /// <summary>
    /// Damages an enemy hit by a player's shot, a barrel, or the player hit by an enemy's shot.
    /// The owner's own side and other shots are passed through (a slug fired inside a blast
    /// flies on); anything else removes a bullet (it has a Rigidbody), while a blast is left to
    /// its Particle_Killer.
    /// </summary>
    /// <param name="Other"></param>
    private void Hit(GameObject Other)
    {
        if (Other.CompareTag(Owner.tag) || Other.GetComponentInParent<BulletCollision>())
        {
            return;
        }

        // The active weapon under the owner: a Weapon, or else the LaserGun.
        Weapon OwnerWeapon = Owner.GetComponentInChildren<Weapon>();
        LaserGun OwnerLaser = Owner.GetComponentInChildren<LaserGun>();
        float Damage = OwnerWeapon ? OwnerWeapon.actualDamage : OwnerLaser.actualDamage;
        DamageType DType = OwnerWeapon ? OwnerWeapon.DType : OwnerLaser.DType;

        if (Other.CompareTag("Enemy") && Owner.CompareTag("Player"))
        {
            Other.GetComponent<EnemyController>().ApplyDamage(Damage, Owner, DType);
        }
        else if (Other.CompareTag("Obstacle"))
        {
            Other.GetComponent<ExplosiveBarrel>().ApplyDamage(Damage, Owner, DType);
        }
        else if (Other.CompareTag("Player") && Owner.CompareTag("Enemy"))
        {
            Other.GetComponent<PlayerController>().ApplyDamage(Damage, Owner, DType);
        }

        Rigidbody Body = GetComponentInParent<Rigidbody>();
        if (Body)
        {
            Destroy(Body.gameObject);
        }
    }
}
