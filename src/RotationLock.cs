using UnityEngine;

/// <summary>
/// Stops the attached rigidbody from tipping over on the X and Z axes while leaving Y rotation
/// free.
/// </summary>
public class RotationLock : MonoBehaviour
{
    private GameObject enemy;
    private Rigidbody m_Rigidbody;

    private void Start()
    {

    }

    /// <summary>
    /// Constraints are set again every frame, so anything else clearing them is undone on the next
    /// frame.
    /// </summary>
    void Update()
    {
        //keep rigidbody upright. No enemy should ever fall over, as this is a 2.5D.
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
    }
}
