using System;
using UnityEngine;
using Xunit;

// The stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh world for each, and the player scene when a test asks for it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
    }

    /// <summary>
    /// Builds the player scene (registered as "Level") and runs its first frame.
    /// </summary>
    protected static PlayerController LoadPlayerScene(Action extra = null)
    {
        PlayerController player = null;
        Host.RegisterScene("Level", () =>
        {
            player = Stage.PlayerScene();
            extra?.Invoke();
        });
        Host.LoadScene("Level");
        Host.RunFrame();
        return GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }
}
