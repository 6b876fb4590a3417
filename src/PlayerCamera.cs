using UnityEngine;

/// <summary>
/// Each frame the camera eases toward FinalPosition. That target only moves to the pivot when the
/// pivot area is clear, the vertical gap grows too large, or snapping triggers.
/// </summary>
public class PlayerCamera : MonoBehaviour
{
    [Header("Camera Movement"), Tooltip("The Height of the camera represents how far above the player the camera resides for gameplay."), Range(10.0f, 30.0f), SerializeField]
    private float CameraHeight;
    [Tooltip("The Speed of the camera is the rate by which it follows the player. It causes a smoothing or dampening effect on movement."), Range(0.0f, 0.5f), SerializeField]
    private float CameraSpeed;

    [Header("Spring Arm"), Tooltip("The Size of the camera is the size of collision in the gameworld. This is used for the spring arm."), Range(0.5f, 5.0f), SerializeField]
    private float CameraSize;

    [Header("Camera Snapping"), Tooltip("Enable this to automatically snap the camera to the player if they get too far away while the camera is still colliding."), SerializeField]
    private bool CameraSnapping = false;
    [Tooltip("The SnapDistance is the farthest point the player can get from the camera without the camera snapping to them, if you have CameraSnapping enabled."), Range(1.0f, 8.0f), SerializeField]
    private float SnapDistance;


    private GameObject PlayerCharacter;//Used for following the player character.
    private Vector3 FinalPosition;//The position the camera wants to reside based on the camera logic.
    private Vector3 Pivot;//The pivot of the camera is the position above the player whihc the camera is to try an stay above.
    private bool CameraColliding;//Yes or no camera is colliding with something.
    private bool bAllowTick = true;//Constantly freeze the camera's positioning based on this bool to allow the camera to stop following the player.
    /// <summary>
    /// Function name is self-explanatory.
    /// </summary>
    void Start()
    {
        PlayerCharacter = GameObject.FindWithTag("Player");
        // Requires an object tagged Player. FindWithTag returns null otherwise, and this line
        // throws.
        FinalPosition = PlayerCharacter.transform.position + new Vector3(0.0f, CameraHeight, 0.0f);
    }
    /// <summary>
    /// The basic logic for the camera.
    /// 
    /// The camera follows the player based on the CameraHeight and CameraSpeed.
    /// It collides with objects and will not move past any object within the 
    /// game world. If the player gets too far away to the point visually the camera
    /// does not move with them or the object blocking it's view, if the CameraSnapping
    /// is enabled, it will snap to the player position in the x,z axis.
    /// 
    /// If you disable the camera from following the player, it is frozen the position.
    /// </summary>
    void Update()
    {
        if (PlayerCharacter && bAllowTick)
        {
            Pivot = PlayerCharacter.transform.position + new Vector3(0.0f, CameraHeight, 0.0f);//Pivot is where the camera wants to be, CameraHeight above the player. 

            CameraColliding = false;//Resets the camera collision detection.

            // The default layer mask matches every collider. With height 10 and size 5, the sphere
            // spans 5 to 15 units above the player.
            Collider[] overlappedObjects = Physics.OverlapSphere(Pivot, CameraSize);//Sphere collidier is pretty basic in detecting objects that want to block the camera.
            CameraColliding = (overlappedObjects.Length != 0) ? true : false;//Basic camera collision return statement.

            // While blocked, the old target is kept unless the camera's vertical gap to the player
            // exceeds CameraHeight. For example, with height 15, the camera at y=15 and the player
            // dropping to y=-1 gives a gap of 16, so the camera follows anyway.
            if (!CameraColliding || Vector3.Distance(new Vector3(0.0f, gameObject.transform.position.y, 0.0f), new Vector3(0.0f, PlayerCharacter.transform.position.y, 0.0f)) > CameraHeight)
            {
                FinalPosition = Pivot;//If the camera is not colliding with anything OR
                                      // the camera is currently behind a huge wall well above the camera, but void of the player character, 
                                      // Then the camera can go where it wants to reclaim the player.
            }
            // This lerps the camera gameobject to the pivot position with a little speed to enable smooth gameplay, not so much janky camera.
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, FinalPosition, CameraSpeed);


            float PlayerDistance = Vector3.Distance(new Vector3(gameObject.transform.position.x, 0, gameObject.transform.position.z),// Measures the distance between
                                                   new Vector3(PlayerCharacter.transform.position.x, 0, PlayerCharacter.transform.position.z));//both  the X and Z axes between the player and the camera only.



            // The new target is reached through the Lerp on later frames, not on this one.
            if (CameraSnapping && PlayerDistance >= SnapDistance)//Checks to see if CameraSnapping is enabled and if it is on, if the player distance is greater than the snap distance.
            {
                FinalPosition = Pivot;// Instantly snaps the camera onto the player on the X and Z axes if the camera become too far away from the player.
            }
        }
    }
    /// <summary>
    /// This function ONLY resets the camera to the player position centered above the player.
    /// It will not allow the camera to collide with any items
    /// and instantly snaps the camera to the pivot position.
    /// </summary>
    public void ResetCamera()
    {
        bAllowTick = false;
        CameraColliding = false;

        float BufferedSpeed = CameraSpeed;
        CameraSpeed = 500.0f;
        // Needs Start to have found the player, or this throws.
        Pivot = PlayerCharacter.transform.position + new Vector3(0.0f, CameraHeight, 0.0f);
        FinalPosition = Pivot;
        // The position is set directly, bypassing the overlap test, so the camera may end up
        // inside an obstacle.
        gameObject.transform.position = FinalPosition;
        bAllowTick = true;

        CameraSpeed = BufferedSpeed;//Resets the camera speed back to what you originally had.
    }
    /// <summary>
    /// Purely just a public access function for the pivot.
    /// </summary>
    /// <returns>Returns the camera pivot.</returns>
    public Vector3 GetPivot()
    {
        // Holds the value from the last Update or ResetCamera, or Vector3.zero before either has
        // run.
        return Pivot;
    }
    /// <summary>
    /// Purely just a public access function for the position that the camera wants to 
    /// reside.
    /// </summary>
    /// <returns>Returns the final position of the camera.</returns>
    public Vector3 GetFinalPosition()
    {
        return FinalPosition;
    }
}
