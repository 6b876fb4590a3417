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
        Screen.fullScreen = !Screen.fullScreen;
        // Reads back from Screen rather than the flipped local so fs mirrors whatever state Screen
        // reports.
        fs = Screen.fullScreen;
    }
}
