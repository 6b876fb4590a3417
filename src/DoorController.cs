using UnityEngine;

public class DoorController : MonoBehaviour, IUsable
{
    [HideInInspector]
    public Animator anim; //Animator
    private bool bLocked; //if locked or unlocked
    private bool bOpen; // if door is open

    void Start()
    {
        anim = GetComponent<Animator>(); //grab anim component
        // Doors start locked and closed; Use 2 opens only an unlocked door.
        bLocked = true; //lock door
        bOpen = false; //close door
        
    }

    /// <summary>
    /// The check after setting bOpen always passes, so the Open trigger fires even if the door is
    /// already open.
    /// </summary>
    void OpenDoor()
    {
        bOpen = true; //toggle on open door
        if (bOpen)
        {
            anim.SetTrigger("Open"); //toggle open door animation
        }
    }

    void CloseDoor()
    {
        if (bOpen) //if door is open close it
        {
            anim.SetTrigger("Close"); //toggle close anim
            bOpen = false; // toggle open to false
        }
    }

    public void Use(GameObject Source, int UseIndex = 0)
    {
        switch (UseIndex)
        {
            // Sets the animator bool as well as the trigger, then unlocks the door.
            case 0: //LOCK DOOR TYPE "Unlock Only Doors"
                {
                    anim.SetBool("Open", true); //open the animation
                    OpenDoor();
                    bLocked = false; //unlock the door
                    break;
                }
            case 1: // UNLOCK
                {
                    bLocked = false; //unlock the door
                    break;
                }
                
            case 2: //OPEN
                {
                    if (!bLocked) //only an unlocked door opens
                    {
                        OpenDoor();
                    }
                    break;
                }
                
            // The trigger fires only if the door was open, but it is always locked and the bool is
            // always cleared.
            case 3: // CLOSE DOOR
                {
                    CloseDoor();
                    bLocked = true; //lock the door
                    anim.SetBool("Open", false);
                    break;
                }
                
        }
    }

    public bool IsUsed()
    {
        return bOpen; //Returns Open Event (if door is open)
    }

}
