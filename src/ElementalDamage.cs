/*
 * Applies damage over time to a player or an enemy. ApplyDamage starts one DealDOT coroutine,
 * which every half second forwards scaled damage to the PlayerController or EnemyController on
 * this object, chosen by tag, and spawns a matching effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElementalDamage : MonoBehaviour
{
    private IEnumerator DOTCoroutine;
    private bool bDamaging = false;
    [HideInInspector]
    public bool bDamaged = false;

    [Header("Boosts"), Range(0f, 1f)]
    public float ElectricBoost;
    [Range(0f, 1f)]
    public float AcidBoost;
    [Range(0f, 1f)]
    public float FireBoost;

    [Header("Visual Effects")]
    [SerializeField]
    private GameObject ElectricFX;
    [SerializeField]
    private GameObject AcidFX;
    [SerializeField]
    private GameObject FireDamageFX;

    private IEnumerator DealDOT(float Damage, GameObject Source, DamageType DType)
    {
        bDamaging = true;
        // TypeScalar is the damage type's enum value plus one, and per-tick damage is TypeScalar
        // times Damage times 0.6. Example: a scalar of 2 and Damage 10 give 12 per tick, and the
        // loop bound 12 + 2.7 = 14.7 yields 15 ticks over about 7.5 seconds.
        int TypeScalar = (int)DType + 1;
        float ActualDamage = TypeScalar * Damage * 0.6f;
        for (int i = 0; i < (12 + TypeScalar * 1.35); ++i)
        {
            if (gameObject.CompareTag("Player"))
            {
                gameObject.GetComponent<PlayerController>().ApplyDamage(ActualDamage, Source, DType);
            }
            else if (gameObject.CompareTag("Enemy"))
            {
                gameObject.GetComponent<EnemyController>().ApplyDamage(ActualDamage, Source, DType);
            }

            GameObject DamageFX = null;
            // Earth, Water and Fire each map to a serialized effect prefab; other types spawn
            // nothing.
            switch (DType)
            {
                case DamageType.Earth:
                    DamageFX = ElectricFX;
                    break;
                case DamageType.Water:
                    DamageFX = AcidFX;
                    break;
                case DamageType.Fire:
                    DamageFX = FireDamageFX;
                    break;
                default:
                    break;
            }
            if (DamageFX)
            {
                Instantiate(DamageFX, gameObject.transform.position, gameObject.transform.rotation);
            }

            yield return new WaitForSeconds(0.5f);
        }
        bDamaging = false;
    }

    public float ApplyDamage(float Damage, GameObject Source, DamageType DType = DamageType.Physical)
    {
        // While a damage-over-time run is going, further calls start nothing, and the value
        // returned is the incoming Damage unchanged.
        if (!bDamaging)
        {
            DOTCoroutine = DealDOT(Damage, Source, DType);
            StartCoroutine(DOTCoroutine);
        }
        return Damage;
    }

    public void AnyDamage(float Damage, GameObject Source, DamageType Type)
    {
        return;
    }

    public void Kill()
    {
        return;
    }
}
