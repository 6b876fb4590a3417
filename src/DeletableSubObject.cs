/*
 * Destroys the GameObject this component sits on, along with its children, when another script
 * calls Delete.
 */
using UnityEngine;

public class DeletableSubObject : MonoBehaviour
{
    public void Delete()
    {
        Destroy(this.gameObject);
    }
}
