/*
 * Shows the loss screen by spawning LossUI, stopping movement and rotation on this object's
 * PlayerController, and freezing game time. The component expects to sit on the player.
 */
using UnityEngine;

public class LossController : MonoBehaviour {
    [SerializeField] private GameObject LossUI;
    private bool bGameOver;

    private GameObject PlayerCharacter;
    public void TriggerScreen()
    {
        bGameOver = true;
        Instantiate(LossUI);
        PlayerCharacter = gameObject;
        PlayerCharacter.GetComponent<PlayerController>().SetAllowInput(false);
        PlayerCharacter.GetComponent<PlayerController>().SetAllowRotation(false);
        Time.timeScale = 0f;
    }
}
