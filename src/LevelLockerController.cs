/*
 * Removes this lock once the player's CompletedLevels contains LevelRequired, checking both on
 * collision and every frame.
 */
using UnityEngine;

public class LevelLockerController : MonoBehaviour {
    public int LevelRequired;
    PlayerController Controller;
    private void OnCollisionEnter(Collision collision)
    {
        if (GameObject.FindWithTag("Player").GetComponent<PlayerController>().CompletedLevels.Contains(LevelRequired))
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update () {
		if (Controller)
        {
            if (Controller.CompletedLevels.Contains(LevelRequired))
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // If no object is tagged Player, Controller stays null and the lookup is retried on
            // the next frame.
            Controller = GameObject.FindWithTag("Player")?.GetComponent<PlayerController>();
        }
	}
}
