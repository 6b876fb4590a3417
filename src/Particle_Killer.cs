using UnityEngine;

public class Particle_Killer : MonoBehaviour
{
    [Tooltip("This is how long the particle will last before ensuring destruction.")]
    [SerializeField] private float Lifetime;

    // Start is called before the first frame update
    void Start()
    {
        // Destroys this object Lifetime seconds after it starts. A Lifetime of 0 destroys it at
        // the end of the first frame.
        Destroy(gameObject, Lifetime);
    }
}
