/*
 * Runs the boss enemies (bull, shade and jack) against a player scene and checks their behaviour
 * through frame-stepped time. Each enemy is made from a generated prefab whose private fields are
 * set by name and is then instantiated at an offset from the player. Input is driven through the
 * Vertical (move) and Vertical2 (face) axes, and outcomes are read from the player's health and
 * position, the flashlight's spooked state and decay speed, and which AudioManager sounds are
 * playing. Each test builds a fresh scene in the constructor, so no state is shared between tests.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The scene is loaded again for each test because xUnit makes a new instance per test.
/// </summary>
public class BossTests : GameTest
{
    private readonly PlayerController Player;

    public BossTests()
    {
        Player = LoadPlayerScene();
    }

    /// <summary>
    /// The offset is taken from the player's current position, so x and z are sideways and ahead in
    /// world axes, with no rotation.
    /// </summary>
    private GameObject Spawn(GameObject prefab, float x, float z)
    {
        return Object.Instantiate(prefab, Player.transform.position + new Vector3(x, 0f, z), Quaternion.identity);
    }

    /// <summary>
    /// The extra Animator, LineRenderer and AudioSource give the behaviours components to find.
    /// Fields are set on the prefab's component before Spawn instantiates it. A field name that
    /// does not exist is left to Host.SetField to handle.
    /// </summary>
    private static GameObject Enemy<T>(params (string, object)[] fields) where T : MonoBehaviour
    {
        GameObject enemy = Stage.Enemy(typeof(T).Name, typeof(T));
        enemy.AddComponent<Animator>();
        enemy.AddComponent<LineRenderer>();
        enemy.AddComponent<AudioSource>();
        foreach ((string name, object value) in fields)
        {
            Host.SetField(enemy.GetComponent<T>(), name, value);
        }
        return enemy;
    }

    /// <summary>
    /// These are the bull's tuned values. The tests below rely on them, for example ChargeDamage 25
    /// taking health from 100 to 75.
    /// </summary>
    private GameObject Bull(float z)
    {
        return Spawn(Enemy<AIBehavior_Bull>(("ChargeDamage", 25f), ("ChargeRange", 8f), ("ChargeSpeed", 12f),
            ("ChargeRate", 3f), ("ChargeDelay", 0.5f)), 0f, z);
    }

    private GameObject Shade(float x, float z, bool agent = true)
    {
        GameObject shade = Enemy<AIBehavior_Shade>();
        if (agent)
        {
            // FlashlightAgent is optional so that one test can check that a shade without it
            // ignores the light.
            shade.AddComponent<FlashlightAgent>();
        }
        return Spawn(shade, x, z);
    }

    private GameObject Jack()
    {
        // The five clips are named jack0 to jack4; the fight test identifies the animator stages
        // by these names on Jack's voice source.
        var clips = new AudioClip[5];
        for (int i = 0; i < clips.Length; i++)
        {
            clips[i] = Stage.Clip("jack" + i);
        }
        GameObject jack = Enemy<AIBehavior_Jack>(("LureFadeTime", 1f), ("ChargeDamage", 20f), ("ChargeSpeed", 10f),
            ("Sounds", clips), ("EnemySpawn_0", Stage.Prefab("Goons0")), ("EnemySpawn_1", Stage.Prefab("Goons1")),
            ("EnemySpawn_2", Stage.Prefab("Goons2")));
        jack.AddComponent<FlashlightAgent>();
        // Jack gets a larger box and an AttackRange of 1, and spawns 14 units ahead.
        jack.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        Host.SetField(jack.GetComponent<EnemyController>(), "AttackRange", 1f);
        return Spawn(jack, 0f, 14f);
    }

    /// <summary>
    /// Strength starts at 100, so one bull charge of 25 leaves 75. The tag decides whether the
    /// charge treats the barrel as an obstacle.
    /// </summary>
    private ExplosiveBarrel Barrel(float x, float z, string tag)
    {
        ExplosiveBarrel barrel = null;
        Host.Build(() =>
        {
            var go = new GameObject("Barrel") { tag = tag };
            go.transform.position = Player.transform.position + new Vector3(x, 0f, z);
            go.AddComponent<BoxCollider>();
            barrel = go.AddComponent<ExplosiveBarrel>();
            Host.SetField(barrel, "Strength", 100f);
            Host.SetField(barrel, "ExplodeSFX", Stage.Clip("Explode"));
        });
        return barrel;
    }

    private static AudioSource Sfx(string name)
    {
        var sounds = (Sound[])Host.GetField(Object.FindObjectOfType<AudioManager>(), "Sounds");
        // Array.Find gives null when no sound has this name, so a misspelt name fails with a null
        // dereference rather than an assertion.
        return Array.Find(sounds, s => s.name == name).source;
    }

    private FlashlightController Torch => Player.GetComponentInChildren<FlashlightController>();

    /// <summary>
    /// This is the z difference only, so it is positive when the object is further along +z than
    /// the player.
    /// </summary>
    private float Ahead(GameObject go) => go.transform.position.z - Player.transform.position.z;

    private static void Walk(float vertical, float seconds)
    {
        // The axis is reset afterwards so that later frames do not keep moving the player.
        Host.SetAxis("Vertical", vertical);
        Host.RunSeconds(seconds);
        Host.SetAxis("Vertical", 0f);
    }

    private static void Face(float z)
    {
        Host.SetAxis("Vertical2", z);
        Host.RunFrame();
    }

    private static void RunUntil(Func<bool> done, float seconds)
    {
        // Gives up after seconds × 60 frames, for example 4 → 240 frames. The final assert checks
        // done() once more and fails the test if it is still false.
        for (int i = 0; i < seconds * 60f && !done(); i++)
        {
            Host.RunFrame();
        }
        Assert.True(done());
    }

    [Fact]
    public void BullChasesAttacksThenChargesThroughThePlayer()
    {
        GameObject bull = Bull(12f);
        NavMeshAgent nav = bull.GetComponent<NavMeshAgent>();
        // Spawned 12 ahead, the bull is expected to close in and stop at 6 ahead, already
        // attacking.
        Host.RunSeconds(2.5f);
        Assert.Equal(6f, Ahead(bull), 1);
        Assert.True(bull.GetComponent<EnemyController>().GetAttacking());
        RunUntil(() => Sfx("Roar").isPlaying, 4f);
        Vector3 start = Player.transform.position;
        // A speed of 12 is the bull's ChargeSpeed, so this waits for the charge to begin. Its
        // destination is expected 50 beyond the player's start, and its hit 5 units of knockback.
        RunUntil(() => nav.speed == 12f, 1f);
        Assert.Equal(start.z - 50f, nav.destination.z, 2);
        RunUntil(() => Player.CurrentHealth < 100f, 2f);
        Assert.Equal(75f, Player.CurrentHealth);
        Assert.Equal(start.z - 5f, Player.transform.position.z, 2);
        Host.RunSeconds(3f);
        // The bull is expected to drop back to its normal speed of 3 once the charge is over.
        Assert.Equal(3f, nav.speed);
    }

    [Theory]
    [InlineData("Obstacle", 75f)]
    [InlineData("Untagged", 100f)]
    public void BullChargeDamagesABarrelInItsWayOnlyWhenTaggedObstacle(string tag, float strength)
    {
        ExplosiveBarrel inWay = Barrel(0f, 3f, tag);
        // The barrel 4 to the side stays out of the charge line and must keep its full 100.
        ExplosiveBarrel aside = Barrel(4f, 3f, "Obstacle");
        NavMeshAgent nav = Bull(6f).GetComponent<NavMeshAgent>();
        RunUntil(() => nav.isStopped, 8f);
        Assert.Equal(strength, (float)Host.GetField(inWay, "Strength"));
        Assert.Equal(100f, (float)Host.GetField(aside, "Strength"));
        Assert.Equal(100f, Player.CurrentHealth);
    }

    [Fact]
    public void BullChargeAimsBehindTheTargetsFacingAndGivesUpAfterEightSeconds()
    {
        NavMeshAgent nav = Bull(-5f).GetComponent<NavMeshAgent>();
        RunUntil(() => nav.speed == 12f, 6f);
        // The bull starts 5 behind, so the charge heads further behind. After 7.2 s it is expected
        // roughly 44 behind, still moving, and stopped 0.6 s later.
        Host.RunSeconds(7.2f);
        Assert.InRange(Ahead(nav.gameObject), -44.5f, -43.5f);
        Assert.False(nav.isStopped);
        Host.RunSeconds(0.6f);
        Assert.True(nav.isStopped);
        Host.RunSeconds(3f);
        Assert.Equal(3f, nav.speed);
        Assert.Equal(100f, Player.CurrentHealth);
    }

    [Fact]
    public void ShadeFleesTheLightThenChasesAndSapsOnlyInTheBand()
    {
        GameObject shade = Shade(0f, 15f);
        LineRenderer beam = shade.GetComponent<LineRenderer>();
        // The shade starts 15 ahead in the flashlight's beam, so it is expected to play the scared
        // sound and to end up further ahead once the sound stops.
        Host.RunSeconds(3.3f);
        Assert.True(Sfx("GhostScared").isPlaying);
        float fled = Ahead(shade);
        Host.RunSeconds(0.9f);
        Assert.False(Sfx("GhostScared").isPlaying);
        Assert.True(Ahead(shade) > fled);
        // Facing back turns the light away, and the shade is expected to come in and sap. That
        // raises the decay speed from 0.5 to 0.6, with the beam end lying between the player and
        // the shade.
        Face(-1f);
        Host.RunSeconds(3f);
        Assert.True(Torch.spooked && beam.enabled);
        Assert.Equal(0.6f, Torch.DecaySpeed, 4);
        Assert.InRange(beam.GetPosition(1).z, Player.transform.position.z, shade.transform.position.z);
        // Walking forward, then back, then further back moves the player out of the sapping band
        // and into it again. The last assert shows the decay speed returning to 0.5.
        Walk(1f, 1.1f);
        Assert.False(Torch.spooked || beam.enabled);
        Walk(-1f, 1.1f);
        Assert.True(Torch.spooked && beam.enabled);
        Assert.Equal(0.6f, Torch.DecaySpeed, 4);
        Walk(-1f, 1.2f);
        Assert.False(Torch.spooked || beam.enabled);
        Assert.Equal(0.5f, Torch.DecaySpeed, 4);
    }

    [Fact]
    public void DyingShadeGivesTheFlashlightBack()
    {
        Face(-1f);
        GameObject shade = Shade(0f, 5f);
        LineRenderer beam = shade.GetComponent<LineRenderer>();
        Host.RunSeconds(0.95f);
        Assert.True(Torch.spooked && beam.enabled);
        shade.GetComponent<EnemyController>().ApplyDamage(500f, Player.gameObject);
        Host.RunFrame();
        // The bool conversion on a GameObject is false once it is destroyed.
        Assert.False(shade);
        Assert.False(Torch.spooked || beam.enabled);
        Assert.Equal(0.5f, Torch.DecaySpeed, 4);
    }

    [Fact]
    public void FinishedRoundRemovesSappingShades()
    {
        Face(-1f);
        Host.Build(() =>
        {
            var room = new GameObject("Room");
            // The trigger room sits 2 behind the player, who walks back into it. The two shades
            // ahead first raise the decay speed to 0.7, 0.1 each, and the third shade starts 8
            // behind.
            room.transform.position = Player.transform.position + new Vector3(0f, 0f, -2f);
            room.AddComponent<BoxCollider>().isTrigger = true;
            RoomController controller = room.AddComponent<RoomController>();
            Host.SetField(controller, "Doors", new GameObject[0]);
            Host.SetField(controller, "Spawners", new GameObject[0]);
            Stage.Child(room, "Trigger").AddComponent<DeletableSubObject>();
        });
        GameObject[] shades = { Shade(-1f, 5f), Shade(1f, 5f), Shade(0f, -8f) };
        Host.RunSeconds(0.5f);
        Assert.Equal(0.7f, Torch.DecaySpeed, 4);
        Walk(-1f, 0.5f);
        Assert.True(Sfx("RoundEnd").isPlaying);
        // Finishing the round is expected to destroy all three shades and restore the flashlight.
        Assert.False(shades[0] || shades[1] || shades[2] || Torch.spooked);
        Assert.Equal(0.5f, Torch.DecaySpeed, 4);
    }

    [Fact]
    public void ShadeWithoutFlashlightAgentIgnoresTheLight()
    {
        Shade(0f, 15f, false);
        Host.RunSeconds(4f);
        Assert.False(Sfx("GhostScared").isPlaying);
        Assert.True(Torch.spooked);
    }

    [Fact]
    public void JackLuresAndPopsOutOnlyWhenLitCloseAfterItsGiggle()
    {
        GameObject jack = Jack();
        Canvas ui = jack.GetComponentInChildren<Canvas>();
        Host.RunFrame();
        Assert.True(Sfx("jackMusic").isPlaying);
        // Walking forward and waiting is expected to stop the lure music and keep Jack's canvas
        // hidden.
        Walk(1f, 1.75f);
        Host.RunSeconds(1.5f);
        Assert.False(Sfx("jackMusic").isPlaying || ui.enabled);
        Face(-1f);
        // Backing up with the light turned away is expected to bring the giggle and the music
        // back. Turning and walking forward then lights Jack up close, which should make it pop
        // out.
        Walk(-1f, 1.5f);
        Assert.True(Sfx("jackGiggle").isPlaying && Sfx("jackMusic").isPlaying);
        Face(1f);
        Walk(1f, 1.75f);
        RunUntil(() => ui.enabled, 1f);
        Host.RunSeconds(0.25f);
        Assert.True(jack.GetComponent<Animator>().GetBool("PopOut"));
        Assert.True(Sfx("jackSlam").isPlaying && Sfx("jackCackle").isPlaying);
    }

    [Fact]
    public void JackFightFollowsItsAnimatorStates()
    {
        GameObject jack = Jack();
        Animator animator = jack.GetComponent<Animator>();
        AudioSource voice = jack.GetComponent<AudioSource>();
        // The Animator state is forced directly, so each step of the fight is driven by the test
        // rather than by timing.
        animator.Play("Box Handle");
        Walk(1f, 1.75f);
        Face(-1f);
        Walk(-1f, 1.5f);
        Face(1f);
        Walk(1f, 1.3f);
        RunUntil(() => voice.isPlaying, 1f);
        Assert.Equal("jack0", voice.clip.name);
        float z = Player.transform.position.z;
        // Jack's ChargeDamage of 20 takes health from 100 to 80 and pushes the player back 3.
        RunUntil(() => Player.CurrentHealth < 100f, 3f);
        Assert.Equal(80f, Player.CurrentHealth);
        Assert.Equal(z - 3f, Player.transform.position.z, 2);
        // This stage is expected to deal another 20, spook the flashlight at a decay speed of 5.5,
        // and spawn only the first goon group as a child of Jack.
        animator.Play("Char - Appearance");
        RunUntil(() => Torch.spooked, 3f);
        Assert.Equal(60f, Player.CurrentHealth);
        Assert.Equal("jack2", voice.clip.name);
        Assert.Equal(5.5f, Torch.DecaySpeed, 4);
        Assert.NotNull(jack.transform.Find("Goons0(Clone)"));
        Assert.Null(jack.transform.Find("Goons1(Clone)") ?? jack.transform.Find("Goons2(Clone)"));
        Host.RunSeconds(5f);
        Assert.False(Torch.spooked);
        Assert.Equal(0.5f, Torch.DecaySpeed, 4);
        animator.Play("Char - Seek");
        RunUntil(() => voice.isPlaying && voice.clip.name == "jack3", 2f);
        animator.Play("Char / Box - End");
        RunUntil(() => voice.clip.name == "jack4", 1.5f);
        NavMeshAgent nav = jack.GetComponent<NavMeshAgent>();
        // A speed of 10 is Jack's ChargeSpeed, so this waits for the charge to start.
        RunUntil(() => nav.speed == 10f, 3f);
        float health = Player.CurrentHealth;
        // Sidesteps the charge, which then ends on its timeout.
        Player.transform.position += Vector3.right * 4f;
        RunUntil(() => nav.speed == 3f, 5f);
        Assert.True(Player.CurrentHealth >= health);
    }

    [Fact]
    public void JackFindsASoundManagerMadeAfterIt()
    {
        // Jack is spawned while no AudioManager exists. The manager is built after Jack, and
        // Jack's music is still expected to play on it.
        Object.Destroy(Object.FindObjectOfType<AudioManager>().gameObject);
        Host.RunFrame();
        Jack();
        Host.Build(() => Stage.Audio());
        Host.RunFrame();
        Assert.True(Sfx("jackMusic").isPlaying);
    }
}
