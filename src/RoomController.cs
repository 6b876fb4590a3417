/*
 * Runs a combat room. When the player enters its trigger, a round starts: the doors are used, the
 * spawners are activated, and the Playground enemies are spawned one at a time on random enabled
 * spawners. Update then counts every object tagged Enemy, leaving shades out. Once spawning has
 * finished and that count reaches zero, FinishRound stops and destroys the shades, replaces each
 * spawner with a death effect, uses the doors again, shows a tip and destroys the room.
 * bSpawnStarted keeps the count from ending the round before the spawn queue has been worked
 * through, and bRoundOver stops the counting afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class RoomController : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private GameObject[] Doors;

    [Tooltip("This is a list of the Spawners this room uses. Remember that Spawners should always start off as inactive.")]
    [SerializeField]
    private GameObject[] Spawners;

    private GameObject[] SpawnedEnemies;

    [SerializeField]
    private float SpawnRate;

    [Header("Enemies")]
    [Tooltip("This is the list of enemies that will be spawned in this order from the bottom item up.")]
    [SerializeField]
    private List<GameObject> Playground = new List<GameObject>();

    [Header("Visual Effects")]
    [SerializeField]
    private GameObject SpawnerDeathVFX;

    BoxCollider TriggerBox;

    ParticleSystem[] UseParticles;

    bool bSpawnStarted;
    bool bRoundOver;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (gameObject.GetComponent<BoxCollider>())
            {
                // Turning the trigger off keeps the player from starting the round a second time.
                gameObject.GetComponent<BoxCollider>().enabled = false;
            }
            UseParticles = gameObject.GetComponentsInChildren<ParticleSystem>();
            for (int i = UseParticles.Length - 1; i >= 0; i--)
            {
                Destroy(UseParticles[i]);
            }
            StartRound();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        TriggerBox = gameObject.GetComponent<BoxCollider>();
        for (int i = 0; i < Spawners.Length; i++)
        {
            // Spawners stay inactive until the round; activating them later runs
            // SpawnerController's Awake, which enables them.
            Spawners[i].SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Count the remaining enemies to determine if the round is done
        
        if (!bRoundOver)
        {
            // This scans the whole scene, so objects tagged Enemy anywhere count toward this
            // room's round.
            SpawnedEnemies = GameObject.FindGameObjectsWithTag("Enemy");
            int shadeCount = 0;
            foreach (GameObject enemy in SpawnedEnemies)
            {
                if (enemy.GetComponent<AIBehavior_Shade>())
                {
                    shadeCount++;
                }
            }
            
            // Shades are not counted; for example, 3 tagged enemies that are all shades leave 0,
            // and the round finishes.
            if (bSpawnStarted && SpawnedEnemies.Length - shadeCount <= 0)
            {
                FinishRound();
            }
        }
    }

    // Upon triggering room
    private void StartRound()
    {
        GameObject.FindWithTag("Player").GetComponent<OnScreenText>().RunTips("The round has begun.", false);

        // Create Barriers on all closed Doorways (or activate Doors in an alternative version)
        for (int i = 0; i < Doors.Length; i++)
        {
            // Doors are used with 1 here and with 0 in FinishRound.
            Doors[i].GetComponent<DoorScript>().Use(this.gameObject, 1);
        }

        // Activate Spawners
        for (int i = 0; i < Spawners.Length; i++)
        {
            Spawners[i].SetActive(true);
        }

        // Delete Trigger
        gameObject.GetComponentInChildren<DeletableSubObject>().Delete();

        // Start Spawner Queueing
        StartCoroutine(nameof(StartSpawn));
    }

    private IEnumerator StartSpawn()
    {
        FindObjectOfType<AudioManager>().Play("RoundStart");
        int Max = Playground.Count;
        // The walk goes from the last index down, so RemoveAt(i) never shifts an entry that is
        // still to be visited.
        for (int i = Max - 1; i >= 0; i--)
        {
            // Null entries are skipped with no wait.
            if (i >= 0 && i <= Max - 1 && Playground[i])
            {
                // If the chosen spawner is missing or disabled, this enemy is not spawned and
                // stays in Playground; the wait still happens, and the loop moves on to the next
                // index.
                int RandNum = Random.Range(0, Spawners.Length);
                // Try to spawn the enemy on a random spawner if that spawner is enabled
                if (Spawners[RandNum] && Spawners[RandNum].GetComponent<SpawnerController>().bEnabled == true)
                {
                    Spawners[RandNum].GetComponent<SpawnerController>().Spawn(Playground[i]);
                    Playground.RemoveAt(i);
                }

                yield return new WaitForSeconds(SpawnRate);
            }
        }

        // Set only after every entry has been tried, so Update cannot end the round while spawning
        // is still in progress.
        bSpawnStarted = true;
    }

    /// <summary>
    /// Upon Completing the Round
    /// </summary>
    void FinishRound()
    {
        FindObjectOfType<AudioManager>().Play("RoundEnd");
        // Set before the cleanup so Update stops counting.
        bRoundOver = true;

        SpawnedEnemies = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = SpawnedEnemies.Length - 1; i >= 0; i--)
        {
            if (SpawnedEnemies[i].GetComponent<AIBehavior_Shade>())
            {
                // The sapping is stopped before Destroy, so the flashlight's decay is restored for
                // each destroyed shade.
                SpawnedEnemies[i].GetComponent<AIBehavior_Shade>().StopSapping();
                Destroy(SpawnedEnemies[i]);
            }
        }

        for (int i = Spawners.Length - 1; i >= 0; i--)
        {
            if (Spawners[i])
            {
                // Placed at the spawner, not under it, so the effect outlives the spawner removed
                // below.
                Instantiate(SpawnerDeathVFX, Spawners[i].transform.position, Spawners[i].transform.rotation);
                Destroy(Spawners[i]);
            }
        }

        for (int i = 0; i < Doors.Length; i++)
        {
            if (Doors[i])
            {
                Doors[i].GetComponent<DoorScript>().Use(this.gameObject, 0);
            }
        }

        GameObject.FindWithTag("Player").GetComponent<OnScreenText>().RunTips("You have finished the round. Find a door to exit into the next room.", false);
        // Delete self
        Destroy(gameObject);
    }
}
