using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the tip prefab that OnScreenText instantiates. A tip with a KeypressContinue other than
/// None removes itself when that key is pressed; OnScreenText waits for that.
/// </summary>
public class TutorialTipScript : MonoBehaviour
{
    public KeyCode KeypressContinue;
    public Text TipText;

    // Update is called once per frame
    void Update()
    {
        if (KeypressContinue != KeyCode.None && Input.GetKeyDown(KeypressContinue))
        {
            Destroy(gameObject);
        }
    }
}
