using UnityEngine;

public partial class Item : MonoBehaviour, IDamageable
{
}
