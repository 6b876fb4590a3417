using UnityEngine;

public class fullscreentoggle : MonoBehaviour
{

    public bool fs;

    private void Start()
    {
        fs = Screen.fullScreen;
    }


    private void Update()
    { 
    }

    public void toggle()
    {
        // Screen applies the change only at the end of the frame, so fs takes the new state here.
        fs = !Screen.fullScreen;
        Screen.fullScreen = fs;
    }
}
