using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's singletons are: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives play's scenes with the commands a player types, and returns what the program printed.
static class Play
{
    static Play() { Scenes.Register(); }

    public static void Load(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string command in commands) Host.Run(command, output);
        }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static string At(string command, CrossroadObject crossroad, TrafficLightDirection direction)
    {
        Vector3 p = Host.TogglerOnScreen(crossroad, direction);
        return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, p.x, p.y);
    }

    // Runs frames until the condition holds, at most the given game seconds.
    public static string Until(Func<bool> condition, float seconds)
    {
        string printed = "";
        for (int i = 0; i < seconds * 60 && !condition(); i++) printed += Do("wait 0.0167"); // one frame
        Assert.True(condition());
        return printed;
    }

    // A game played to rank 2: three red lights set and held until the jam meter fills.
    public static string LevelUp()
    {
        Load("Game");
        CrossroadObject first = RoadManager.instance.crossroadObjects[0];
        Do("wait 1");
        return Do(At("click", first, TrafficLightDirection.NORTH), At("click", first, TrafficLightDirection.EAST), At("click", first, TrafficLightDirection.SOUTH))
            + Until(() => GameManager.instance.level == 2, 100);
    }
}
