/*
 * Spawns a copy of SpawnType at each point where this object's particles hit anything not tagged
 * Player. Start must run first to fill ParticleSys and the reused event list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Blobsplosion_Spawn : MonoBehaviour
{
    [SerializeField] private Transform SpawnType; 
    public ParticleSystem ParticleSys;
    public List<ParticleCollisionEvent> CollisionEvents;

    // Start is called before the first frame update
    void Start()
    {
        ParticleSys = GetComponent<ParticleSystem>();
        CollisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)
    {
        // Only the returned count of entries belongs to this collision, so it bounds the loop.
        int numCollisionEvents = ParticleSys.GetCollisionEvents(other, CollisionEvents);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            Vector3 pos = CollisionEvents[i].intersection;
            if (!other.CompareTag("Player"))
            {
                Instantiate(SpawnType, pos, transform.rotation);
            }
        }
    }
}
