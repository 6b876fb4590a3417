using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

public class PauseController : MonoBehaviour
{
    private GameObject[] pauseObjs;
    private Canvas canvas;
    private GameObject player;
    private GameObject firstButton;
    private PlayerController pc;

    // Start is called before the first frame update
    void Start()
    {
        // Expects a UI object named exactly "Play Button" to give controller and keyboard
        // navigation a starting selection.
        firstButton = GameObject.Find("Play Button");
        EventSystem.current.SetSelectedGameObject(firstButton);
        Debug.Log("Pause Button Set");
        // Resets time on scene start, because a previous scene may have left timeScale at 0.
        Time.timeScale = 1; // Might break on slow machines.
        pauseObjs = GameObject.FindGameObjectsWithTag("Pause");
        player = GameObject.FindGameObjectWithTag("Player");
        pc = player.GetComponent<PlayerController>(); //Extracting player movement script
        // Pause objects start hidden. They must be found while still active, because
        // FindGameObjectsWithTag skips inactive objects.
        hidePaused(); //This lets you unpause with escape button //Beginning of code for pause

    }
    private void Update()
    {
        // Escape toggles pause only while player input is allowed, so it does nothing during keyed
        // tips or after a loss. Losing window focus always forces a pause.
        if ((Input.GetKeyDown(KeyCode.Escape) && player.GetComponent<PlayerController>().GetAllowInput()) || !Application.isFocused)
        {
            
            // The focus check puts this in the pause branch every frame while unfocused, so the
            // game stays paused until Escape is pressed after focus returns.
            if (Time.timeScale == 1 || !Application.isFocused)
            {
                Time.timeScale = 0;
                showPaused();
            }
            else
            {
                // Only the exact values 1 and 0 toggle. Any other timeScale leaves the pause state
                // unchanged.
                if (Time.timeScale == 0)
                {
                    Time.timeScale = 1;
                    hidePaused();
                }
            }
        }
    }
    public void Reload()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Same toggle as the Escape key, for UI buttons.
    /// </summary>
    public void pauseControl()
    {
        if (Time.timeScale == 1)
        {
            Time.timeScale = 0;
            showPaused();
        }
        else
        {
            if (Time.timeScale == 0)
            {
                Time.timeScale = 1;
                hidePaused();
            }
        }
    }
    /// <summary>
    /// Also blocks aiming, so clicking menu buttons does not turn the player.
    /// </summary>
    public void showPaused()
    {
        Cursor.visible = true;
        pc.SetAllowRotation(false);

        foreach (GameObject g in pauseObjs)
        {
            g.SetActive(true);
        }


    }
    public void hidePaused()
    {
        Cursor.visible = false;
        pc.SetAllowRotation(true);
        foreach (GameObject g in pauseObjs)
        {
            g.SetActive(false);
        }


    }


    //Relocates to level defined at the pressed button.
    public void LoadLevel(string level)
    {
        Cursor.visible = true;
        Application.LoadLevel(level);
        // timeScale is reset after the load call so the new scene does not start frozen.
        Time.timeScale = 1;
    }

    //Relocates to Hub Scene
    public void ToHub()
    {
        Cursor.visible = false;
        Application.LoadLevel("Hub");
        Time.timeScale = 1;
    }

    public void Difficulty()
    {

        Cursor.visible = false;

        // Remove the difficulty level as a level they've completed, so they can select a different one.
        if (player.GetComponent<PlayerController>().CompletedLevels.Contains(99)) { player.GetComponent<PlayerController>().CompletedLevels.Remove(99); }

        Application.LoadLevel("Hub");
        Time.timeScale = 1;
    }
    


}
