/*
 * Drives scenes through the static Host and Stage helpers and checks each camera-related
 * component: the follow camera's easing, blocking and snapping, screen shake, the room camera and
 * its triggers, the minimap, billboard facing, crosshair and cursor, and the flashlight's spook
 * decay and vision cone. Each test loads the player scene or builds objects, advances simulated
 * time with RunFrame or RunSeconds, then reads positions and component state. The helpers only
 * build colliders and rooms, drive input and compare vectors with a tolerance.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    /// <summary>
    /// Holds the horizontal axis at full right for the given seconds and then releases it, so later
    /// frames see no input; in these tests one second of walking carries the player four units
    /// along x.
    /// </summary>
    static void Walk(float seconds)
    {
        Host.SetAxis("Horizontal", 1f);
        Host.RunSeconds(seconds);
        Host.SetAxis("Horizontal", 0f);
    }

    /// <summary>
    /// Creates a named object at a position with a box collider of the given size; callers add
    /// trigger flags, bodies or scripts afterwards.
    /// </summary>
    static GameObject Box(string name, Vector3 at, Vector3 size)
    {
        var box = new GameObject(name);
        box.transform.position = at;
        box.AddComponent<BoxCollider>().size = size;
        return box;
    }

    /// <summary>
    /// The room is only a parent whose Floor child sits at (x, 0, z); the room camera test expects
    /// the camera placed relative to this floor.
    /// </summary>
    static GameObject Room(float x, float z)
    {
        var room = new GameObject("Room");
        Stage.Child(room, "Floor").transform.position = new Vector3(x, 0f, z);
        return room;
    }

    /// <summary>
    /// Passes when the two points are within 0.05 units; the actual vector is the failure message.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.05f, actual.ToString());
    }

    static Transform Cam()
    {
        return Camera.main.transform;
    }

    [Fact]
    public void PlayerCameraEasesToHeightAboveThePlayerAndStaysThere()
    {
        Vector3 p = LoadPlayerScene().transform.position;
        Walk(1f);
        // After one second of walking the camera has covered only part of the four units, between
        // one and three and a half, so it eases rather than jumps.
        Assert.InRange(Cam().position.x - p.x, 1f, 3.5f);
        Host.RunSeconds(2f);
        // Two more idle seconds let it settle exactly 15 above the player's new position, four
        // units right of the start.
        Near(p + new Vector3(4f, 15f, 0f), Cam().position);
    }

    [Theory]
    [InlineData(false, 2.5f)]
    [InlineData(true, 4f)]
    public void BlockedCameraHoldsItsTargetUnlessSnappingRetargets(bool snapping, float endX)
    {
        Vector3 p = LoadPlayerScene().transform.position;
        // The beam's collider sits exactly where the camera wants to go, 15 above the player's end
        // point, and reaches three units up and down from there.
        Host.Build(() => Box("Beam", p + new Vector3(4f, 15f, 0f), new Vector3(1f, 6f, 1f)));
        var follow = Cam().GetComponent<PlayerCamera>();
        // With snapping off the camera stops 2.5 units along; with snapping on and a snap distance
        // of 1 it reaches the full 4-unit target, as the inline data expects.
        Host.SetField(follow, "CameraSnapping", snapping);
        Host.SetField(follow, "SnapDistance", 1f);
        Walk(1f);
        Host.RunSeconds(2f);
        Assert.Equal(endX, Cam().position.x - p.x, 1);
    }

    [Fact]
    public void BlockedCameraFollowsOnceTheDropPassesCameraHeight()
    {
        PlayerController player = LoadPlayerScene();
        Vector3 p = player.transform.position;
        Host.Build(() => Box("Beam", p + new Vector3(4f, 15f, 0f), new Vector3(1f, 6f, 1f)));
        Walk(1f);
        // Dropping the player two units below its start lowers the target to 13 above the start;
        // the camera is expected to follow there rather than hold as in the blocked test.
        player.transform.position = p + new Vector3(4f, -2f, 0f);
        Host.RunSeconds(3f);
        Near(p + new Vector3(4f, 13f, 0f), Cam().position);
    }

    [Fact]
    public void SpawnResetsTheCameraStraightToThePivot()
    {
        Vector3 p = LoadPlayerScene().transform.position;
        // Ruling out a spawn at the origin means the next check proves the camera moved to the
        // player rather than starting above the origin.
        Assert.NotEqual(Vector3.zero, p);
        Near(p + new Vector3(0f, 15f, 0f), Cam().position);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ShakeMovesTheCameraOffItsPositionOnlyWhileEnabledForItsDurationAndPutsItBack(bool enabled)
    {
        LoadPlayerScene();
        // Zero follow speed keeps the follow camera from moving it, so any displacement measured
        // below comes from the shake alone.
        Host.SetField(Cam().GetComponent<PlayerCamera>(), "CameraSpeed", 0f);
        var shake = Cam().GetComponent<CameraShake>();
        shake.bEnabled = enabled;
        Vector3 rest = Cam().position;
        shake.ScreenShake();
        float moved = 0f;
        for (int i = 0; i < 60; i++)
        {
            Host.RunFrame();
            // Tracks the largest distance from the rest position over sixty frames; a disabled
            // shake must stay within 0.02.
            moved = Mathf.Max(moved, Vector3.Distance(rest, Cam().position));
        }
        Assert.Equal(enabled, moved > 0.02f);
        Host.RunSeconds(0.1f);
        // Exact equality: after the shake ends the camera must be back on its rest position, not
        // merely near it.
        Assert.True(rest == Cam().position);
        // The rifle's shake: its ease-out starts at the end (EaseOutTime 0).
        shake.ScreenShake(0.2f, 0.5f, 0.02f, 0f, 0.25f);
        for (int i = 0; i < 40; i++)
        {
            Host.RunFrame();
            // Each frame checks that the x coordinate is still a finite number.
            Assert.True(float.IsFinite(Cam().position.x), Cam().position.ToString());
        }
    }

    [Fact]
    public void RoomCameraSitsOverTheFloorAndMovesOnlyWhenThePlayerEntersATrigger()
    {
        Vector3 p = LoadPlayerScene().transform.position;
        CameraBehavior view = null;
        Host.Build(() =>
        {
            // The room camera is built by hand with its own Camera and a floor at (10, 0, 20),
            // plus a door trigger three units right of the player that should move it to the floor
            // at (30, 0, 40) at height 20.
            view = new GameObject("RoomCamera").AddComponent<CameraBehavior>();
            view.gameObject.AddComponent<Camera>();
            view.room = Room(10f, 20f);
            var trigger = Box("Door", p + new Vector3(3f, 0f, 0f), Vector3.one).AddComponent<CameraTrigger>();
            trigger.GetComponent<BoxCollider>().isTrigger = true;
            trigger.room = Room(30f, 40f);
            trigger.camera = view.GetComponent<Camera>();
            trigger.newCameraHeight = 20f;
        });
        Host.RunFrame();
        // The first frame places the camera 15.5 above the floor and 5.7 units back on z.
        Near(new Vector3(10f, 15.5f, 14.3f), view.transform.position);
        // A rigidbody that is not the player enters the trigger; the height stays 15.5, so only
        // the player counts.
        Host.Build(() => Box("Zombunny", p + new Vector3(3f, 0f, 0f), Vector3.one).AddComponent<Rigidbody>());
        Host.RunFrame();
        Assert.Equal(15.5f, view.transform.position.y);
        Walk(1f);
        // Walking the player through the door moves the camera to the new floor at height 20, now
        // 7.82 units back on z.
        Near(new Vector3(30f, 20f, 32.18f), view.transform.position);
    }

    [Fact]
    public void MinimapCameraWaitsForThePlayerThenFollows20Above()
    {
        var map = new GameObject("Minimap");
        Host.Build(() => map.AddComponent<minimapCamera>());
        Host.RunSeconds(0.5f);
        // With no Player-tagged object yet the minimap stays at the origin instead of failing.
        Assert.Equal(Vector3.zero, map.transform.position);
        Host.Build(() => Stage.PlayerScene());
        Walk(1f);
        // Once the player scene exists the minimap follows 20 units above the player.
        Near(GameObject.FindWithTag("Player").transform.position + new Vector3(0f, 20f, 0f), map.transform.position);
    }

    [Fact]
    public void LookAtCameraFacesAlongThePlayerCameraRotation()
    {
        LoadPlayerScene(() => new GameObject("Bar").AddComponent<LookAtCamera>());
        Transform bar = GameObject.Find("Bar").transform;
        Cam().rotation = Quaternion.Euler(60f, 30f, 0f);
        Host.RunFrame();
        // The bar faces opposite the camera's forward and up, matching the camera's rotation
        // rather than pointing at its position.
        Near(-Cam().forward, bar.forward);
        Near(-Cam().up, bar.up);
    }

    [Fact]
    public void CrosshairTracksTheMouseWithTheCursorHiddenAndCursorChangerSetsTheCursor()
    {
        var arrow = new Texture2D(32, 32);
        LoadPlayerScene(() =>
        {
            new GameObject("Crosshair").AddComponent<Crosshair>();
            new GameObject("Cursor").AddComponent<CursorChanger>().cursor = arrow;
        });
        Host.SetMousePosition(new Vector3(100f, 200f, 0f));
        Host.RunFrame();
        // The crosshair's transform takes the mouse's screen position directly.
        Near(new Vector3(100f, 200f, 0f), GameObject.Find("Crosshair").transform.position);
        Assert.False(Cursor.visible);
        Assert.Same(arrow, Host.CursorTexture);
    }

    [Fact]
    public void SpookDecaysTheLightAndSpeedAlongTheCurvesThenRecovers()
    {
        PlayerController player = LoadPlayerScene();
        var torch = player.GetComponentInChildren<FlashlightController>();
        Light light = torch.GetComponent<Light>();
        // Linear curves make the expected values easy to trace; with DecaySpeed 2 one spooked
        // second reads every curve at time 2.
        Host.SetField(torch, "IntensityDecay", AnimationCurve.Linear(0f, 1f, 10f, 0f));
        Host.SetField(torch, "RangeDecay", AnimationCurve.Linear(0f, 1f, 10f, 0.5f));
        Host.SetField(torch, "SpeedDecay", AnimationCurve.Linear(0f, 1f, 10f, 0.25f));
        Host.SetField(torch, "AngleDecay", AnimationCurve.Linear(0f, 1f, 4f, 0f));
        torch.DecaySpeed = 2f;
        torch.spooked = true;
        Host.RunSeconds(1f);
        // At time 2 intensity is 1 - 2/10 = 0.8, range scales by 0.9, angle by 0.5 and speed by
        // 0.85, which puts range, angle and speed at 9, 15 and 3.4.
        Assert.Equal(new[] { 0.8f, 9f, 15f, 3.4f }, new[] { light.intensity, light.range, light.spotAngle, player.Speed }, new Close());
        torch.enabled = false;
        torch.enabled = true;
        torch.spooked = false;
        Host.RunSeconds(1f);
        // After one calm second every value matches its curve at time 1: intensity 0.9, range
        // factor 0.95, angle factor 0.75 and speed factor 0.925.
        Assert.Equal(new[] { 0.9f, 9.5f, 22.5f, 3.7f }, new[] { light.intensity, light.range, light.spotAngle, player.Speed }, new Close());
    }

    [Theory]
    [InlineData(0f, 5f, true, true)]
    [InlineData(0f, -5f, true, false)]
    [InlineData(5f, 5f, true, false)]
    [InlineData(0f, 10.3f, true, false)]
    [InlineData(0f, 5f, false, false)]
    public void FlashlightSeesOnlyEnemiesWithAnAgentInItsCone(float x, float z, bool agent, bool seen)
    {
        PlayerController player = LoadPlayerScene();
        GameObject enemy = null;
        Host.Build(() =>
        {
            // A lit box with an agent sits three units along z as a second enemy, so the check
            // must judge the given object, not just any agent.
            Box("Lit", player.transform.position + new Vector3(0f, 0f, 3f), Vector3.one).AddComponent<FlashlightAgent>().tag = "Enemy";
            enemy = Box("Enemy", player.transform.position + new Vector3(x, 0f, z), Vector3.one);
            enemy.tag = "Enemy";
            // The inline cases cover an enemy in the cone at z 5, one behind at z -5, one off to
            // the side at (5, 5), one past the range at z 10.3, and one with no FlashlightAgent.
            if (agent)
            {
                enemy.AddComponent<FlashlightAgent>();
            }
        });
        Host.RunSeconds(1f);
        Assert.Equal(seen, player.IsInFlashlight(enemy));
    }

    class Close : System.Collections.Generic.IEqualityComparer<float>
    {
        /// <summary>
        /// Compares element by element with a tolerance of 0.01.
        /// </summary>
        public bool Equals(float a, float b) => Mathf.Abs(a - b) < 0.01f;
        /// <summary>
        /// A constant hash puts every value in one bucket, so tolerance equality never conflicts
        /// with hashing.
        /// </summary>
        public int GetHashCode(float f) => 0;
    }
}
