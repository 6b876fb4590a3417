using UnityEngine;

/// <summary>
/// RequireComponent ensures the BoxCollider that Start fetches is always present.
/// </summary>
[RequireComponent(typeof(BoxCollider)), RequireComponent(typeof(ParticleSystem))]
public class DoorScript : MonoBehaviour, IUsable
{
    private bool bLocked;//If you deactivated the lock door.
    [SerializeField]
    private bool bPermalock;//If you don't want the door to have access to lock mechanics.
    [SerializeField]
    private bool bStartLocked;//Whether or not the door should start closed and locked.

    private bool bOpen;//If the door is open yet.
    private BoxCollider Collision;//The collision in the game world for the door.
    private ParticleSystem[] ParticleDoor;//The door activation particle effect.
    /// <summary>
    /// Function name is self-explanatory.
    /// </summary>
    void Start()
    {
        bLocked = true;
        Collision = gameObject.GetComponent<BoxCollider>();
        ParticleDoor = gameObject.GetComponentsInChildren<ParticleSystem>();
        // If bPermalock is set and bStartLocked is not, OpenDoor changes nothing, so the collider
        // and markers keep their scene state.
        if (bStartLocked)
        {
            CloseDoor();
        }
        else
        {
            OpenDoor();
        }
    }
    /// <summary>
    /// Called from Start and from Use through the IUsable interface.
    /// Opening the door is dependant on whether or not the door is permanently locked. 
    /// Note: It also deactivates the collider for the door and deactivates the
    /// dot particle effect.
    /// </summary>
    private void OpenDoor()
    {
        // Permalock only blocks opening. CloseDoor ignores it, so a permalocked door can still be
        // closed but never reopened.
        if (!bPermalock)
        {
            bOpen = true;
            // Disabling the collider is what lets the player pass through.
            Collision.enabled = false;
            for (int a = 0; a < ParticleDoor.Length; a++)
            {
                // The array is cached once in Start, so entries destroyed since then show up as
                // null here and are skipped. The door's own system is skipped too, so the door
                // itself stays active.
                if (ParticleDoor[a] && ParticleDoor[a].gameObject != gameObject)
                {
                    ParticleDoor[a].gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Called from Start and from Use through the IUsable interface.
    /// Closing the door reactivates the collider for the door and reactivates the
    /// dot particle effect.
    /// </summary>
    private void CloseDoor()
    {
        Collision.enabled = true;
        bOpen = false;
        for (int a = 0; a < ParticleDoor.Length; a++)
        {
            // Skips destroyed entries, as in OpenDoor.
            if (ParticleDoor[a])
            {
                ParticleDoor[a].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The IUsable interface in this case makes it so the use component will immediately
    /// call this funciton upon activation. There is two options for the player to call
    /// upon this door object.
    /// Open the door: Opens the door.
    /// Close the door: Closes the door.
    /// </summary>
    /// <param name="Source">This is the player's object, regardless of intterest.</param>
    /// <param name="UseIndex">This is the mode of how the player is interacting with the door.</param>
    public void Use(GameObject Source, int UseIndex = 0)
    {
        // Index values other than 0 and 1 are ignored. The default of 0 means a plain Use call
        // opens the door.
        switch (UseIndex)
        {
            // It says Use, but this is called to open the door.
            case 0:
                OpenDoor();
                break;
            //It says Use, but this is called to close the door.
            case 1:
                CloseDoor();
                break;
        }
    }
    /// <summary>
    /// This returns if the door is open yet. This is here only to satisfy the Iusable
    /// interface. Please use this function only as a means to satisfy the interface
    /// requirements.
    /// </summary>
    /// <returns>Returns if the door is open or not.</returns>
    public bool IsUsed()
    {
        // Stays false on a permalocked door, since OpenDoor never sets it there.
        return bOpen;
    }
}
