using UnityEngine;

public class CameraBehavior : MonoBehaviour
{
    public GameObject room;
    GameObject floor;
    public float floorPosX;
    public float floorPosZ;
    private float heightOffset;
    public float cameraHeight = 15.5f;
    public Light minimapLight;
    
    // Start is called before the first frame update
    void Start()
    {
        // Requires the room to have a direct child named "Floor"; otherwise this throws.
        floor = room.transform.Find("Floor").gameObject;
        floorPosX = floor.transform.position.x;
        floorPosZ = floor.transform.position.z;
    }

    // Update is called once per frame
    void Update()
    {
        // Angles are in radians (0.436 is about 25 degrees, 1.134 about 65 degrees), so the offset
        // is about 0.466 times the height; at 15.5 that is about 7.2, giving z = floor z - 5.7.
        heightOffset = cameraHeight*Mathf.Sin(0.436f)/Mathf.Sin(1.134f);
        // Recomputed every frame so that height and floor position written by CameraTrigger take
        // effect immediately.
        transform.position = new Vector3(floorPosX, cameraHeight, (floorPosZ-heightOffset+1.5f));
    }
}
