// Test helpers: scenes built through the example's own methods, played with its typed commands.
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    static StringWriter errors = new StringWriter();

    /// <summary>What the engine's console logged since the last Load.</summary>
    public static string Errors => errors.ToString();

    /// <summary>Loads a scene as the example does, with a fixed seed.</summary>
    public static void Load(string scene, int seed = 1)
    {
        Scenes.Register();
        UnityEngine.Random.InitState(seed);
        errors = new StringWriter();
        System.Console.SetError(errors);
        EngineHost.LoadScene(scene);
    }

    /// <summary>Runs typed commands; returns what the example printed.</summary>
    public static string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string command in commands)
        {
            Program.Run(command, output);
        }
        return output.ToString().Replace("\r", "");
    }

    public static GameObject Find(string name) => EngineHost.Objects.First(o => o.name == name);

    public static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();

    public static T[] All<T>() where T : Component => EngineHost.Objects.Select(o => o.GetComponent<T>()).Where(c => c).ToArray();

    public static Transform Player => Find("Player").transform;

    public static Player_Actions Actions => Find("Player").GetComponent<Player_Actions>();

    public static GameMap Map => Get<GameMap>("GameMap");

    /// <summary>World centre of a room.</summary>
    public static Vector3 Centre(int room) => new Vector3(Map.StartPoint + Map.Rooms[room].PosX, 0.9f, -(Map.StartPoint + Map.Rooms[room].PosY));
}
