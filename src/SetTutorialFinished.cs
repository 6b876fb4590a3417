/*
 * When the player enters this trigger and FlagFinish is set, this marks the tutorial finished in
 * the player's save data, turns off tutorial tips and saves. Nothing happens if the player has no
 * save data.
 */
using UnityEngine;

public class SetTutorialFinished : MonoBehaviour
{
    public bool FlagFinish;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && FlagFinish)
        {
           if (other.gameObject.GetComponent<PlayerController>().SaveData)
            {
                other.gameObject.GetComponent<PlayerController>().SaveData.FinishedTutorial = true;
                other.gameObject.GetComponent<OnScreenText>().bShowTutorialTips = false;
                // Save Player Progress when finishing tutorial.
                other.gameObject.GetComponent<PlayerController>().SaveGame();
            }
        }
    }
}
