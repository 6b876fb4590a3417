using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void HorizontalAxisMovesThePlayerAtSpeed()
    {
        PlayerController player = LoadPlayerScene();
        Vector3 start = player.transform.position;
        Host.SetAxis("Horizontal", 1f);
        Host.RunSeconds(1f);
        Assert.Equal(start.x + 4f, player.transform.position.x, 2);
        Assert.Equal(start.z, player.transform.position.z, 2);
    }
}
