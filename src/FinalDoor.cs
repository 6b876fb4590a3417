using UnityEngine;

public class FinalDoor : MonoBehaviour {
    public GameObject winTracker;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// OnTriggerEnter needs a trigger collider here and a Rigidbody on one of the two objects.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            winTracker.GetComponent<WinManager>().win = true;
        }
    }
}
