/*
 * When a Player-tagged collider enters, sets the player's difficulty, calls LevelComplete with 99
 * and saves. It then destroys every object tagged DifficultySwitcher, this one included, so the
 * choice is made only once.
 */
using UnityEngine;

public class DifficultySwitcher : MonoBehaviour
{

    public Difficulty NewDifficulty;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            PlayerController playerControllerRef = other.gameObject.GetComponent<PlayerController>();
            playerControllerRef.ChangeDifficulty(NewDifficulty);

            playerControllerRef.LevelComplete(99);
            playerControllerRef.SaveGame();

            GameObject[] switchers = GameObject.FindGameObjectsWithTag("DifficultySwitcher");
            for(int sw = switchers.Length - 1; sw >= 0; --sw)
            {
                Destroy(switchers[sw]);
            }
        }
    }

}
