using UnityEngine;

/// <summary>
/// Sits on bullet and blast prefabs; the gun that spawns one sets Owner. A hit deals the
/// actualDamage and DType that the owner's active weapon had when the shot was fired to the other
/// side, never to the owner's own, even if that weapon was switched or its owner died since.
/// Trigger volumes are flown through.
/// </summary>
public class BulletCollision : MonoBehaviour
{
    private GameObject owner;
    private string OwnerTag;
    private float Damage;
    private DamageType DType;

    // Set by the gun right after Instantiate: the damage, type and side are taken then.
    public GameObject Owner
    {
        get { return owner; }
        set
        {
            owner = value;
            OwnerTag = value.tag;
            // The active weapon under the owner: a Weapon, or else the LaserGun.
            Weapon OwnerWeapon = value.GetComponentInChildren<Weapon>();
            LaserGun OwnerLaser = value.GetComponentInChildren<LaserGun>();
            Damage = OwnerWeapon ? OwnerWeapon.actualDamage : OwnerLaser.actualDamage;
            DType = OwnerWeapon ? OwnerWeapon.DType : OwnerLaser.DType;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.isTrigger)
        {
            Hit(other.gameObject);
        }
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
        if (Other.CompareTag(OwnerTag) || Other.GetComponentInParent<BulletCollision>())
        {
            return;
        }

        if (Other.CompareTag("Enemy") && OwnerTag == "Player")
        {
            Other.GetComponent<EnemyController>().ApplyDamage(Damage, Owner, DType);
        }
        else if (Other.CompareTag("Obstacle"))
        {
            Other.GetComponent<ExplosiveBarrel>().ApplyDamage(Damage, Owner, DType);
        }
        else if (Other.CompareTag("Player") && OwnerTag == "Enemy")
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
