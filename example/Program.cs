using UnityEngine;

/// <summary>
/// The host's part: builds one scene in code from the game's classes, feeds input and runs frames.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Host.RegisterScene("Level", () => Stage.PlayerScene());
        Host.LoadScene("Level");
        Host.RunSeconds(1f);
        return 0;
    }
}
