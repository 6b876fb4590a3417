/*
 * Tests the weapons inside a running Unity scene through the GameTest host. Each test loads the
 * player scene with Scene and places enemies or explosive barrels along world +x with Ahead. It
 * then drives keys, buttons, axes and the mouse through Host and advances time by single frames or
 * by seconds. Results are read back from the scene: live objects counted by clone name, enemy and
 * player health, the barrel's Strength field, weapon timers and the cooldown image fill.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
    /// <summary>
    /// Sets the Horizontal2 axis to 1 and runs one frame so the player is aimed before the test
    /// starts; the bullet velocities of (10, 0, 0) checked below depend on this facing.
    /// </summary>
    private static PlayerController Scene(Action extra = null)
    {
        PlayerController player = LoadPlayerScene(extra);
        Host.SetAxis("Horizontal2", 1f);
        Host.RunFrame();
        return player;
    }

    /// <summary>
    /// Targets are placed along world +x, the direction the player is expected to face after Scene.
    /// </summary>
    private static Vector3 Ahead(PlayerController player, float distance)
    {
        return player.transform.position + Vector3.right * distance;
    }

    /// <summary>
    /// Holds the key for exactly one frame; the release only takes effect on the next frame the
    /// caller runs.
    /// </summary>
    private static void Press(KeyCode key)
    {
        Host.PressKey(key);
        Host.RunFrame();
        Host.ReleaseKey(key);
    }

    /// <summary>
    /// The default holds Fire1 for a single frame, which is enough for one shot.
    /// </summary>
    private static void Shoot(float seconds = Host.FrameSeconds)
    {
        Host.HoldButton("Fire1");
        Host.RunSeconds(seconds);
        Host.ReleaseButton("Fire1");
    }

    /// <summary>
    /// Unity's FindObjectsOfType skips inactive objects, so these counts cover only live objects.
    /// </summary>
    private static Transform[] Named(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
    }

    /// <summary>
    /// Health and the setup callback are applied to the prefab before Instantiate, so the returned
    /// clone starts with them.
    /// </summary>
    private static EnemyController Foe(Vector3 at, float health = 100f, Action<GameObject> setup = null)
    {
        GameObject prefab = Stage.Enemy("Zombunny", typeof(AIBehavior_Zombunny));
        Host.SetField(prefab.GetComponent<EnemyController>(), "HealthMaximum", health);
        setup?.Invoke(prefab);
        return UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<EnemyController>();
    }

    private static void Gunner(GameObject enemy)
    {
        // Arms the enemy with an enemy-bullet gun whose owner is the enemy itself.
        Stage.Gun<BulletBehaviorEnemy>(enemy, "Gun", "Untagged", enemy);
    }

    /// <summary>
    /// Builds a barrel by hand with a collider and rigidbody so bullets can hit it. Damage and
    /// Range are fixed at 10 and 5. Strength is the value tests read back through Strength() to
    /// measure hits.
    /// </summary>
    private static ExplosiveBarrel Barrel(Vector3 at, float strength)
    {
        var go = new GameObject("Barrel");
        go.tag = "Obstacle";
        go.transform.position = at;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        ExplosiveBarrel barrel = go.AddComponent<ExplosiveBarrel>();
        Host.SetField(barrel, "Strength", strength);
        Host.SetField(barrel, "Damage", 10f);
        Host.SetField(barrel, "Range", 5f);
        Host.SetField(barrel, "ExplodeSFX", Stage.Clip("Explode"));
        Host.SetField(barrel, "ExplodeVFX", Stage.Prefab("BarrelFX", typeof(ParticleSystem)));
        return barrel;
    }

    private static float Strength(ExplosiveBarrel barrel)
    {
        return (float)Host.GetField(barrel, "Strength");
    }

    [Fact]
    public void RifleFiresABulletForwardEachRateOfFireWithFlashSoundAndShake()
    {
        PlayerController player = Scene();
        // Holding fire for 1.1 seconds is expected to produce exactly three shots. Each shot must
        // carry the player as owner, move at 10 along +x and spawn one muzzle flash.
        Shoot(1.1f);
        BulletCollision[] bullets = UnityEngine.Object.FindObjectsOfType<BulletCollision>();
        Assert.Equal(3, bullets.Length);
        Assert.All(bullets, b => Assert.Same(player.gameObject, b.Owner));
        Assert.All(bullets, b => Assert.True(b.GetComponent<Rigidbody>().velocity == new Vector3(10f, 0f, 0f)));
        Assert.Equal(3, Named("MuzzleFlash(Clone)").Length);
        AudioSource sound = UnityEngine.Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>().First(s => s.clip.name == "Gunshot");
        Assert.True(sound.isPlaying);
        Assert.InRange(sound.pitch, 0.8f, 1.1f);
        Assert.True((bool)Host.GetField(Camera.main.GetComponent<CameraShake>(), "bShaking"));

        // With input locked, another second of held fire must add no bullets, so the count stays
        // at three.
        player.SetAllowInput(false);
        Shoot(1f);
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<BulletCollision>().Length);
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void RifleAltFireExplodesUnderTheCursorHalfASecondLaterThenWaitsAltRateOfFire(bool prefab, bool floored)
    {
        PlayerController player = Scene();
        // Waits four seconds before the alt-fire sequence; all the timing checks below are
        // measured from the Fire2 press.
        Host.RunSeconds(4f);
        ProjectileBehavior rifle = player.GetComponentInChildren<ProjectileBehavior>();
        if (prefab)
        {
            // Lifetime is raised to 10 so the first blast is still alive when the second one is
            // counted. With a null particle system no blasts appear, but muzzle flashes still do.
            Host.SetField(rifle.particleSystem.GetComponent<Particle_Killer>(), "Lifetime", 10f);
        }
        else
        {
            rifle.particleSystem = null;
        }
        Vector3 ground = player.transform.position + new Vector3(5f, -1f, 0f);
        // With a floor, the blast must land within 0.1 of ground, five ahead and one below the
        // player. Without one, it must stay level with the rifle's height.
        if (floored)
        {
            var floor = new GameObject("Floor");
            floor.transform.position = ground + Vector3.down * 0.5f;
            floor.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);
        }
        Host.SetMousePosition(new Vector3(1252f, 540f, 0f));
        Host.HoldButton("Fire2");
        // At 0.45 s only the muzzle flash exists. By 0.65 s the blast must have appeared.
        Host.RunSeconds(0.45f);
        Assert.Single(Named("MuzzleFlash(Clone)"));
        Assert.Empty(Named("RifleBlast(Clone)"));
        Host.RunSeconds(0.2f);
        Transform[] blasts = Named("RifleBlast(Clone)");
        Assert.Equal(prefab ? 1 : 0, blasts.Length);
        Assert.All(blasts, b => Assert.True(floored ? Vector3.Distance(ground, b.position) < 0.1f : Mathf.Abs(rifle.transform.position.y - b.position.y) < 0.01f));
        Assert.All(blasts, b => Assert.Same(player.gameObject, b.GetComponent<BulletCollision>().Owner));
        // At 2.95 s after the press there is still one blast; by 3.2 s a second alt shot has
        // fired. That second shot adds the second blast and the second muzzle flash.
        Host.RunSeconds(2.3f);
        Assert.Equal(prefab ? 1 : 0, Named("RifleBlast(Clone)").Length);
        Host.RunSeconds(0.25f);
        Assert.Equal(prefab ? 2 : 0, Named("RifleBlast(Clone)").Length);
        Assert.Equal(2, Named("MuzzleFlash(Clone)").Length);
    }

    [Theory]
    [InlineData(true, 4f, 3)]
    [InlineData(true, 30f, 0)]
    [InlineData(false, 4f, 3)]
    [InlineData(false, 30f, 0)]
    public void EnemyGunFiresEachRateOfFireOnlyWhileItsEnemyAttacks(bool rifle, float distance, int shots)
    {
        PlayerController player = Scene();
        Foe(Ahead(player, distance), 100f, e =>
        {
            if (rifle)
            {
                Stage.Gun<ProjectileBehavior>(e, "Gun", "AR_Barrel", e);
            }
            else
            {
                Gunner(e);
            }
        });
        // An enemy at 4 must fire three times in 1.1 s. One at 30 must never fire, because its gun
        // only shoots while the enemy attacks.
        Host.RunSeconds(1.1f);
        Assert.Equal(shots, Named("MuzzleFlash(Clone)").Length);
    }

    [Fact]
    public void ShotgunBlastAndSlugKeepTheirOwnCooldownsAndStopWhileInputIsLocked()
    {
        PlayerController player = Scene();
        Press(KeyCode.Alpha2);
        ShotgunBehavior gun = player.GetComponentInChildren<ShotgunBehavior>();
        // Both buttons are held while input is locked, and no bullet may appear.
        player.SetAllowInput(false);
        Host.HoldButton("Fire1");
        Host.HoldButton("Fire2");
        Host.RunSeconds(0.3f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BulletCollision>());

        player.SetAllowInput(true);
        // After unlocking, 0.6 s of held fire yields two blasts but only one slug. The two fire
        // modes run on separate timers.
        Host.RunSeconds(0.6f);
        Transform[] blasts = Named("ShotgunBlast(Clone)");
        Transform[] slugs = Named("ShotgunBullet(Clone)");
        Assert.Equal(2, blasts.Length);
        Assert.Single(slugs);
        Assert.All(blasts, b => Assert.True(b.rotation == player.transform.rotation));
        Assert.True(slugs[0].GetComponent<Rigidbody>().velocity == new Vector3(10f, 0f, 0f));
        Assert.All(blasts.Concat(slugs), b => Assert.Same(player.gameObject, b.GetComponent<BulletCollision>().Owner));

        // Locking input again must freeze both timers, so their values are unchanged after 0.5 s.
        player.SetAllowInput(false);
        float timer = gun.timer;
        float altTimer = gun.altTimer;
        Host.RunSeconds(0.5f);
        Assert.Equal(timer, gun.timer);
        Assert.Equal(altTimer, gun.altTimer);
    }

    [Fact]
    public void LaserBeamHitsTheEnemyEvery015SecondsForRampedDamage()
    {
        PlayerController player = Scene();
        Press(KeyCode.Alpha3);
        LaserGun laser = player.GetComponentInChildren<LaserGun>();
        // The damage multiplier ramps linearly from 1 at 0 s to 3 at 2 s of firing time.
        var ramp = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(2f, 3f));
        Host.SetField(laser, "DamageRamping", ramp);
        EnemyController foe = Foe(Ahead(player, 4f), 1000f);
        Host.RunFrame();
        Host.HoldButton("Fire1");
        float health = foe.GetHealth();
        int beams = 0;
        // Each health change must equal 10 times the ramp at the current FiringTime. Hits are
        // expected every 0.15 s, so 1.25 s gives 1.25 / 0.15 = 8.33, which is eight hits.
        for (float end = Time.time + 1.25f; Time.time < end; Host.RunFrame())
        {
            if (foe.GetHealth() != health)
            {
                Assert.Equal(health - 10f * ramp.Evaluate(laser.FiringTime), foe.GetHealth(), 3);
                health = foe.GetHealth();
                beams++;
            }
        }
        Assert.Equal(8, beams);
    }

    [Fact]
    public void OverheatedLaserStopsBeamAndAltShotForTheCooldownPeriod()
    {
        PlayerController player = Scene();
        Press(KeyCode.Alpha3);
        ExplosiveBarrel barrel = Barrel(Ahead(player, 4f), 1000f);
        Host.HoldButton("Fire1");
        // After 3.1 s of beam the barrel's Strength of 1000 must have fallen into 790–810.
        Host.RunSeconds(3.1f);
        float strength = Strength(barrel);
        Assert.InRange(strength, 790f, 810f);
        Host.HoldButton("Fire2");
        // While the laser is overheated, 1.8 s of held beam and alt fire must leave Strength
        // unchanged and spawn no LaserBlast. The next 0.4 s must bring both back.
        Host.RunSeconds(1.8f);
        Assert.Equal(strength, Strength(barrel));
        Assert.Empty(Named("LaserBlast(Clone)"));
        Host.RunSeconds(0.4f);
        Assert.True(Strength(barrel) < strength);
        Assert.Same(player.gameObject, Named("LaserBlast(Clone)").Single().GetComponent<BulletCollision>().Owner);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PlayersBulletFliesThroughATriggerAndDamagesTheEnemyOrBarrelWithItsGunAfterASwitch(bool enemy)
    {
        PlayerController player = Scene();
        Component target = enemy ? Foe(Ahead(player, 4f)) : Barrel(Ahead(player, 4f), 100f);
        // A trigger collider sits halfway to the target; the bullet must pass through it instead
        // of stopping.
        var pad = new GameObject("Pad");
        pad.transform.position = Ahead(player, 2f);
        pad.AddComponent<BoxCollider>().isTrigger = true;
        Host.RunFrame();
        Shoot();
        // Switching weapons right after the shot must not cancel the bullet's damage. The target
        // ends at 90, all bullets are gone and the player is unhurt.
        Press(KeyCode.Alpha2);
        Host.RunSeconds(1f);
        Assert.Equal(90f, enemy ? ((EnemyController)target).GetHealth() : Strength((ExplosiveBarrel)target));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BulletCollision>());
        Assert.Equal(100f, player.CurrentHealth);
    }

    [Fact]
    public void EnemysBulletPassesAnotherEnemyAndHurtsThePlayerAfterItsGunnerDied()
    {
        PlayerController player = Scene();
        // The bystander stands between the player and the gunner. It must take no damage from the
        // gunner's bullet.
        EnemyController bystander = Foe(Ahead(player, 2.5f));
        EnemyController gunner = Foe(Ahead(player, 4.5f), 100f, Gunner);
        while (!UnityEngine.Object.FindObjectOfType<BulletCollision>())
        {
            Host.RunFrame();
        }
        // The gunner is killed once its first bullet exists; the bullet must still hit the player
        // for 10.
        gunner.Kill();
        Host.RunSeconds(0.45f);
        Assert.Equal(100f, bystander.GetHealth());
        Assert.Equal(90f, player.CurrentHealth);
    }

    [Fact]
    public void WeaponSlotKeysAndJoystickButtonActivateOnlyTheSelectedBarrel()
    {
        PlayerController player = Scene();
        CooldownController slots = player.GetComponentInChildren<CooldownController>();
        // Number keys select a slot directly. Joystick button 3 steps 0 → 1 → 2 → 0, and only the
        // selected barrel may be active.
        var steps = new[] { (KeyCode.Alpha2, 1), (KeyCode.Alpha3, 2), (KeyCode.Alpha1, 0), (KeyCode.Joystick1Button3, 1), (KeyCode.Joystick1Button3, 2), (KeyCode.Joystick1Button3, 0) };
        foreach ((KeyCode key, int slot) in steps)
        {
            Press(key);
            Assert.Equal(slot, slots.selectedWeapon);
            Assert.Equal(new[] { slot == 0, slot == 1, slot == 2 }, slots.gunBarrels.Select(b => b.activeSelf));
        }

        Press(KeyCode.Alpha2);
        ShotgunBehavior shotgun = player.GetComponentInChildren<ShotgunBehavior>();
        Host.HoldButton("Fire2");
        Host.RunFrame();
        Host.ReleaseButton("Fire2");
        // Half a second after the shotgun alt shot, the fill must be about 0.25 and match (2 −
        // altTimer) / 2. Switching to slot 1 resets the fill to 1.
        Host.RunSeconds(0.5f);
        Assert.InRange(slots.CooldownImage.fillAmount, 0.24f, 0.27f);
        Assert.Equal((2f - shotgun.altTimer) / 2f, slots.CooldownImage.fillAmount, 1);
        Press(KeyCode.Alpha1);
        Assert.Equal(1f, slots.CooldownImage.fillAmount);
    }

    [Fact]
    public void SlotTwoStaysLockedWithOneWeaponAddedAndTheSaveReadsTheHolder()
    {
        // The callback sets weaponsAdded to 1 during scene load. With that setting, neither the
        // key nor the joystick button may leave slot 0.
        PlayerController player = Scene(() => UnityEngine.Object.FindObjectOfType<CooldownController>().weaponsAdded = 1);
        CooldownController slots = player.GetComponentInChildren<CooldownController>();
        Press(KeyCode.Alpha2);
        Press(KeyCode.Joystick1Button3);
        Assert.Equal(0, slots.selectedWeapon);
        Assert.True(slots.gunBarrels[0].activeSelf);
        Assert.False(slots.gunBarrels[1].activeSelf);
        // The save data must hold the same barrel array, not a copy, together with the
        // added-weapon count.
        Assert.Same(slots.gunBarrels, player.SaveData.Weapons);
        Assert.Equal(1, player.SaveData.WeaponsAdded);
    }

    private static void Boost(GameObject target)
    {
        ElementalDamage elements = target.GetComponent<ElementalDamage>();
        // Sets all three elemental boosts to 1 on the target's ElementalDamage.
        elements.ElectricBoost = elements.AcidBoost = elements.FireBoost = 1f;
    }

    [Fact]
    public void FireHitStartsEighteenTicksOf24OnEnemyAndPlayerAndIgnoresASecondHit()
    {
        // Maximum health is raised to 1000 during load so the player survives the whole burn.
        PlayerController player = Scene(() => UnityEngine.Object.FindObjectOfType<PlayerController>().MaximumHealth = 1000f);
        Boost(player.gameObject);
        EnemyController foe = Foe(Ahead(player, 6f), 1000f, e =>
        {
            Boost(e);
            Host.SetField(e.GetComponent<ElementalDamage>(), "FireDamageFX", Stage.Prefab("FireFX"));
        });
        // Two weak barrels are placed in the line of fire between the player and the enemy at 6.
        Barrel(Ahead(player, 2.5f), 5f);
        Barrel(Ahead(player, 3.5f), 5f);
        Shoot(0.6f);
        Host.RunSeconds(0.4f);
        // Enemy and player must lose the same amount at each check: 932 after one second and 548
        // after 10.5 s. There must also be eighteen fire effects, even though the enemy is hit
        // more than once.
        Assert.Equal(932f, foe.GetHealth());
        Assert.Equal(932f, player.CurrentHealth);
        Host.RunSeconds(9.5f);
        Assert.Equal(548f, foe.GetHealth());
        Assert.Equal(548f, player.CurrentHealth);
        Assert.Equal(18, Named("FireFX(Clone)").Length);
    }

    [Theory]
    [InlineData(DamageType.Physical, 990f)]
    [InlineData(DamageType.Earth, 810f)]
    [InlineData(DamageType.Water, 684f)]
    public void EachDamageTypeDealsItsOwnDamageOverTime(DamageType type, float health)
    {
        PlayerController player = Scene();
        player.GetComponentInChildren<ProjectileBehavior>().DType = type;
        EnemyController foe = Foe(Ahead(player, 4f), 1000f, Boost);
        Host.RunFrame();
        Shoot();
        // One shot, then ten seconds of damage over time; the final health depends only on the
        // gun's damage type.
        Host.RunSeconds(10f);
        Assert.Equal(health, foe.GetHealth());
    }
}
