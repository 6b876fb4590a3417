/*
 * Turns this object toward the player's camera every frame, using the camera that Start reads once
 * from the Player-tagged object.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {
    private Camera mCamera;
    private GameObject EnemyRef;
    // Use this for initialization
    void Start () {
        mCamera = GameObject.FindWithTag("Player").GetComponent<PlayerController>().PlayerCamera;
        EnemyRef = gameObject;
    }
	
	// Update is called once per frame
	void Update () {
        if (EnemyRef != null)
        {
            // Forward points opposite the camera's view, and the camera's down vector serves as
            // up.
            transform.LookAt(transform.position + mCamera.transform.rotation * Vector3.back,
                mCamera.transform.rotation * Vector3.down);
        }
    }
}
