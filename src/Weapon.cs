using UnityEngine;

/// <summary>
/// Base of the bullet and blast guns. Holds the damage, rate of fire, owner, prefab and sound
/// fields that each gun's firing code reads and writes; BulletCollision reads actualDamage and
/// DType when a shot lands.
/// </summary>
public class Weapon : MonoBehaviour
{
    [Range(0, 1000)]
    public float primaryDamage;
    [Range(0, 1000)]
    public int altDamage;
    [Range(.01f, 10f)]
    public float rateOfFire;
    [Range(.01f, 10f)]
    public float altRateOfFire;
    [HideInInspector]
    public float actualDamage;

    public GameObject Owner;
    public DamageType DType;
    public float StartVelocity;
    public GameObject bullet;
    public ParticleSystem particleSystem;
    public ParticleSystem muzzleFlash;

    // Fire sounds; AudioManager plays them by the clip's name.
    public AudioClip primaryFire;
    public AudioClip altFire;
    protected string primaryFireString;
    protected string altFireString;

    public float timer;
    public float altTimer;
    public bool allowInput;
}
