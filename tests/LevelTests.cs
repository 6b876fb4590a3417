/*
 * Covers room waves, doors, level barriers, explosive barrels, the final win door and a few scene
 * effects. Each test builds a player scene, then steps it with Host frames and seconds. Box, Spawn
 * and LockedDoor place objects at offsets from one shared Origin. Foe makes enemies whose Speed is
 * zero, so they stay where they are put. Walk moves the player right until a condition holds, and
 * Playing checks the AudioManager's sources by clip name. LoadRoom fills the room, doors and
 * spawners fields, so the room tests must call it before they read those fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : GameTest
{
    /// <summary>
    /// Every object position in this class is an offset from this point, so assertions compare
    /// against Origin plus an offset and never against absolute coordinates.
    /// </summary>
    static readonly Vector3 Origin = new Vector3(-50.31f, 0.0043f, -80.74f);
    /// <summary>
    /// room, doors and spawners are null until LoadRoom's build callback assigns them.
    /// </summary>
    RoomController room;
    GameObject[] doors, spawners;

    /// <summary>
    /// Places the object at Origin+(x,0,z) with a BoxCollider whose trigger flag is given, then
    /// adds each extra type in order. For example, ("DoorA", 0, 5, false, DoorScript) gives a solid
    /// door at Origin+(0,0,5).
    /// </summary>
    static GameObject Box(string name, float x, float z, bool trigger, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.position = Origin + new Vector3(x, 0f, z);
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        Array.ForEach(types, t => go.AddComponent(t));
        return go;
    }

    /// <summary>
    /// Uses AIBehavior_Zombunny when no behaviour is given, and sets the private Speed to 0 so
    /// placed enemies keep their positions for distance-based checks.
    /// </summary>
    static GameObject Foe(string name = "Bunny", Type behaviour = null)
    {
        GameObject foe = Stage.Enemy(name, behaviour ?? typeof(AIBehavior_Zombunny));
        Host.SetField(foe.GetComponent<EnemyController>(), "Speed", 0f);
        foe.AddComponent<Animator>();
        foe.AddComponent<LineRenderer>();
        return foe;
    }

    static GameObject Spawn(GameObject prefab, float x, float z) => Object.Instantiate(prefab, Origin + new Vector3(x, 0f, z), Quaternion.identity);

    /// <summary>
    /// The extra setup runs while the scene is built, and one frame runs before the "Player" tag
    /// lookup.
    /// </summary>
    static PlayerController Load(Action extra)
    {
        LoadPlayerScene(extra);
        Host.RunFrame();
        return GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }

    /// <summary>
    /// until is checked before each frame, so no frame runs if it is already true. The loop stops
    /// after 300 frames even if until never becomes true. The horizontal axis is reset to 0 in both
    /// cases, so later steps do not keep walking.
    /// </summary>
    static void Walk(Func<bool> until)
    {
        Host.SetAxis("Horizontal", 1f);
        for (int i = 0; i < 300 && !until(); i++)
        {
            Host.RunFrame();
        }
        Host.SetAxis("Horizontal", 0f);
    }

    static bool Playing(string clip) =>
        Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>().Any(s => s.clip.name == clip && s.isPlaying);

    static GameObject[] Enemies() => GameObject.FindGameObjectsWithTag("Enemy");

    /// <summary>
    /// Builds a trigger room at x=3 with a "Trigger" child marked DeletableSubObject. It adds solid
    /// doors at z=+5 and z=-5 and trigger spawners at (8,0) and (8,6), then writes the room's
    /// private fields. playground receives one Foe prefab and returns the list stored as
    /// Playground, so a test can repeat, mix or null its entries.
    /// </summary>
    PlayerController LoadRoom(Func<GameObject, List<GameObject>> playground)
    {
        return Load(() =>
        {
            room = Box("Room", 3f, 0f, true, typeof(RoomController)).GetComponent<RoomController>();
            Stage.Child(room.gameObject, "Trigger").AddComponent<DeletableSubObject>();
            doors = new[] { Box("DoorA", 0f, 5f, false, typeof(DoorScript)), Box("DoorB", 0f, -5f, false, typeof(DoorScript)) };
            spawners = new[] { Box("SpawnerA", 8f, 0f, true, typeof(SpawnerController)), Box("SpawnerB", 8f, 6f, true, typeof(SpawnerController)) };
            // Spawners start inactive; the wave test asserts that entering the room activates
            // them.
            Array.ForEach(spawners, s => s.SetActive(false));
            Host.SetField(room, "Doors", doors);
            Host.SetField(room, "Spawners", spawners);
            Host.SetField(room, "SpawnRate", 1f);
            Host.SetField(room, "SpawnerDeathVFX", Stage.Prefab("SpawnerDeath", typeof(ParticleSystem)));
            Host.SetField(room, "Playground", playground(Foe()));
        });
    }

    [Fact]
    public void RoomRunsItsWaveFromEntryToExit()
    {
        // Four Playground entries: the bunny, a null, a Shade and the bunny again.
        PlayerController player = LoadRoom(bunny => new List<GameObject> { bunny, null, Foe("Shade", typeof(AIBehavior_Shade)), bunny });
        // The test treats the room's own collider switching off as the sign that the player has
        // entered and the round has started.
        Walk(() => !room.GetComponent<BoxCollider>().enabled);
        Assert.Equal("The round has begun.", Object.FindObjectOfType<TutorialTipScript>().TipText.text);
        Assert.True(doors.All(d => d.GetComponent<BoxCollider>().enabled) && spawners.All(s => s.activeSelf));
        Assert.Null(room.GetComponentInChildren<DeletableSubObject>());
        Assert.True(Playing("RoundStart") && Playing("Spawn"));
        // The waits add up, so the counts are taken at 0.9, 1.1 and 2.1 seconds after entry, with
        // SpawnRate 1.
        int[] counts = new[] { 0.9f, 0.2f, 1f }.Select(t => { Host.RunSeconds(t); return Enemies().Length; }).ToArray();
        Assert.Equal(new[] { 1, 2, 3 }, counts);
        // Kills every enemy except the Shade, crediting the player, so that only the Shade is
        // left.
        foreach (GameObject foe in Enemies().Where(e => !e.GetComponent<AIBehavior_Shade>()))
        {
            foe.GetComponent<EnemyController>().ApplyDamage(500f, player.gameObject);
        }
        // 0.8 seconds after the kills, the room and the lone Shade still exist. The round ends
        // within the next 0.2 seconds: the room and spawners are destroyed, doors stop blocking
        // and the Shade is gone too.
        Host.RunSeconds(0.8f);
        Assert.True(room && Enemies().Length == 1);
        Host.RunSeconds(0.2f);
        Assert.True(!room && Playing("RoundEnd") && spawners.All(s => !s) && doors.All(d => !d.GetComponent<BoxCollider>().enabled));
        Assert.Empty(Enemies());
        // Expects one SpawnerDeath clone for each of the two spawners.
        Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "SpawnerDeath(Clone)"));
        Assert.Contains(Object.FindObjectsOfType<TutorialTipScript>(), t => t.TipText.text.StartsWith("You have finished the round."));
    }

    [Fact]
    public void RoomIgnoresEnemiesAndSkipsTheSpawnerThePlayerStandsIn()
    {
        PlayerController player = LoadRoom(bunny => Enumerable.Repeat(bunny, 6).ToList());
        // An enemy placed inside the room trigger at x=3 must not start the round: after a frame
        // the collider is still on and spawner A is still inactive.
        Host.Build(() => Spawn(Foe(), 3f, 0f));
        Host.RunFrame();
        Assert.True(room.GetComponent<BoxCollider>().enabled && !spawners[0].activeSelf);
        Walk(() => !room.GetComponent<BoxCollider>().enabled);
        GameObject[] early = Enemies();
        // Standing on spawner A for 7 seconds turns its bEnabled off. Every enemy spawned
        // meanwhile appears at spawner B, and the room survives.
        player.transform.position = spawners[0].transform.position;
        Host.RunSeconds(7f);
        Assert.False(spawners[0].GetComponent<SpawnerController>().bEnabled);
        Assert.All(Enemies().Except(early), e => Assert.Equal(spawners[1].transform.position, e.transform.position));
        Assert.True(Enemies().Length > early.Length && room);
        // Moving back to Origin re-enables spawner A within one frame.
        player.transform.position = Origin;
        Host.RunFrame();
        Assert.True(spawners[0].GetComponent<SpawnerController>().bEnabled);
    }

    /// <summary>
    /// Builds a solid door at (0,5) with particle children MarkerA and MarkerB, starting locked,
    /// with the permalock flag as given.
    /// </summary>
    static DoorScript LockedDoor(string name, bool permalock)
    {
        GameObject door = Box(name, 0f, 5f, false, typeof(DoorScript));
        Stage.Child(door, "MarkerA").AddComponent<ParticleSystem>();
        Stage.Child(door, "MarkerB").AddComponent<ParticleSystem>();
        Host.SetField(door.GetComponent<DoorScript>(), "bStartLocked", true);
        Host.SetField(door.GetComponent<DoorScript>(), "bPermalock", permalock);
        return door.GetComponent<DoorScript>();
    }

    /// <summary>
    /// A door counts as shut when its collider blocks, MarkerA is shown and IsUsed is false.
    /// </summary>
    static bool Shut(DoorScript door) =>
        door.GetComponent<BoxCollider>().enabled && door.transform.Find("MarkerA").gameObject.activeSelf && !door.IsUsed();

    [Fact]
    public void DoorScriptOpensClosesAndKeepsAPermalockShut()
    {
        DoorScript door = null, permalocked = null;
        GameObject player = Load(() =>
        {
            door = LockedDoor("Door", false);
            permalocked = LockedDoor("Permalocked", true);
        }).gameObject;
        Assert.True(Shut(door) && Shut(permalocked));
        // MarkerB is removed first, so the rest of the test shows the door still opens and closes
        // with only MarkerA present.
        Object.Destroy(door.transform.Find("MarkerB").gameObject);
        Host.RunFrame();
        // Use code 2 leaves the door shut. Code 0 opens it, disabling the collider and MarkerA
        // while the object stays active. Code 1 shuts it again. A permalocked door ignores code 0.
        door.Use(player, 2);
        Assert.True(Shut(door));
        door.Use(player, 0);
        Assert.False(door.GetComponent<BoxCollider>().enabled || door.transform.Find("MarkerA").gameObject.activeSelf);
        Assert.True(door.IsUsed() && door.gameObject.activeSelf);
        door.Use(player, 1);
        permalocked.Use(player, 0);
        Assert.True(Shut(door) && Shut(permalocked));
    }

    /// <summary>
    /// Each row gives the Use codes applied in order, then the expected results. These are: whether
    /// the door ends used with the animator's Open bool set, which triggers were set, and bLocked.
    /// Row [0,3] shows that 3 after 0 sets Close and locks the door, so it no longer counts as
    /// open.
    /// </summary>
    [Theory]
    [InlineData(new[] { 0 }, true, "Open", false)]
    [InlineData(new[] { 1 }, false, "", false)]
    [InlineData(new[] { 3 }, false, "", true)]
    [InlineData(new[] { 0, 3 }, false, "Open,Close", true)]
    public void DoorControllerDrivesItsAnimatorAndLock(int[] uses, bool open, string triggers, bool locked)
    {
        DoorController door = null;
        PlayerController player = Load(() => door = Box("Door", 0f, 5f, false, typeof(Animator), typeof(DoorController)).GetComponent<DoorController>());
        Array.ForEach(uses, use => door.Use(player.gameObject, use));
        Assert.Equal(open, door.IsUsed() && door.anim.GetBool("Open"));
        // Joins the set triggers in the fixed order Open, Close; when none are set the result is
        // "".
        Assert.Equal(triggers, string.Join(",", new[] { "Open", "Close" }.Where(t => Host.IsTriggerSet(door.anim, t))));
        Assert.Equal(locked, Host.GetField(door, "bLocked"));
    }

    [Fact]
    public void BarrierLeavesOnceItsLevelIsComplete()
    {
        GameObject barrier = null, touched = null;
        PlayerController player = Load(() =>
        {
            // The barrier at x=2 needs level 2. The object at x=5 needs level 1 and has its
            // LevelLockerController disabled.
            barrier = Box("Barrier", 2f, 0f, false, typeof(Rigidbody), typeof(LevelLockerController));
            barrier.GetComponent<LevelLockerController>().LevelRequired = 2;
            touched = Box("Touched", 5f, 0f, false, typeof(Rigidbody), typeof(LevelLockerController));
            touched.GetComponent<LevelLockerController>().LevelRequired = 1;
            touched.GetComponent<LevelLockerController>().enabled = false;
        });
        player.LevelComplete(1);
        // Walks until past Origin.x+3, beyond the barrier's x, and 0.5 seconds later both objects
        // still exist.
        Walk(() => player.transform.position.x > Origin.x + 3f);
        Host.RunSeconds(0.5f);
        Assert.True(barrier && touched);
        // Walking on until the x=5 object is gone shows it is removed once touched, with level 1
        // complete and its component disabled.
        Walk(() => !touched);
        Assert.True(barrier && !touched);
        // Completing level 2 leaves the barrier in place for the current frame; it is gone after
        // the next one.
        player.LevelComplete(2);
        Assert.True(barrier);
        Host.RunFrame();
        Assert.False(barrier);
    }

    [Fact]
    public void BarrelBlastsPlayersAndEnemiesInRangeOnceItsStrengthIsGone()
    {
        ExplosiveBarrel barrel = null;
        GameObject other = null;
        EnemyController[] foes = null;
        PlayerController player = Load(() =>
        {
            // Barrels at x=2 and x=-2 and enemies at x=4 and x=10. With Range 5, the enemy 2 units
            // from the first barrel is in range and the one 8 units away is not.
            barrel = Barrel("Barrel", 2f);
            other = Barrel("Other", -2f).gameObject;
            foes = new[] { 4f, 10f }.Select(x => Spawn(Foe(), x, 0f).GetComponent<EnemyController>()).ToArray();
        });
        // Strength is 10: 4 damage leaves the barrel standing with no sound, and 6 more reaches 10
        // and sets it off.
        barrel.ApplyDamage(4f, player.gameObject);
        Host.RunFrame();
        Assert.True(barrel && !Playing("Explode"));
        barrel.ApplyDamage(6f, player.gameObject);
        // The blast effect appears one unit above the barrel.
        Assert.Equal(Origin + new Vector3(2f, 1f, 0f), GameObject.Find("Blast(Clone)").transform.position);
        Assert.True((bool)Host.GetField(player.PlayerCamera.GetComponent<CameraShake>(), "bShaking") && Playing("Explode"));
        // The player and the near enemy each lose the barrel's Damage of 50; the far enemy keeps
        // 100.
        Assert.Equal(new[] { 50f, 50f, 100f }, new[] { player.CurrentHealth, foes[0].GetHealth(), foes[1].GetHealth() });
        Host.RunFrame();
        // The other barrel, 4 units away and inside Range, still exists a frame after the blast.
        Assert.True(!barrel && other);
    }

    static ExplosiveBarrel Barrel(string name, float x)
    {
        GameObject go = Box(name, x, 0f, false, typeof(ExplosiveBarrel));
        go.tag = "Obstacle";
        ExplosiveBarrel barrel = go.GetComponent<ExplosiveBarrel>();
        Host.SetField(barrel, "Strength", 10f);
        Host.SetField(barrel, "Damage", 50f);
        Host.SetField(barrel, "Range", 5f);
        Host.SetField(barrel, "ExplodeSFX", Stage.Clip("Explode"));
        Host.SetField(barrel, "ExplodeVFX", Stage.Prefab("Blast", typeof(ParticleSystem)));
        return barrel;
    }

    [Fact]
    public void FinalDoorWinsOnceAndOnlyForThePlayer()
    {
        WinManager manager = null;
        GameObject foe = null;
        Load(() =>
        {
            manager = new GameObject("WinTracker").AddComponent<WinManager>();
            Host.SetField(manager, "WinUI", Stage.Prefab("WinScreen", typeof(Canvas)));
            Box("FinalDoor", 2f, 0f, true, typeof(FinalDoor)).GetComponent<FinalDoor>().winTracker = manager.gameObject;
            foe = Spawn(Foe(), 2f, 4f);
        });
        // The enemy is moved into the door trigger after the build; half a second later there is
        // still no win and no WinScreen.
        foe.transform.position = Origin + new Vector3(2f, 0f, 0f);
        Host.RunSeconds(0.5f);
        Assert.False(manager.win || GameObject.Find("WinScreen(Clone)"));
        // Walking in sets win; the Single assertion expects exactly one WinScreen clone even after
        // another 0.5 seconds.
        Walk(() => manager.win);
        Host.RunSeconds(0.5f);
        Assert.Single(Object.FindObjectsOfType<Canvas>(), c => c.name == "WinScreen(Clone)");
    }

    [Fact]
    public void DiscoLightsChangeColourEveryFourTenthsOfASecond()
    {
        Light light = null;
        var initial = new Color(0.1f, 0.2f, 0.3f);
        Host.Build(() => (light = new GameObject("Disco").AddComponent<Light>()).gameObject.AddComponent<DiscoLights>());
        light.color = initial;
        // At 0.35 seconds no 0.4-second boundary has passed, so the colour is unchanged.
        Host.RunSeconds(0.35f);
        Assert.Equal(initial, light.color);
        var seen = new HashSet<Color>();
        // Each loop crosses one boundary and then holds. 0.35+0.1=0.45 passes 0.4, and +0.3=0.75
        // stays below 0.8. The next +0.1=0.85 passes 0.8, and so on.
        for (int i = 0; i < 10; i++)
        {
            Host.RunSeconds(0.1f);
            Color changed = light.color;
            Host.RunSeconds(0.3f);
            Assert.Equal(changed, light.color);
            seen.Add(changed);
        }
        // Ten samples must include more than one colour and never Color.clear.
        Assert.True(seen.Count > 1 && !seen.Contains(Color.clear));
    }

    [Fact]
    public void ParticleKillerRemovesItsObjectAfterLifetime()
    {
        GameObject effect = null;
        // With Lifetime 2 the object still exists at 1.95 seconds and is destroyed by 2.05
        // seconds.
        Host.Build(() => Host.SetField((effect = new GameObject("Effect")).AddComponent<Particle_Killer>(), "Lifetime", 2f));
        Host.RunSeconds(1.95f);
        Assert.True(effect);
        Host.RunSeconds(0.1f);
        Assert.False(effect);
    }

    [Fact]
    public void RotationLockFreezesXAndZAgainAfterTheyAreCleared()
    {
        Rigidbody body = null;
        Host.Build(() => (body = new GameObject("Body").AddComponent<Rigidbody>()).gameObject.AddComponent<RotationLock>());
        var locked = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        // After the first frame the constraints freeze X and Z rotation. After they are cleared to
        // None, one more frame restores them.
        Host.RunFrame();
        Assert.Equal(locked, body.constraints);
        body.constraints = RigidbodyConstraints.None;
        Host.RunFrame();
        Assert.Equal(locked, body.constraints);
    }
}
