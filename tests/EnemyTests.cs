/*
 * Exercises enemies: damage, hit flashing, health bars, loot rolls, knockback and stun, and each
 * AI type's movement and attacks, using prefabs built by Stage and cloned relative to the
 * Player-tagged object. Tests set private tuning fields through Host.SetField on the prefab before
 * instantiating, so every clone carries the values, then advance simulated time and inspect
 * health, positions, spawned clones by name and which AudioManager clips play. Clones carry
 * Unity's "(Clone)" suffix, which Count relies on to tell them from prefabs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Offsets are from the player's current position, so the player scene must be loaded first;
    /// the returned controller belongs to the clone, not the prefab.
    /// </summary>
    static EnemyController Spawn(GameObject prefab, float x, float z = 0f)
    {
        Vector3 at = GameObject.FindWithTag("Player").transform.position + new Vector3(x, 0f, z);
        return Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<EnemyController>();
    }

    static int Count(string name)
    {
        // Counts objects by exact name, so "HitFX(Clone)" matches only instantiated copies and not
        // the prefab.
        return Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
    }

    static bool Playing(string clip)
    {
        // True while any AudioSource on the AudioManager holds the named clip and is playing.
        return Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>().Any(a => a.clip.name == clip && a.isPlaying);
    }

    static float Distance(Component a, Component b)
    {
        return Vector3.Distance(a.transform.position, b.transform.position);
    }

    [Fact]
    public void ShotEnemyFlashesShowsItsBarAndDiesWithEffectsAndLoot()
    {
        PlayerController player = LoadPlayerScene();
        // 30 damage per shot makes the expected health 70 and the bar fill 0.7.
        player.GetComponentInChildren<ProjectileBehavior>().primaryDamage = 30f;
        GameObject prefab = Stage.Enemy("Bunny", typeof(AIBehavior_Zombunny));
        Host.SetField(prefab.GetComponent<EnemyController>(), "PickupHeart", Stage.Prefab("Heart"));
        // A heart chance of 100 beats any roll from 0 to 99, like the roll the loot test draws, so
        // the kill drops a heart.
        Host.SetField(prefab.GetComponent<EnemyController>(), "HeartChance", 100);
        // One enemy four units along z is the target; the other, four along x, must keep a full
        // bar.
        EnemyController enemy = Spawn(prefab, 0f, 4f);
        EnemyController other = Spawn(prefab, 4f);
        Host.RunFrame();
        Material skin = enemy.GetComponentInChildren<SkinnedMeshRenderer>().material;
        Host.HoldButton("Fire1");
        Host.RunFrame();
        Host.ReleaseButton("Fire1");
        // Waits up to 60 frames for the shot to land; the loop stops on the first frame health
        // changes.
        for (int i = 0; i < 60 && enemy.GetHealth() == 100f; i++)
        {
            Host.RunFrame();
        }
        Assert.Equal(70f, enemy.GetHealth());
        Assert.Equal(1, Count("HitFX(Clone)"));
        // The hit flashes yellow, then red a tenth of a second later, and after another tenth the
        // renderer holds the very same material again.
        Assert.Equal(Color.yellow, enemy.GetComponentInChildren<SkinnedMeshRenderer>().material.color);
        Host.RunSeconds(0.1f);
        Assert.Equal(Color.red, enemy.GetComponentInChildren<SkinnedMeshRenderer>().material.color);
        Host.RunSeconds(0.1f);
        Assert.Same(skin, enemy.GetComponentInChildren<SkinnedMeshRenderer>().material);
        Assert.Equal(0.7f, enemy.GetComponentInChildren<Image>().fillAmount, 3);
        Assert.Equal(1f, other.GetComponentInChildren<Image>().fillAmount);

        // The kill returns the full 80 asked for even though only 70 health remained.
        Assert.Equal(80f, enemy.ApplyDamage(80f, player.gameObject));
        Host.RunFrame();
        Assert.True(enemy == null);
        Assert.True(other != null);
        Assert.True(Playing("EnemyDeath"));
        Assert.Equal(1, Count("DeathFX(Clone)"));
        Assert.Equal(1, Count("Heart(Clone)"));
        // Only one Canvas remains, the survivor's, so the dead enemy's health bar went with it.
        Assert.Single(Object.FindObjectsOfType<Canvas>());
    }

    [Theory]
    [InlineData(1, 1, 1, true, "Diamond")]
    [InlineData(0, 1, 1, true, "Star")]
    [InlineData(1, 1, 1, false, "Star")]
    [InlineData(0, 0, 1, true, "Heart")]
    [InlineData(0, 0, 0, true, null)]
    public void LootDropsTheFirstPickupWhoseChanceExceedsTheRoll(int diamond, int star, int heart, bool diamondSet, string drop)
    {
        LoadPlayerScene();
        GameObject prefab = Stage.Enemy("Bunny", typeof(AIBehavior_Zombunny));
        EnemyController loot = prefab.GetComponent<EnemyController>();
        // Seeding with 5 and drawing once gives the roll the enemy will draw; reseeding with 5
        // before the kill makes the drop code see that same number.
        Random.InitState(5);
        int roll = Random.Range(0, 100);
        // Chances are the roll plus an offset: 1 makes the chance exceed the roll and drops, 0
        // makes them equal and does not; if the roll were 42, DiamondChance 43 drops a diamond
        // while 42 falls through to the star.
        Host.SetField(loot, "DiamondChance", roll + diamond);
        Host.SetField(loot, "StarChance", roll + star);
        Host.SetField(loot, "HeartChance", roll + heart);
        // A missing diamond prefab makes the drop fall through to the star even when the diamond's
        // chance wins, as the third case checks.
        Host.SetField(loot, "PickupDiamond", diamondSet ? Stage.Prefab("Diamond") : null);
        Host.SetField(loot, "PickupStar", Stage.Prefab("Star"));
        Host.SetField(loot, "PickupHeart", Stage.Prefab("Heart"));
        EnemyController enemy = Spawn(prefab, 4f);
        Host.RunFrame();
        Random.InitState(5);
        // 100 damage with no source kills outright and triggers the loot roll.
        enemy.ApplyDamage(100f, null);
        string[] drops = new[] { "Diamond", "Star", "Heart" }.Where(n => Count(n + "(Clone)") > 0).ToArray();
        Assert.Equal(drop == null ? new string[0] : new[] { drop }, drops);
    }

    [Fact]
    public void DamageLandsOnlyWhileEnabledKnockbackPushesAlongTheEnemysFacingAndAStunWearsOff()
    {
        PlayerController player = LoadPlayerScene();
        GameObject prefab = Stage.Enemy("Bunny", typeof(AIBehavior_Zombunny));
        EnemyController enemy = Spawn(prefab, 4f);
        Host.RunFrame();
        // With damage disabled the call returns 0 and health stays 100.
        enemy.SetEnableDamage(false);
        Assert.Equal(0f, enemy.ApplyDamage(30f, player.gameObject));
        Assert.Equal(100f, enemy.GetHealth());
        enemy.SetEnableDamage(true);
        // With bLifetimeDamage cleared the call also returns 0.
        Host.SetField(enemy, "bLifetimeDamage", false);
        Assert.Equal(0f, enemy.ApplyDamage(30f, player.gameObject));
        Vector3 start = player.transform.position;
        // The enemy four units along x is expected to face the player, so the 5-unit push lands
        // exactly at start minus 5 on x.
        enemy.Knockback(player.gameObject, 5f);
        Assert.Equal(start + new Vector3(-5f, 0f, 0f), player.transform.position);
        enemy.Stun(0.5f);
        Assert.True(enemy.GetStunned());
        // A 0.5 second stun has worn off 0.6 seconds later.
        Host.RunSeconds(0.6f);
        Assert.False(enemy.GetStunned());
    }

    [Fact]
    public void ZombunnyChasesFromFarFleesFromCloseAndShootsFromBetween()
    {
        PlayerController player = LoadPlayerScene();
        GameObject prefab = Stage.Enemy("Bunny", typeof(AIBehavior_Zombunny));
        // The gun is built on the prefab itself so every clone can fire, with the MP40 clip as its
        // shot sound.
        Stage.Gun<BulletBehaviorEnemy>(prefab, "Gun", "Untagged", prefab).primaryFire = Stage.Clip("MP40_Gunshot");
        // Three ranges: 15 units away to chase, 1.5 to flee and 4 to shoot from.
        EnemyController far = Spawn(prefab, 15f);
        EnemyController close = Spawn(prefab, 0f, 1.5f);
        EnemyController between = Spawn(prefab, -4f);
        Host.RunFrame();
        Host.RunFrame();
        Assert.Equal(player.transform.position, far.GetNavigation().destination);
        // The close enemy's destination is more than 6 units from the player, so fleeing picks a
        // distant point rather than a step away.
        Assert.True(Vector3.Distance(close.GetNavigation().destination, player.transform.position) > 6f);
        Assert.True(between.GetAttacking());
        // The enemy at -4 on x faces +x, straight at the player, while it attacks.
        Assert.True(between.transform.forward == Vector3.right);
        Assert.Equal(1, Count("GunBullet(Clone)"));
        Assert.True(Playing("MP40_Gunshot"));
        Host.RunSeconds(0.5f);
        Assert.True(Distance(far, player) < 14f);
        Assert.True(Distance(close, player) > 2f);
        // Half a second later the chaser has closed in, the fleer has kept away and the shots have
        // hurt the player.
        Assert.True(player.CurrentHealth < 100f);
    }

    [Fact]
    public void SloppySlapperClosesInHitsThePlayerOnceAndDies()
    {
        PlayerController player = LoadPlayerScene();
        GameObject prefab = Stage.Enemy("Slapper", typeof(AIBehavior_SloppySlapper));
        // Each slap costs 15 health.
        Host.SetField(prefab.GetComponent<AIBehavior_SloppySlapper>(), "Damage", 15f);
        EnemyController near = Spawn(prefab, 8f);
        EnemyController far = Spawn(prefab, -12f);
        // Within 0.1 seconds the slapper at 8 units has hit once and died, leaving 85.
        Host.RunSeconds(0.1f);
        Assert.True(near == null);
        Assert.Equal(85f, player.CurrentHealth);
        Assert.True(Distance(far, player) < 12f);
        // The one that started 12 away is still alive with no hit at 1.6 seconds in total, and has
        // hit and died by 2.6, leaving 70 and two DeathFX clones, one per slapper.
        Host.RunSeconds(1.5f);
        Assert.True(far != null);
        Assert.Equal(85f, player.CurrentHealth);
        Host.RunSeconds(1f);
        Assert.True(far == null);
        Assert.Equal(70f, player.CurrentHealth);
        Assert.Equal(2, Count("DeathFX(Clone)"));
    }

    [Fact]
    public void MamaBlobClosesInDiesAndItsBlobsplosionSpawnsBlobsWhereItHitsAnythingButThePlayer()
    {
        PlayerController player = LoadPlayerScene();
        GameObject prefab = Stage.Enemy("MamaBlob", typeof(AIBehavior_MamaBlob));
        // The MamaBlob prefab gets an Animator, and its DeathFX becomes the blobsplosion, whose
        // SpawnType is the Blob prefab.
        prefab.AddComponent<Animator>();
        GameObject burst = Stage.Prefab("Blobsplosion", typeof(ParticleSystem), typeof(Blobsplosion_Spawn));
        Host.SetField(burst.GetComponent<Blobsplosion_Spawn>(), "SpawnType", Stage.Prefab("Blob").transform);
        Host.SetField(prefab.GetComponent<EnemyController>(), "DeathFX", burst);
        EnemyController mama = Spawn(prefab, 12f);
        EnemyController other = Spawn(prefab, -30f);
        Host.RunSeconds(1f);
        Assert.True(mama != null);
        // After one second the mama that started at 12 is within 10, and by 2.2 seconds it has
        // died while the one at -30 lives.
        Assert.True(Distance(mama, player) < 10f);
        Host.RunSeconds(1.2f);
        Assert.True(mama == null);
        Assert.True(other != null);
        ParticleSystem splash = Object.FindObjectOfType<Blobsplosion_Spawn>().GetComponent<ParticleSystem>();
        // The burst sits just under 6 units from the player.
        Assert.InRange(Distance(splash, player), 5.9f, 6f);
        var floor = new GameObject("Floor");
        Host.QueueParticleCollision(splash, floor, new Vector3(1f, 0f, 2f));
        Host.QueueParticleCollision(splash, floor, new Vector3(3f, 0f, 2f));
        // Two collisions with a floor object and one with the player are queued for the next
        // frame.
        Host.QueueParticleCollision(splash, player.gameObject, player.transform.position);
        Host.RunFrame();
        Vector3[] blobs = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Blob(Clone)").Select(t => t.position).ToArray();
        // Blobs appear exactly at the two floor hit points and none at the player.
        Assert.Equal(new[] { new Vector3(1f, 0f, 2f), new Vector3(3f, 0f, 2f) }, blobs);
    }

    /// <summary>
    /// Shared Boombear prefab: ten-unit blast, 100 maximum damage, 10 minimum and a two-second
    /// fuze, with an AudioSource and a fuze particle prefab added.
    /// </summary>
    static GameObject Boombear()
    {
        GameObject prefab = Stage.Enemy("Boombear", typeof(AIBehavior_Boombear));
        prefab.AddComponent<AudioSource>();
        AIBehavior_Boombear bear = prefab.GetComponent<AIBehavior_Boombear>();
        Host.SetField(bear, "ExplosionRange", 10f);
        Host.SetField(bear, "ExplosionDamage", 100f);
        Host.SetField(bear, "MinimumDamage", 10f);
        Host.SetField(bear, "FuzeTime", 2f);
        Host.SetField(bear, "FuzeFX", Stage.Prefab("FuzeFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        return prefab;
    }

    [Fact]
    public void BoombearLightsItsFuseInRangeThenBlastsThePlayerByDistanceAndDies()
    {
        PlayerController player = LoadPlayerScene();
        GameObject prefab = Boombear();
        EnemyController bear = Spawn(prefab, 5f);
        EnemyController far = Spawn(prefab, -30f);
        Host.RunSeconds(0.1f);
        // Once lit at five units the bear takes no damage, its agent stops and the fuze sound and
        // effect start.
        Assert.Equal(0f, bear.ApplyDamage(30f, player.gameObject));
        Assert.Equal(0f, bear.GetNavigation().speed);
        Assert.True(Playing("ExplodingSafe"));
        Assert.NotNull(bear.transform.Find("FuzeFX(Clone)"));
        Assert.True(Distance(far, player) < 30f);
        // At 1.9 seconds in total the blast has not happened; by 2.1 it has, leaving 40 health, so
        // a bear five units away deals 60 of its 100.
        Host.RunSeconds(1.8f);
        Assert.Equal(100f, player.CurrentHealth);
        Host.RunSeconds(0.2f);
        Assert.Equal(40f, player.CurrentHealth, 3);
        Assert.True(bear == null);
        // The unlit bear far away still takes full damage.
        Assert.Equal(30f, far.ApplyDamage(30f, player.gameObject));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BoombearBlastIsFireAndMissesAPlayerWhoRanBeyondItsRange(bool runAway)
    {
        PlayerController player = LoadPlayerScene();
        ElementalDamage burn = player.GetComponent<ElementalDamage>();
        // FireBoost 1 and a Burning effect prefab make fire damage show up as a Burning clone.
        burn.FireBoost = 1f;
        Host.SetField(burn, "FireDamageFX", Stage.Prefab("Burning"));
        EnemyController bear = Spawn(Boombear(), 5f);
        Host.RunFrame();
        // Holding left for 2.1 seconds carries the player beyond the ten-unit range before the
        // fuze ends.
        Host.SetAxis("Horizontal", runAway ? -1f : 0f);
        Host.RunSeconds(2.1f);
        Assert.True(bear == null);
        Assert.Equal(runAway, player.CurrentHealth == 100f);
        Assert.Equal(runAway ? 0 : 1, Count("Burning(Clone)"));
    }

    [Theory]
    [InlineData(typeof(AIBehavior_Zombunny))]
    [InlineData(typeof(AIBehavior_SloppySlapper))]
    [InlineData(typeof(AIBehavior_MamaBlob))]
    [InlineData(typeof(AIBehavior_Boombear))]
    public void EnemySpawnedWithNoPlayerAroundStaysIdle(Type behaviour)
    {
        PlayerController player = LoadPlayerScene();
        GameObject prefab = behaviour == typeof(AIBehavior_Boombear) ? Boombear() : Stage.Enemy("Enemy", behaviour);
        prefab.AddComponent<Animator>();
        EnemyController enemy = Spawn(prefab, 8f);
        Vector3 start = enemy.transform.position;
        // Deactivating the player right after the spawn leaves no active Player for the AI to
        // find.
        player.gameObject.SetActive(false);
        Host.RunSeconds(3f);
        Assert.True(enemy != null);
        Assert.Equal(start, enemy.transform.position);
        Assert.False(enemy.GetAttacking());
        // Host.Log must stay empty, so no behaviour wrote to the log while idle.
        Assert.Empty(Host.Log);
    }
}
