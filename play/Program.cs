// The start: loads a scene (Menu by default), runs its first frame and reads one command a line until quit, end of
// input or Application.Quit. `dotnet run --project play [Menu|Game|Benchmark03 [SpawnType] [NumberOfNPC]]`
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register(args.Length > 1 ? int.Parse(args[1]) : null, args.Length > 2 ? int.Parse(args[2]) : null);
        Engine.LoadScene(args.Length > 0 ? args[0] : "Menu");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null && Host.Run(line, Console.Out)) { }
        if (Engine.quit) Console.WriteLine("Application.Quit: the program ends");
    }
}
