using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's part: builds one scene in code from the game's classes (the player scene and one
/// room laid out from the fixed start), walks the player into the room, aims at and shoots what the
/// round spawns, then prints a summary computed from the objects.
/// </summary>
public static class Program
{
    private static readonly Vector3 Start = new Vector3(-50.31f, 0f, -80.74f);
    private static RoomController Room;
    private static DoorScript Door;

    public static int Main()
    {
        Host.RegisterScene("Level", () =>
        {
            Stage.PlayerScene();
            BuildRoom();
        });
        Host.LoadScene("Level");
        PlayerController player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();

        // Walk north into the room's trigger.
        Host.SetAxis("Vertical", 1f);
        Host.RunSeconds(2f);
        Host.SetAxis("Vertical", 0f);

        // Aim at the nearest enemy with the right stick and hold the trigger until the round ends.
        Host.HoldButton("Fire1");
        for (float time = 0f; time < 60f && Room; time += Host.FrameSeconds)
        {
            GameObject target = Nearest(player.transform.position);
            Vector3 aim = target ? (target.transform.position - player.transform.position).normalized : Vector3.zero;
            Host.SetAxis("Horizontal2", aim.x);
            Host.SetAxis("Vertical2", aim.z);
            Host.RunFrame();
        }
        Host.ReleaseButton("Fire1");
        Host.RunFrame();

        bool roundOver = !Room;
        Debug.Log("Summary: player health " + player.GetHealth() + "/" + player.GetMaxHealth()
            + ", enemies left " + GameObject.FindGameObjectsWithTag("Enemy").Length
            + ", round ended " + roundOver + ", door open " + Door.IsUsed());
        return roundOver && Door.IsUsed() ? 0 : 1;
    }

    private static GameObject Nearest(Vector3 from)
    {
        GameObject best = null;
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            if (!best || Vector3.Distance(from, enemy.transform.position) < Vector3.Distance(from, best.transform.position))
            {
                best = enemy;
            }
        }
        return best;
    }

    /// <summary>
    /// A room north of the start: its trigger, a door, two spawners and three Zombunnies to spawn.
    /// </summary>
    private static void BuildRoom()
    {
        var room = new GameObject("Room");
        room.transform.position = Start + new Vector3(0f, 0f, 10f);
        Room = room.AddComponent<RoomController>();
        BoxCollider trigger = room.GetComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(8f, 4f, 8f);
        Stage.Child(room, "Entrance").AddComponent<DeletableSubObject>();

        var door = new GameObject("Door", typeof(BoxCollider), typeof(ParticleSystem));
        door.transform.position = Start + new Vector3(0f, 0f, 15f);
        Door = door.AddComponent<DoorScript>();

        var spawners = new List<GameObject>();
        foreach (float x in new[] { -3f, 3f })
        {
            var spawner = new GameObject("Spawner", typeof(BoxCollider), typeof(SpawnerController));
            spawner.GetComponent<BoxCollider>().isTrigger = true;
            spawner.transform.position = Start + new Vector3(x, 0f, 13f);
            spawners.Add(spawner);
        }

        var playground = new List<GameObject>();
        GameObject zombunny = Stage.Enemy("Zombunny", typeof(AIBehavior_Zombunny));
        for (int i = 0; i < 3; i++)
        {
            playground.Add(zombunny);
        }
        Host.SetField(Room, "Doors", new[] { door });
        Host.SetField(Room, "Spawners", spawners.ToArray());
        Host.SetField(Room, "SpawnRate", 0.5f);
        Host.SetField(Room, "Playground", playground);
        Host.SetField(Room, "SpawnerDeathVFX", Stage.Prefab("SpawnerDeath", typeof(ParticleSystem)));
    }
}
