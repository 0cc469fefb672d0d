using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: makes the main scene's manager objects, loads the scene with its values and runs the frame loop,
/// driven by the host console's commands on standard input.
/// </summary>
public static class Launcher
{
    public static void Main()
    {
        LoadMainScene();
        HostConsole.Run(Console.In);
        // Quitting destroys the scene's objects as the engine does, so what they save on destroy is written.
        EngineLoop.Reset();
    }

    public static void LoadMainScene()
    {
        foreach (Type manager in typeof(Handler).Assembly.GetTypes().Where(EngineLoop.IsManager).OrderBy(manager => manager != typeof(SpawnerSettings)))
        {
            new GameObject(manager.Name).AddComponent(manager);
        }
        EngineLoop.LoadScene(Path.Combine(AppContext.BaseDirectory, "scene.json"));
    }
}
