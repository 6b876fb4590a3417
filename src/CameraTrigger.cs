/*
 * Moves the camera to this trigger's room when an object named Player enters. It writes the room
 * floor's x and z and a chosen height into the camera's CameraBehavior, which positions the camera
 * from those values.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour
{
    public GameObject room;
    GameObject floor;
    public float newPosX;
    public float newPosZ;
    [Range(5,100)]
    public float newCameraHeight = 15.5f;
    public Camera camera;
    public CameraBehavior camBehavior;
    
    void Start()
    {
        floor = room.transform.Find("Floor").gameObject;
        camBehavior = camera.GetComponent<CameraBehavior>();
        // The floor position is read only once in Start, so later floor movement isn't picked up.
        newPosX = floor.transform.position.x;
        newPosZ = floor.transform.position.z;
    }
     
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            camBehavior.floorPosX = newPosX;
            camBehavior.floorPosZ = newPosZ;
            camBehavior.cameraHeight = newCameraHeight;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
