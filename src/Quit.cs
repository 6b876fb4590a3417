using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Quit : MonoBehaviour 
{
    /// <summary>
    /// Function name is self-explanatory.
    /// </summary>
    void Start()
    {

    }
    /// <summary>
    /// Function name is self-explanatory.
    /// </summary>
    void Update()
    {

    }
    /// <summary>
    /// This just quits the game when the game is built.
    /// </summary>
    public void doExitGame()
    {
        // Application.Quit has no effect while playing in the editor, so this only closes a built
        // player.
        Application.Quit();
    }
}
