// Test helpers: scenes built through the example's own methods, played with its typed commands.
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>Loads a scene as the example does, with a fixed seed.</summary>
    public static void Load(string scene, int seed = 1)
    {
        Scenes.Register();
        UnityEngine.Random.InitState(seed);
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
        return output.ToString();
    }

    public static GameObject Find(string name) => EngineHost.Objects.First(o => o.name == name);

    public static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();
}
