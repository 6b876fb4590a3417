/*
 * Main menu button handlers that show or hide the options canvas, returning UI selection to the
 * object tagged Options when hiding, and quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_MainMenuEvents : MonoBehaviour
{
    [SerializeField]
    private Canvas Options;

    private GameObject options;

    // Start is called before the first frame update
    void Start()
    {
        Options.enabled = false;
        options = GameObject.FindGameObjectWithTag("Options");
    }

    public void ShowOptions()
    {
        Options.enabled = true;
    }

    public void HideOptions()
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(options);
        Options.enabled = false;
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
