using UnityEngine;

public partial class Item : MonoBehaviour, IDamageable
{
    /// <summary>
    /// Bounced Apply Damage to Any Damage
    /// </summary>
    /// <param name="Damage"></param>
    /// <param name="Source"></param>
    /// <param name="DType"></param>
    /// <returns></returns>
    public float ApplyDamage(float Damage, GameObject Source, DamageType DType = DamageType.Physical)
    {
        AnyDamage(Damage, Source, DType);
        return Damage;
    }

    /// <summary>
    /// Items take no other effect from damage.
    /// </summary>
    /// <param name="Damage"></param>
    /// <param name="Source"></param>
    /// <param name="DType"></param>
    public void AnyDamage(float Damage, GameObject Source, DamageType DType)
    {

    }

    /// <summary>
    /// Removes the item.
    /// </summary>
    public void Kill()
    {
        Destroy(gameObject);
    }
}
