using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Applies a resolution picked from the dropdown, only where the platform check in Update allows
/// it.
/// </summary>
public class Resolution_Manager : MonoBehaviour
{
    [SerializeField] private Toggle FullscreenToggler;
    public GameObject fullscreen;
    public Dropdown dropdownMenu;
    public Toggle togglefullscreen;

    private int resw;
    private int resh;
    private bool isfullscreen;
    private bool isclicked = false;
    private int selection;

    // Set the window size.
    private void Start()
    {
        //set hardware settings
        isfullscreen = fullscreen.GetComponent<fullscreentoggle>().fs;
        togglefullscreen = fullscreen.GetComponent<Toggle>();
        // The toggle shows the real window mode, which fullscreentoggle may not have read yet.
        isfullscreen = Screen.fullScreen;

        if(FullscreenToggler)
        {
            FullscreenToggler.SetIsOnWithoutNotify(Screen.fullScreen);
        }

        dropdownMenu = GetComponent<Dropdown>();
        dropdownMenu.onValueChanged.AddListener(delegate { DropdownValueChanged(dropdownMenu); });
        resw = Screen.width;
        resh = Screen.height;
        togglefullscreen.SetIsOnWithoutNotify(isfullscreen);

        // Marks a change as pending so the first allowed Update applies the resolution once.
        changeresolution();
    }

    private void DropdownValueChanged(Dropdown change)
   {
        selection = change.value;
   }

    public void changeresolution()
    {
        isclicked = true;
    }

    /// <summary>
    /// Dropdown indices 0 to 2 map to fixed sizes; any other index keeps the last width and height,
    /// which start as the current screen size.
    /// </summary>
    void getwandh()
    {
        //depending on settings selected, change.
        switch (selection)
        {
            case 0:
                resw=1280;
                resh=720;
                break;

            case 1:
                resw=1366;
                resh=768;
                break;

            case 2:
                resw=1600;
                resh=900;
                break;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        isfullscreen = fullscreen.GetComponent<fullscreentoggle>().fs;
        // On WebGL only apply while fullscreen; always apply on Windows.
        if (Application.platform == RuntimePlatform.WebGLPlayer && isfullscreen || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // isclicked is cleared only after a resolution is applied, so a pending change waits
            // until the platform condition holds.
            if (isclicked)
            {
                getwandh();
                ResultionChange();
            }
        }
    }
    // Change the windows size.
    public void ResultionChange()
    {
        Screen.SetResolution(resw, resh, isfullscreen);
        isclicked = false;
    }
}
