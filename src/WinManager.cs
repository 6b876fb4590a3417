using UnityEngine;

/// <summary>
/// FinalDoor sets win when the player reaches it; the win screen is then instantiated once, as
/// LossController does with the loss screen.
/// </summary>
public class WinManager : MonoBehaviour
{
    [SerializeField] private GameObject WinUI;
    [HideInInspector]
    public bool win;
    private bool bShown;

    // Update is called once per frame
    void Update()
    {
        if (win && !bShown)
        {
            bShown = true;
            Instantiate(WinUI);
        }
    }
}
