using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class buttonSounds : MonoBehaviour
{
    private AudioManager am;
    private Button[] buttons;
    private Button buffer;
    // Start is called before the first frame update

    void Start()
    {
        am = FindObjectOfType<AudioManager>();
        
        // Only buttons active at Start get the click sound; buttons created or enabled later get
        // no listener.
        buttons = FindObjectsOfType<Button>();
        for (int i=0;i< buttons.Length; i++)
        {
            buttons[i].onClick.AddListener(() => {
                am.Play("Button Click");
            });
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
