/*
 * A pickup: when the Player-tagged collider enters its trigger, it applies the effect chosen by
 * PickupType through the PlayerController found in Start. It then deactivates itself, so it is
 * collected only once.
 */
using UnityEngine;

public class Powerup_Controller : MonoBehaviour
{
    [SerializeField] private Powerup PickupType;
    private PlayerController playercontroller;
    private GameObject Player;
    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.FindWithTag("Player");
        playercontroller = Player.GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider player)
    {
        if (player.gameObject.CompareTag("Player"))
        {
            switch (PickupType)
            {
                case Powerup.Speed:
                    {
                        playercontroller.StartSpeedup();
                       gameObject.SetActive(false);
                    }
                    break;

                case Powerup.Shield:
                    {
                        // Shows the shield visual on the player's first child; MakeImmune hides it
                        // again when the five seconds of immunity end.
                        playercontroller.transform.GetChild(0).gameObject.SetActive(true);
                        gameObject.SetActive(false);
                        playercontroller.StartImmunity();
                    }
                    break;

                case Powerup.Health:
                    {
                        gameObject.SetActive(false);
                        // The pickup is used up even at full health, because it is deactivated
                        // before this check; GiveHealth caps the total at MaximumHealth.
                        if (playercontroller.GetHealth() < playercontroller.GetMaxHealth())
                        {
                            playercontroller.GiveHealth(90f);
                        }
                    }
                    break;

            }
        }
        
    }
}
