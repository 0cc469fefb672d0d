using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using FinalStatistic;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the start does.</summary>
internal static class Scene
{
    /// <summary>Root objects with the given manager components, the scene load, the first frame.</summary>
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

    /// <summary>
    /// The whole console as the start makes it, on the stand-in base of the radio base settings file and the given data
    /// folder (a new one by default), after its first frame; returns the data folder.
    /// </summary>
    public static string StartConsole(string data = null, string radiobase = null)
    {
        EngineLoop.Reset();
        // The last start's radio requests still on their threads finish first, and their replies are dropped with it.
        Assert.True(SpinWait.SpinUntil(() => Queued("lastQuery") == 0 && Queued("lastQueryHightPriority") == 0, 60000));
        System.Collections.IList replies = (System.Collections.IList)typeof(UnityThread).GetField("actionQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        lock (replies)
        {
            replies.Clear();
        }
        RadioBase.Load(radiobase ?? RadioBase.DefaultSettingsPath);
        // Static lists and events outlive the scene here; a new process starts without them.
        Gameplay.teams.Clear();
        Gameplay.playersList.Clear();
        Gameplay.additionallist.Clear();
        AdditionalSpawner.gameCP.Clear();
        SpawnerSettings.instance = null;
        FinalStatisticSettings.onSync = null;
        AutomaticDeviceConfiguration.currentWindow = ConfigurationWindowOpen.Configurator_Headband;
        data = data ?? Directory.CreateTempSubdirectory("console-test").FullName;
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
        Launcher.LoadMainScene();
        EngineLoop.Frame();
        return data;
    }

    private static int Queued(string ticket)
    {
        return (int)typeof(Commander).GetField(ticket, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    /// <summary>The base's three headbands joined as players with empty statistics, the admin menu open on the team game.</summary>
    public static void NewTeamGame()
    {
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        RunUntil(() => Gameplay.playersList.Count == 3 && Gameplay.playersList.All(p => p.statsCheck.lastEmptyPacket));
        HostConsole.Execute("click MenuPanelSwitcher/newGame");
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 1");
    }

    /// <summary>The host console path of a scene object.</summary>
    public static string PathOf(GameObject go)
    {
        string path = "";
        Transform t = go.transform;
        for (; t.parent != null; t = t.parent)
        {
            Transform parent = t.parent;
            int index = Enumerable.Range(0, t.GetSiblingIndex()).Count(i => parent.GetChild(i).name == t.name);
            path = "/" + t.name + "[" + index + "]" + path;
        }
        return t.name + path;
    }

    /// <summary>The team game started from the admin menu, played until a kill, stopped and ended.</summary>
    public static void PlayTeamGame()
    {
        NewTeamGame();
        HostConsole.Execute("type AdminMenuManager/startDelayUI/secondField 1");
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        RunUntil(() => Gameplay.playersList.Any(p => p.statistic.kills > 0));
        HostConsole.Execute("call GameCycle StopGame");
        RunUntil(() => GameCycle.gameState == GameState.AfterRound);
        HostConsole.Execute("call GameCycle EndGame");
        RunUntil(() => RadioBase.Headbands.All(h => h.status == 5));
    }

    public static void RunUntil(Func<bool> condition, float seconds = 40f)
    {
        Assert.True(EngineLoop.RunUntil(condition, seconds));
    }
}
