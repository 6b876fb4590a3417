using UnityEngine;

/// <summary>
/// A spawner can be used only while the player is not inside its trigger. RoomController skips
/// disabled spawners.
/// </summary>
public class SpawnerController : MonoBehaviour
{
    [HideInInspector]
    public bool bEnabled;

    // Awake runs as soon as the room activates the spawner, so it is ready for the round's first
    // spawn in that same frame.
    void Awake()
    {
        bEnabled = true;
    }

    public GameObject Spawn(GameObject EnemyType)
    {
        FindObjectOfType<AudioManager>().Play("Spawn");
        // The enemy is created at this spawner's position and rotation.
        return Instantiate(EnemyType, gameObject.transform.position, gameObject.transform.rotation);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Update spawner status
        if (other.gameObject.CompareTag("Player"))
        {
            bEnabled = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            bEnabled = true;
        }
    }
}
