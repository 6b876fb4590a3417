/*
 * Covers player movement, aim, gravity, health and its bar, death, difficulty pads, saving across
 * scene loads, teleporters and pickups. Load registers a "Level" scene built by Stage.PlayerScene
 * with optional setup on the player, loads it and runs one frame. Pad places a trigger object
 * carrying a given component at an x offset from Spawn. Enter moves the player there and runs a
 * frame. Save state is read through player.SaveData; several tests check that it persists through
 * SceneManager.LoadScene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// The player's starting position, which the reload test asserts directly; At offsets it along
    /// x.
    /// </summary>
    static readonly Vector3 Spawn = new Vector3(-50.31f, 0.0043f, -80.74f);

    static Vector3 At(float x) => Spawn + Vector3.right * x;

    /// <summary>
    /// The setup runs inside the registered scene builder, so it takes effect before the first
    /// frame runs.
    /// </summary>
    static PlayerController Load(Action<PlayerController> setup = null)
    {
        Host.RegisterScene("Level", () =>
        {
            PlayerController p = Stage.PlayerScene();
            setup?.Invoke(p);
        });
        Host.LoadScene("Level");
        Host.RunFrame();
        return GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }

    /// <summary>
    /// Names the object after the component type, gives it a trigger BoxCollider at At(x) and
    /// returns the added component.
    /// </summary>
    static T Pad<T>(float x, string tag = "Untagged") where T : Component
    {
        var pad = new GameObject(typeof(T).Name);
        pad.tag = tag;
        pad.transform.position = At(x);
        pad.AddComponent<BoxCollider>().isTrigger = true;
        return pad.AddComponent<T>();
    }

    /// <summary>
    /// Moves the transform directly, then runs one frame so the assertions see how the player and
    /// any pad there respond to the new position.
    /// </summary>
    static void Enter(PlayerController player, Vector3 at)
    {
        player.transform.position = at;
        Host.RunFrame();
    }

    /// <summary>
    /// Returns MaximumHealth, HealthRechargeDelay and HealthRechargeRate in that order, the last
    /// two read from private fields.
    /// </summary>
    static float[] Stats(PlayerController p) =>
        new[] { p.MaximumHealth, (float)Host.GetField(p, "HealthRechargeDelay"), (float)Host.GetField(p, "HealthRechargeRate") };

    /// <summary>
    /// Finds the type named "Powerup" in Powerup_Controller's assembly and parses the given name
    /// into it; Enum.Parse throws for an unknown name.
    /// </summary>
    static void Pickup(string type, float x)
    {
        Type kind = typeof(Powerup_Controller).Assembly.GetType("Powerup");
        Host.SetField(Pad<Powerup_Controller>(x), "PickupType", Enum.Parse(kind, type));
    }

    /// <summary>
    /// Compares forward vectors within a distance of 0.001 instead of exact equality.
    /// </summary>
    static void Facing(Vector3 expected, PlayerController p) =>
        Assert.True(Vector3.Distance(expected, p.transform.forward) < 0.001f);

    [Theory]
    [InlineData(1f, 0f)]
    [InlineData(1f, 1f)]
    [InlineData(-0.3f, 0f)]
    public void MoveAxesMoveThePlayerAtSpeedUntilInputIsOff(float h, float v)
    {
        PlayerController player = Load();
        // Expects a move of 4 units along the normalised input. (1,1) gives about (2.83, 2.83).
        // (-0.3,0) normalises to (-1,0), so the expected x offset is -4.
        Vector3 expected = player.transform.position + new Vector3(h, 0f, v).normalized * 4f;
        Host.SetAxis("Horizontal", h);
        Host.SetAxis("Vertical", v);
        Host.RunSeconds(1f);
        // The axes stay set, so the second second checks that disabling input stops all further
        // movement; positions are compared to 2 decimal places.
        player.SetAllowInput(false);
        Host.RunSeconds(1f);
        Assert.Equal(expected.x, player.transform.position.x, 2);
        Assert.Equal(expected.z, player.transform.position.z, 2);
    }

    [Fact]
    public void MouseAimsAtItsWorldPointThenTheRightStickAims()
    {
        PlayerController player = Load();
        Camera camera = player.PlayerCamera;
        camera.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
        Host.SetMousePosition(new Vector3(1500f, 300f, 0f));
        Host.RunFrame();
        Vector3 at = player.transform.position;
        // The expected aim uses the depth from camera to player along y, flattened onto the ground
        // plane and normalised.
        Vector3 point = camera.ScreenToWorldPoint(new Vector3(1500f, 300f, camera.transform.position.y - at.y));
        Vector3 aim = new Vector3(point.x - at.x, 0f, point.z - at.z).normalized;
        Facing(aim, player);
        Host.RunFrame();
        Facing(aim, player);
        // Pulling Vertical2 to -1 makes the player face -z. Releasing it keeps that facing rather
        // than returning to the unchanged mouse aim.
        Host.SetAxis("Vertical2", -1f);
        Host.RunFrame();
        Facing(Vector3.back, player);
        Host.SetAxis("Vertical2", 0f);
        Host.RunFrame();
        Facing(Vector3.back, player);
    }

    [Theory]
    [InlineData(false, -4f)]
    [InlineData(true, 0f)]
    public void GravityPullsOnlyWithNothingWithinIgnoranceBelow(bool floor, float fall)
    {
        PlayerController player = Load(p =>
        {
            Host.SetField(p, "bEnableGravity", true);
            Host.SetField(p, "Gravity", 9.8f);
            Host.SetField(p, "GravityIgnorance", 1.5f);
            if (floor)
            {
                var ground = new GameObject("Floor").AddComponent<BoxCollider>();
                ground.transform.position = Spawn + Vector3.down;
                // The floor's centre is one unit below spawn and its height is 1, so its top is
                // 0.5 below, within the 1.5 GravityIgnorance.
                ground.size = new Vector3(50f, 1f, 50f);
            }
        });
        float y = player.transform.position.y;
        Host.RunSeconds(1f);
        // Without the floor the player ends 4 units lower after one second; with it, y is
        // unchanged.
        Assert.Equal(y + fall, player.transform.position.y, 2);
    }

    [Fact]
    public void ZeroInspectorStatsFallBackToSpeedFourAndHealthHundred()
    {
        PlayerController player = Load(p =>
        {
            p.BaseSpeed = 0f;
            p.MaximumHealth = 0f;
        });
        // Zero BaseSpeed and MaximumHealth give Speed 4 and current and maximum health 100.
        Assert.Equal(new[] { 4f, 100f, 100f }, new[] { player.Speed, player.CurrentHealth, player.MaximumHealth });
    }

    [Fact]
    public void DamageFillsTheBarThenHealthRechargesWithSoundAndColour()
    {
        PlayerController player = Load();
        HealthBarController bar = GameObject.FindWithTag("Healthbar").GetComponent<HealthBarController>();
        Image fill = bar.GetComponent<Image>();
        AudioSource charge = UnityEngine.Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>().First(s => s.clip.name == "HealthCharge");
        // ApplyDamage returns the damage taken: 30 leaves 70 health and a fill of 0.7.
        Assert.Equal(30f, player.ApplyDamage(30f, null));
        Host.RunFrame();
        Assert.Equal(70f, player.CurrentHealth);
        Assert.Equal(0.7f, fill.fillAmount, 3);
        // The recharge sound starts between 2.9 and 3.0 seconds after damage, and both the fill
        // and the heart turn green.
        Host.RunSeconds(2.9f);
        Assert.False(charge.isPlaying);
        Host.RunSeconds(0.1f);
        Assert.True(charge.isPlaying);
        Assert.Equal(new[] { Color.green, Color.green }, new[] { fill.color, bar.heart.color });
        Host.RunSeconds(2f);
        // Two more seconds raise health from 70 to about 80, roughly 5 per second, and the fill
        // keeps tracking health/100.
        Assert.InRange(player.CurrentHealth, 79.5f, 80.5f);
        Assert.Equal(player.CurrentHealth / 100f, fill.fillAmount, 3);
    }

    [Theory]
    [InlineData(74f, false)]
    [InlineData(75f, true)]
    public void TheHeartPulsesAtOrBelowAQuarterHealth(float damage, bool pulses)
    {
        PlayerController player = Load();
        Transform heart = GameObject.FindWithTag("Healthbar").GetComponent<HealthBarController>().Heart.transform;
        player.ApplyDamage(damage, null);
        Host.RunSeconds(0.5f);
        float half = heart.localScale.x;
        Host.RunSeconds(0.5f);
        // When pulsing, the heart's x scale is 0.75 at 0.5 seconds and differs at 1.0 seconds;
        // otherwise it stays 1.
        Assert.Equal(pulses ? 0.75f : 1f, half, 1);
        Assert.Equal(pulses, half != heart.localScale.x);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DeathCountsSavesAndShowsTheLossScreenWithTimeFrozen(bool saveObject)
    {
        PlayerController player = Load();
        PersistentController save = player.SaveData;
        if (!saveObject)
        {
            // Destroying the save object leaves `save` pointing at a destroyed component, whose
            // fields must then stay at their defaults.
            UnityEngine.Object.Destroy(save.gameObject);
            Host.RunFrame();
        }
        // The cursor is hidden first, so the later check shows that death makes it visible.
        Cursor.visible = false;
        player.DifficultySetting = Difficulty.Hard;
        // Two hits of 60 take the default 100 health below zero.
        player.ApplyDamage(60f, null);
        player.ApplyDamage(60f, null);
        Host.RunFrame();
        Assert.Equal(saveObject ? 1 : 0, save.DeathCount);
        Assert.Equal(saveObject, save.DifficultySetting == Difficulty.Hard);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(Cursor.visible);
        Assert.NotNull(GameObject.Find("LossScreen(Clone)"));
        Assert.False(player.GetAllowInput() || (bool)Host.GetField(player, "bAllowRotation"));
        // Death deactivates the player, shows a LossScreen clone, turns off input and rotation and
        // sets timeScale to 0.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void NormalPadScalesStatsCompletesLevelSavesAndRemovesPadsThenResetPadRestores()
    {
        PlayerController player = Load(p =>
        {
            p.MaximumHealth = 300f;
            Host.SetField(p, "HealthRechargeDelay", 2f);
            Host.SetField(p, "HealthRechargeRate", 10f);
            Pad<DifficultySwitcher>(10f, "DifficultySwitcher").NewDifficulty = Difficulty.Normal;
            Pad<DifficultySwitcher>(20f, "DifficultySwitcher").NewDifficulty = Difficulty.Hard;
            Pad<ResetDifficulty>(30f);
        });
        // The Normal pad changes 300/2/10 to 165/4/5.2, so maximum health ×0.55, delay ×2 and rate
        // ×0.52. Values are rounded to 3 decimals to absorb float error. Current health is set to
        // the new maximum.
        Enter(player, At(10f));
        Assert.Equal(new[] { 165f, 4f, 5.2f }, Stats(player).Select(f => (float)Math.Round(f, 3)));
        Assert.Equal(165f, player.CurrentHealth);
        // Using the pad also records level 99, saves Normal, and removes every DifficultySwitcher
        // pad, including the unused Hard one.
        Assert.Contains(99, player.SaveData.CompletedLevels);
        Assert.Equal(Difficulty.Normal, player.SaveData.DifficultySetting);
        Assert.Empty(GameObject.FindGameObjectsWithTag("DifficultySwitcher"));
        // The reset pad restores the values set during Load.
        Enter(player, At(30f));
        Assert.Equal(new[] { 300f, 2f, 10f }, Stats(player));
    }

    [Fact]
    public void EasyPadKeepsTheStatsAndOnlyThePlayerSetsPadsOff()
    {
        PlayerController player = Load(p =>
        {
            Pad<DifficultySwitcher>(10f, "DifficultySwitcher").NewDifficulty = Difficulty.Easy;
            Pad<DifficultySwitcher>(20f, "DifficultySwitcher").NewDifficulty = Difficulty.Hard;
            // A solid Rigidbody object overlaps the Hard pad. Both pads still exist after a frame,
            // showing that only the player sets pads off.
            Pad<Rigidbody>(20f).GetComponent<BoxCollider>().isTrigger = false;
        });
        Host.RunFrame();
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("DifficultySwitcher").Length);
        Enter(player, At(10f));
        // Easy leaves the default stats 100, 3 and 5 unchanged.
        Assert.Equal(new[] { 100f, 3f, 5f }, Stats(player));
        Assert.Contains(99, player.CompletedLevels);
        Assert.Empty(GameObject.FindGameObjectsWithTag("DifficultySwitcher"));
    }

    [Fact]
    public void ASaveSurvivesAReloadThatRestoresItAndSpawnsThePlayerAtTheObjectiveOfThatSceneOnly()
    {
        PlayerController player = Load(p =>
        {
            p.GetComponent<OnScreenText>().bShowTutorialTips = true;
            p.MaximumHealth = 300f;
            Pad<ResetDifficulty>(30f);
        });
        // The object tagged SaveData is the same component the player holds.
        PersistentController save = GameObject.FindWithTag("SaveData").GetComponent<PersistentController>();
        Assert.Same(save, player.SaveData);
        Assert.Equal(Spawn, player.transform.position);
        player.GetComponent<OnScreenText>().bShowTutorialTips = false;
        // These changes are set before reloading. The asserts after the reload expect them rather
        // than the Load setup's values: tips off, and 165 (Normal applied to 300) instead of 300.
        player.ChangeDifficulty(Difficulty.Normal);
        player.LevelComplete(99);
        player.GetComponentInChildren<CooldownController>().weaponsAdded = 2;
        player.UpdateSpawn(new Vector3(5f, 0f, 7f));
        SceneManager.LoadScene("Level");
        // Two frames are run after SceneManager.LoadScene before the new player is looked up.
        Host.RunSeconds(2f / 60f);
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        // The player starts at the spawn saved with UpdateSpawn, and the camera sits 15 units
        // above it.
        Assert.Equal(new Vector3(5f, 0f, 7f), player.transform.position);
        Assert.Equal(new Vector3(5f, 15f, 7f), player.PlayerCamera.transform.position);
        // Exactly one SaveData object exists after the reload, and it is the original.
        Assert.Equal(new[] { save.gameObject }, GameObject.FindGameObjectsWithTag("SaveData"));
        Assert.Same(save, player.SaveData);
        Assert.Contains(99, player.CompletedLevels);
        Assert.False(player.GetComponent<OnScreenText>().bShowTutorialTips);
        Assert.Equal(165f, player.MaximumHealth);
        Assert.Equal(2, player.GetComponentInChildren<CooldownController>().weaponsAdded);
        Enter(player, At(30f));
        Assert.Equal(300f, player.MaximumHealth);

        // In a different scene the player keeps that scene's own position (7,0,7), so the saved
        // spawn applies only to the scene it was saved in.
        Host.RegisterScene("Arena", () => Stage.PlayerScene().transform.position = new Vector3(7f, 0f, 7f));
        SceneManager.LoadScene("Arena");
        Host.RunSeconds(2f / 60f);
        Assert.Equal(new Vector3(7f, 0f, 7f), GameObject.FindWithTag("Player").transform.position);
    }

    [Fact]
    public void SaveGameRecordsTutorialLevelsSceneDifficultyAndWeapons()
    {
        PlayerController player = Load(p => p.GetComponent<OnScreenText>().bShowTutorialTips = true);
        PersistentController save = player.SaveData;
        CooldownController slots = player.GetComponentInChildren<CooldownController>();
        player.GetComponent<OnScreenText>().bShowTutorialTips = false;
        player.DifficultySetting = Difficulty.Hard;
        slots.weaponsAdded = 2;
        // LevelComplete saves the game. FinishedTutorial is true because tips were turned off, and
        // Weapons is the same array object as gunBarrels.
        player.LevelComplete(4);
        Assert.True(save.FinishedTutorial);
        Assert.Equal(new[] { 4 }, save.CompletedLevels);
        Assert.Equal("Level", save.SceneName);
        Assert.Equal(Difficulty.Hard, save.DifficultySetting);
        Assert.Same(slots.gunBarrels, save.Weapons);
        Assert.Equal(2, save.WeaponsAdded);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TutorialEndPadMarksItDoneAndSavesOnlyWithFlagFinish(bool flag)
    {
        PlayerController player = Load(p =>
        {
            p.GetComponent<OnScreenText>().bShowTutorialTips = true;
            Pad<SetTutorialFinished>(10f).FlagFinish = flag;
        });
        player.DifficultySetting = Difficulty.Hard;
        Enter(player, At(10f));
        // With FlagFinish the pad saves FinishedTutorial and Hard and turns tips off; without it,
        // none of these change.
        Assert.Equal(flag, player.SaveData.FinishedTutorial);
        Assert.Equal(!flag, player.GetComponent<OnScreenText>().bShowTutorialTips);
        Assert.Equal(flag, player.SaveData.DifficultySetting == Difficulty.Hard);
    }

    [Fact]
    public void TeleporterSendsThePlayerToItsDestinationWithoutBounceBack()
    {
        PlayerController player = Load(p =>
        {
            TeleporterController a = Pad<TeleporterController>(10f);
            TeleporterController b = Pad<TeleporterController>(30f);
            Host.SetField(a, "Destination", b.gameObject);
            Host.SetField(b, "Destination", a.gameObject);
        });
        // Entering pad A at x=10 moves the player to B at x=30. B points back to A, yet the player
        // stays at B for three frames.
        Enter(player, At(10f));
        for (int frame = 0; frame < 3; frame++)
        {
            Assert.Equal(At(30f), player.transform.position);
            Host.RunFrame();
        }
        // The destination becomes the saved objective, and the camera is placed 15 units above it.
        Assert.Equal(At(30f), player.SaveData.ObjectiveLocation);
        Assert.Equal(At(30f) + Vector3.up * 15f, player.PlayerCamera.transform.position);
    }

    [Fact]
    public void AlternateDestinationWinsAndNoDestinationOnlyRecordsTheObjective()
    {
        Vector3 exit = Spawn + Vector3.forward * 40f;
        PlayerController player = Load(p =>
        {
            TeleporterController both = Pad<TeleporterController>(10f);
            Host.SetField(both, "Destination", Pad<TeleporterController>(20f).gameObject);
            Host.SetField(both, "AlternateDestination", new GameObject("Exit"));
            GameObject.Find("Exit").transform.position = exit;
        });
        // AlternateDestination, 40 units forward, takes precedence over Destination. The pad at
        // x=20 has no destination: it leaves the player in place and saves its own position as the
        // objective.
        Enter(player, At(10f));
        Assert.Equal(exit, player.transform.position);
        Assert.Equal(exit, player.SaveData.ObjectiveLocation);
        Enter(player, At(20f));
        Assert.Equal(At(20f), player.transform.position);
        Assert.Equal(At(20f), player.SaveData.ObjectiveLocation);
    }

    [Fact]
    public void PickupsHealShieldAndSpeedUpThenDeactivate()
    {
        PlayerController player = Load(p =>
        {
            Pickup("Health", 10f);
            Pickup("Health", 20f);
            Pickup("Shield", 30f);
            Pickup("Speed", 40f);
        });
        GameObject[] pickups = UnityEngine.Object.FindObjectsOfType<Powerup_Controller>().Select(c => c.gameObject).ToArray();
        // A health pickup at full health keeps 100. After 50 damage, the second one brings health
        // back to 100.
        Enter(player, At(10f));
        Assert.Equal(100f, player.CurrentHealth);
        player.ApplyDamage(50f, null);
        Enter(player, At(20f));
        Assert.Equal(100f, player.CurrentHealth);
        Enter(player, At(30f));
        // With the shield, 10 damage returns 0 and the Shield child is active.
        Assert.Equal(0f, player.ApplyDamage(10f, null));
        Assert.True(player.transform.Find("Shield").gameObject.activeSelf);
        Enter(player, At(40f));
        // The speed pickup raises BaseSpeed from 4 to 6. After 5 seconds speed is back to 4, the
        // shield is gone, damage applies again and every pickup is inactive.
        Assert.Equal(6f, player.BaseSpeed);
        Host.RunSeconds(5f);
        Assert.Equal(4f, player.BaseSpeed);
        Assert.Equal(10f, player.ApplyDamage(10f, null));
        Assert.False(player.transform.Find("Shield").gameObject.activeSelf);
        Assert.All(pickups, p => Assert.False(p.activeSelf));
    }

    [Fact]
    public void HeartsDroppedByEnemiesKilledBesideThePlayerHealIt()
    {
        PlayerController player = Load();
        // Leaves 40 health; HeartChance 100 and a trigger heart prefab are set on the enemy
        // prefab.
        player.ApplyDamage(60f, null);
        GameObject heart = Stage.Prefab("Heart", typeof(BoxCollider), typeof(Powerup_Controller));
        heart.GetComponent<BoxCollider>().isTrigger = true;
        GameObject prefab = Stage.Enemy("Bunny", typeof(AIBehavior_Zombunny));
        Host.SetField(prefab.GetComponent<EnemyController>(), "PickupHeart", heart);
        Host.SetField(prefab.GetComponent<EnemyController>(), "HeartChance", 100);
        EnemyController[] foes = new[] { 1f, -1f }.Select(x => UnityEngine.Object.Instantiate(prefab, At(x), Quaternion.identity).GetComponent<EnemyController>()).ToArray();
        Host.RunFrame();
        // Killing both enemies, one unit either side of the player, drops hearts that restore full
        // health within 0.1 seconds. No Powerup_Controller remains and the log shows no exception.
        Array.ForEach(foes, f => f.ApplyDamage(100f, null));
        Host.RunSeconds(0.1f);
        Assert.Equal(100f, player.CurrentHealth);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Powerup_Controller>());
        Assert.DoesNotContain(Host.Log, l => l.Contains("Exception"));
    }
}
