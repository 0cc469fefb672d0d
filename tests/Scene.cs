using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the start does: root objects with the manager components, the scene load, the first frame.</summary>
internal static class Scene
{
    public static void Start(params Type[] managers)
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Directory.CreateTempSubdirectory("console-test").FullName);
        foreach (Type manager in managers)
        {
            new GameObject(manager.Name).AddComponent(manager);
        }
        EngineLoop.LoadScene();
        EngineLoop.Frame();
    }
}
