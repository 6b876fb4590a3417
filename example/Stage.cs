using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part of a scene, built in code from the game's own classes as a scene file would hold
/// them: the player with its weapons, the camera, the health bar, the sounds and the save object.
/// Missing art is a blank placeholder. The example and the tests share it.
/// </summary>
public static class Stage
{
    /// <summary>
    /// Every sound name the scripts play, each with a blank one-second clip.
    /// </summary>
    public static readonly string[] SoundNames =
    {
        "HealthCharge", "Gunshot", "AltShot", "EnemyDeath", "Button Click", "ExplodingSafe", "GhostScared",
        "LaserFaceSmack", "LaserOverheat", "Punches", "QuickExplode", "QuickSpark", "Roar", "RoundEnd",
        "RoundStart", "Spawn", "Spooked", "jackCackle", "jackGiggle", "jackSlam", "jackMusic", "MP40_Gunshot",
        "Explode", "Music"
    };

    public static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    /// <summary>
    /// A prefab holding only the given components (a blank effect, pickup or screen).
    /// </summary>
    public static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject prefab = Host.MakePrefab(name);
        foreach (System.Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    public static AnimationCurve Flat(float value)
    {
        return new AnimationCurve(new Keyframe(0f, value), new Keyframe(10f, value));
    }

    /// <summary>
    /// The scene's AudioManager; sounds tagged "Music" for the music names.
    /// </summary>
    public static AudioManager Audio()
    {
        var sounds = new List<Sound>();
        foreach (string name in SoundNames)
        {
            string tag = name == "jackMusic" || name == "Music" ? "Music" : "SFX";
            sounds.Add(new Sound { name = name, clip = Clip(name), volume = 1f, pitch = 1f, tag = tag });
        }
        AudioManager manager = new GameObject("AudioManager").AddComponent<AudioManager>();
        Host.SetField(manager, "Sounds", sounds.ToArray());
        return manager;
    }

    /// <summary>
    /// A bullet or blast prefab: a box with BulletCollision, a Rigidbody for a bullet, a
    /// Particle_Killer for a blast.
    /// </summary>
    public static GameObject Shot(string name, bool bullet)
    {
        GameObject shot = Prefab(name, typeof(BoxCollider), typeof(BulletCollision));
        shot.GetComponent<BoxCollider>().isTrigger = true;
        shot.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        if (bullet)
        {
            shot.AddComponent<Rigidbody>();
        }
        else
        {
            shot.AddComponent<ParticleSystem>();
            Host.SetField(shot.AddComponent<Particle_Killer>(), "Lifetime", 1f);
        }
        return shot;
    }

    /// <summary>
    /// Fills a gun's inspector fields; the owner is set by the caller.
    /// </summary>
    public static T Gun<T>(GameObject holder, string name, string tag, GameObject owner) where T : Weapon
    {
        GameObject barrel = Child(holder, name);
        barrel.tag = tag;
        T gun = barrel.AddComponent<T>();
        gun.Owner = owner;
        gun.primaryDamage = 10f;
        gun.altDamage = 30;
        gun.rateOfFire = 0.5f;
        gun.altRateOfFire = 2f;
        gun.StartVelocity = 500f;
        gun.bullet = Shot(name + "Bullet", true);
        gun.particleSystem = Shot(name + "Blast", false).GetComponent<ParticleSystem>();
        gun.muzzleFlash = Prefab("MuzzleFlash", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        gun.primaryFire = Clip("Gunshot");
        gun.altFire = Clip("AltShot");
        return gun;
    }

    /// <summary>
    /// The player at the origin, tagged and named Player, with its shield, flashlight and weapons.
    /// </summary>
    public static PlayerController Player(Camera camera)
    {
        var player = new GameObject("Player");
        player.tag = "Player";
        Child(player, "Shield").SetActive(false);

        GameObject torch = Child(player, "Flashlight");
        torch.AddComponent<Light>();
        FlashlightController flashlight = torch.AddComponent<FlashlightController>();
        foreach (string curve in new[] { "IntensityDecay", "RangeDecay", "SpeedDecay", "AngleDecay" })
        {
            Host.SetField(flashlight, curve, Flat(1f));
        }
        flashlight.DecaySpeed = 0.5f;
        Host.SetField(flashlight, "RegenerationSpeed", 1f);

        GameObject holder = Child(player, "Weapons");
        CooldownController slots = holder.AddComponent<CooldownController>();
        slots.CooldownImage = new GameObject("Cooldown").AddComponent<Image>();
        slots.weaponsAdded = 3;
        slots.gunBarrels.Add(Gun<ProjectileBehavior>(holder, "Rifle", "AR_Barrel", player).gameObject);
        slots.gunBarrels.Add(Gun<ShotgunBehavior>(holder, "Shotgun", "Shotgun_Barrel", player).gameObject);
        GameObject laserBarrel = Child(holder, "Laser");
        laserBarrel.tag = "Laser_Barrel";
        laserBarrel.AddComponent<LineRenderer>();
        laserBarrel.AddComponent<Light>();
        LaserGun laser = laserBarrel.AddComponent<LaserGun>();
        laser.Owner = player;
        laser.primaryDamage = 10f;
        laser.altDamage = 30;
        laser.altRateOfFire = 2f;
        laser.AlternateOverheat = 3f;
        laser.CooldownPeriod = 2f;
        Host.SetField(laser, "DamageRamping", Flat(1f));
        Host.SetField(laser, "AlternateOverheatBoost", 1f);
        laser.particleSystem = Shot("LaserBlast", false).GetComponent<ParticleSystem>();
        laser.muzzleFlash = Prefab("LaserFlash", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        slots.gunBarrels.Add(laserBarrel);

        PlayerController controller = player.AddComponent<PlayerController>();
        player.AddComponent<Animator>();
        player.AddComponent<ElementalDamage>();
        Host.SetField(player.AddComponent<LossController>(), "LossUI", Prefab("LossScreen", typeof(Canvas)));
        GameObject tip = Prefab("Tip", typeof(Canvas), typeof(TutorialTipScript));
        tip.GetComponent<TutorialTipScript>().TipText = Child(tip, "Text").AddComponent<Text>();
        Host.SetField(player.AddComponent<OnScreenText>(), "CanvasContainer", tip);
        controller.PlayerCamera = camera;
        controller.MaximumHealth = 100f;
        controller.BaseSpeed = 4f;
        Host.SetField(controller, "HealthRechargeDelay", 3f);
        Host.SetField(controller, "HealthRechargeRate", 5f);
        Host.SetField(controller, "RotationSpeed", 0.2f);
        Host.SetField(controller, "HealthChargeSFX", Clip("HealthCharge"));
        Host.SetField(controller, "HitFX", Prefab("HitFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        return controller;
    }

    /// <summary>
    /// The main camera high above the origin, looking down.
    /// </summary>
    public static Camera MainCamera()
    {
        var go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 15f, 0f);
        go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        Camera camera = go.AddComponent<Camera>();
        PlayerCamera follow = go.AddComponent<PlayerCamera>();
        Host.SetField(follow, "CameraHeight", 15f);
        Host.SetField(follow, "CameraSpeed", 0.1f);
        Host.SetField(follow, "CameraSize", 1f);
        go.AddComponent<CameraShake>().bEnabled = true;
        return camera;
    }

    /// <summary>
    /// The health bar tagged Healthbar, with its heart.
    /// </summary>
    public static HealthBarController HealthBar()
    {
        var bar = new GameObject("Healthbar");
        bar.tag = "Healthbar";
        bar.AddComponent<Image>();
        HealthBarController controller = bar.AddComponent<HealthBarController>();
        controller.Heart = Child(bar, "Heart");
        controller.heart = controller.Heart.AddComponent<Image>();
        controller.Healthbar = bar;
        return controller;
    }

    /// <summary>
    /// The save object, tagged SaveData.
    /// </summary>
    public static PersistentController SaveObject()
    {
        var save = new GameObject("SaveData");
        save.tag = "SaveData";
        return save.AddComponent<PersistentController>();
    }

    /// <summary>
    /// The whole player scene: camera, player, health bar, sounds, save object and event system.
    /// </summary>
    public static PlayerController PlayerScene()
    {
        Camera camera = MainCamera();
        PlayerController player = Player(camera);
        HealthBar();
        Audio();
        SaveObject();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        return player;
    }

    /// <summary>
    /// An enemy prefab with its controller, agent, body, health bar and the given behaviour.
    /// </summary>
    public static GameObject Enemy(string name, System.Type behaviour)
    {
        GameObject enemy = Host.MakePrefab(name);
        enemy.tag = "Enemy";
        Child(enemy, "Body").AddComponent<SkinnedMeshRenderer>();
        GameObject bar = Child(enemy, "HealthCanvas");
        bar.AddComponent<Canvas>();
        bar.AddComponent<Image>();
        bar.AddComponent<EnemyHealthbarController>();
        enemy.AddComponent<BoxCollider>();
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<UnityEngine.AI.NavMeshAgent>();
        enemy.AddComponent<ElementalDamage>();
        EnemyController controller = enemy.AddComponent<EnemyController>();
        Host.SetField(controller, "HealthMaximum", 100f);
        Host.SetField(controller, "Speed", 3f);
        Host.SetField(controller, "AttackRange", 6f);
        Host.SetField(controller, "StopAttackRange", 10f);
        Host.SetField(controller, "DangerCloseRange", 2f);
        Host.SetField(controller, "bLifetimeDamage", true);
        Host.SetField(controller, "SpawnFX", Prefab("SpawnFX", typeof(ParticleSystem)));
        Host.SetField(controller, "HitFX", Prefab("HitFX", typeof(ParticleSystem)));
        Host.SetField(controller, "DeathFX", Prefab("DeathFX", typeof(ParticleSystem)));
        Host.SetField(controller, "DeathSound", Clip("EnemyDeath"));
        enemy.AddComponent(behaviour);
        return enemy;
    }
}
