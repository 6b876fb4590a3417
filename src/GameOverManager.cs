/*
 * Reloads the current scene with the cursor hidden, or loads a scene by name.
 */
using UnityEngine;

public class GameOverManager : MonoBehaviour
{
    public void Reload()
    {
        Cursor.visible = false;
        Application.LoadLevel(Application.loadedLevel);
    }

    public void LoadLevel(string level)
    {
        Application.LoadLevel(level);
    }
}
