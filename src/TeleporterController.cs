/*
 * Moves the player, on trigger entry, to AlternateDestination if one is set, otherwise to the
 * paired Destination teleporter, and records the landing spot as the save data's objective
 * location. The CharacterController and player input are switched off around the position write.
 * bCooldown is set on the destination through StartCooldown, so landing inside the destination's
 * trigger does not send the player straight back. It clears on any trigger exit or two seconds
 * after a teleport.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleporterController : MonoBehaviour
{
    [SerializeField]
    private GameObject Destination;

    [Tooltip("If the location the player should be placed after teleport is different from the location of the destination teleporter, give the GameObject to set the player location to.")]
    [SerializeField]
    private GameObject AlternateDestination;

    private bool bCooldown;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (!bCooldown && other.gameObject.CompareTag("Player"))
        {
            if (Destination || AlternateDestination)
            {
                // A CharacterController that stays enabled can override a direct change to the
                // transform's position.
                other.gameObject.GetComponent<CharacterController>().enabled = false;
                other.gameObject.GetComponent<PlayerController>().SetAllowInput(false);
            }

            if (AlternateDestination)
            {
                other.gameObject.transform.position = AlternateDestination.transform.position;

                if (other.gameObject.GetComponent<PlayerController>().SaveData)
                {
                    other.gameObject.GetComponent<PlayerController>().SaveData.ObjectiveLocation = AlternateDestination.transform.position;
                }
            }
            else if (Destination)
            {
                // Only this path puts the destination on cooldown; the AlternateDestination path
                // does not.
                bCooldown = true;
                Destination.GetComponent<TeleporterController>().StartCooldown();
                other.gameObject.transform.position = Destination.transform.position;

                if (other.gameObject.GetComponent<PlayerController>().SaveData)
                {
                    other.gameObject.GetComponent<PlayerController>().SaveData.ObjectiveLocation = Destination.transform.position;
                }
            }
            else if (other.gameObject.GetComponent<PlayerController>().SaveData)
            {
                // With neither destination set, the player is not moved and this teleporter's own
                // position is recorded.
                other.gameObject.GetComponent<PlayerController>().SaveData.ObjectiveLocation = gameObject.transform.position;
            }

            if (Destination || AlternateDestination)
            {
                other.gameObject.GetComponent<CharacterController>().enabled = true;
                other.gameObject.GetComponent<PlayerController>().SetAllowInput(true);
            }

            // The camera is reset even when no move happened.
            other.gameObject.GetComponent<PlayerController>().PlayerCamera.GetComponent<PlayerCamera>().ResetCamera();
            StartCoroutine(nameof(DisableCooldown));
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Any collider leaving clears the cooldown, not only the player.
        bCooldown = false;
    }

    public void StartCooldown()
    {
        bCooldown = true;
    }

    private IEnumerator DisableCooldown()
    {
        yield return new WaitForSeconds(2.0f);
        bCooldown = false;
    }
}
