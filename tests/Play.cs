// Starts the game through the start's own scenes and commands, as a player would.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static GameObject Player => Object.FindObjectOfType<PlayerMovement>().gameObject;

    // The scene with no save file, just over a second in (TurnManager wires its buttons after a second).
    public static void StartGame(string scene = "GameScene")
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Run(1.1f);
    }

    public static string Do(string command) => Program.Command(command.Split(' '));

    public static StatsManager Stats(GameObject combatant) => combatant.GetComponent<StatsManager>();

    // Places an enemy prefab (0 slime, slower; 1 goblin, faster; -1 the boss) touching the player.
    public static GameObject Spawn(int enemy)
    {
        GameObject prefab = enemy < 0 ? Object.FindObjectOfType<BossSpawner>().bossPrefab : Object.FindObjectOfType<EnemySpawn>().enemiesToSpawn[enemy];
        return Object.Instantiate(prefab, Player.transform.position + new Vector3(0.5f, 0, 0), Quaternion.identity);
    }

    public static GameObject Fight(int enemy)
    {
        GameObject foe = Spawn(enemy);
        Engine.Step();
        return foe;
    }

    public static bool Shown(string name) => GameObject.Find(name) != null;

    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
