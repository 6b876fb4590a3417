using UnityEngine;

/// <summary>
/// Replaces the hardware cursor with the texture, hotspot at its top-left corner.
/// </summary>
public class CursorChanger : MonoBehaviour
{

    public Texture2D cursor;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.SetCursor(cursor, Vector2.zero, CursorMode.Auto);
    }

}
