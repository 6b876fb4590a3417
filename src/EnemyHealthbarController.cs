using UnityEngine;
using UnityEngine.UI;

public class EnemyHealthbarController : MonoBehaviour {

    GameObject enemy;
    EnemyController ec;
    Image healthbar;

    // Use this for initialization
    void Start () {
        enemy = gameObject;
        healthbar = GetComponent<Image> ();
        ec = enemy.GetComponentInParent<EnemyController> ();
        
    }
	
    // Update is called once per frame
    void Update () {
        // Image.fillAmount is clamped to 0–1, so negative enemy health shows an empty bar.
        healthbar.fillAmount = ec.GetHealth () / ec.GetMaxHealth ();
        
    }
}
