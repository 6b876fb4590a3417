/*
 * An empty marker component: FlashlightController counts an Enemy-tagged collider as seen only
 * when its object carries this component.
 */
using UnityEngine;

public class FlashlightAgent : MonoBehaviour {

}
