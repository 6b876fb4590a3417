/*
 * Turns a barrel into a destructible obstacle. Damage lowers Strength, and once Strength is zero
 * or below the barrel explodes: it shows effects, shakes the player's camera, plays a sound, deals
 * Fire damage to the player and enemies within Range, and then destroys itself.
 */
using UnityEngine;

public class ExplosiveBarrel : MonoBehaviour, IDamageable
{
    [SerializeField]
    private float Strength, Damage, Range;

    [SerializeField]
    private AudioClip ExplodeSFX;
    [SerializeField]
    private GameObject ExplodeVFX;
    private string clipString;

    private void Start()
    {
        // The AudioManager plays sounds by name, so the clip's name is cached here.
        clipString = ExplodeSFX.name;
    }

    private void Update()
    {

    }
    /// <summary>
    /// Apply damage to this obstacle.
    /// </summary>
    /// <param name="Damage"></param>
    /// <param name="Source"></param>
    /// <param name="DType"></param>
    /// <returns></returns>
    public float ApplyDamage(float Damage, GameObject Source, DamageType DType = DamageType.Physical)
    {
        // The full Damage is returned whatever Strength was left: with Strength 10 and Damage 25,
        // Strength becomes -15 and 25 is returned.
        Strength = Strength - Damage;
        AnyDamage(Damage, Source, DType);
        return Damage;
    }
    /// <summary>
    /// Ensure death will always occur for this object if a death threshold has been made.
    /// </summary>
    /// <param name="Damage"></param>
    /// <param name="Source"></param>
    /// <param name="Type"></param>
    public void AnyDamage(float Damage, GameObject Source, DamageType Type)
    {
        if (Strength <= 0)
        {
            Kill();
        }
    }


    public void Kill()
    {

        // The effect spawns one unit above the barrel's pivot and keeps the barrel's rotation.
        Instantiate(ExplodeVFX, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, gameObject.transform.position.z), gameObject.transform.rotation);
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().PlayerCamera.GetComponent<CameraShake>().ScreenShake(1f, 1f, 0.03f, 0.35f, 0.4f, 0.2f, 0.08f, 0.2f, 1f, 1f);
        FindObjectOfType<AudioManager>().Play(clipString);

        // Every collider inside the sphere is tested by tag, and any other tag is skipped.
        Collider[] DamageDealers = Physics.OverlapSphere(gameObject.transform.position, Range);
        if (DamageDealers.Length > 0)
        {
            foreach (Collider Actor in DamageDealers)
            {
                if (Actor.CompareTag("Player"))
                {
                    Actor.gameObject.GetComponent<PlayerController>().ApplyDamage(Damage, gameObject, DamageType.Fire);
                }
                else if (Actor.CompareTag("Enemy"))
                {
                    Actor.gameObject.GetComponent<EnemyController>().ApplyDamage(Damage, gameObject, DamageType.Fire);
                }
            }
        }
        // Destroy is deferred to the end of the frame, so the barrel is still valid as the Source
        // passed above.
        Destroy(gameObject);




    }

}
