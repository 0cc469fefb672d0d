/*
 * Follows one saved game through its whole life via the host console. The console starts on a copy
 * of the radio base settings whose headbands carry admin ids, a timed team game starts, and the
 * game folder, first event file and per-player files are checked. After an autosave and the round
 * stop, a restart on the same data and settings must list the game once, load it with the same
 * counts, and then delete it. A game folder holding only Info.json is listed too.
 */
using System.IO;
using System.IO.Ports;
using System.Linq;
using AillieoUtils;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SavedGameTests
{
    /// <summary>
    /// Content of the saved-games scroll list; its entries are reached as Item0 and on, and Item0
    /// is the only one here.
    /// </summary>
    private const string List = "GameSaver/gameSaverUIHandler/scrollGame/scrollView/m_Content";

    /// <summary>
    /// Waits until all three headbands are players with lastEmptyPacket set, the same wait as
    /// Scene.NewTeamGame.
    /// </summary>
    private static void FindPlayers()
    {
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => Gameplay.playersList.Count == 3 && Gameplay.playersList.All(p => p.statsCheck.lastEmptyPacket));
    }

    [Fact]
    public void AGameIsSavedAsItRunsListedAfterARestartLoadedAndDeleted()
    {
        // Headbands with their admin ids, which the saved players are named and loaded by.
        JObject devices = JObject.Parse(File.ReadAllText(RadioBase.DefaultSettingsPath));
        // Copying each headband's id into admin_id gives every player a known admin id; the player
        // files below are expected as Player_1 to Player_3.
        foreach (JObject band in devices["headbands"])
        {
            band["admin_id"] = band["id"];
        }
        // The edited settings go to a fresh temporary folder so the default file stays unchanged,
        // and the same copy serves every restart.
        string radiobase = Path.Combine(Directory.CreateTempSubdirectory("console-test").FullName, "radiobase.json");
        File.WriteAllText(radiobase, devices.ToString());
        string data = Scene.StartConsole(null, radiobase);
        FindPlayers();
        HostConsole.Execute("click MenuPanelSwitcher/newGame");
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 1");
        HostConsole.Execute("type AdminMenuManager/roundTimeUI/minuteField 10");
        HostConsole.Execute("type AdminMenuManager/startDelayUI/secondField 1");
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        Game game = GameCycle.CurrentGame;
        // The folder joins the game name and its UID in uppercase hex, so a game named Round with
        // UID 26 is Round_1A.
        string folder = Path.Combine(data, "Games", game.info.name + "_" + game.info.UID.ToString("X"));
        Assert.True(File.Exists(Path.Combine(folder, "Info.json")));
        Assert.True(File.Exists(Path.Combine(folder, "Events", "Events_0001.json")));
        Assert.Equal(new[] { "Player_1.json", "Player_2.json", "Player_3.json" },
            Directory.GetFiles(Path.Combine(folder, "Players")).Select(Path.GetFileName).OrderBy(f => f));

        // What the minute timer calls, once the base's hits are in.
        Scene.RunUntil(() => Gameplay.playersList.Sum(p => p.statistic.hits) > 0);
        HostConsole.Execute("call GameSaver AutoSave");
        Assert.NotEmpty(game.gameEvents.currentEvents);
        // The first player's file must show the live hit count, so the autosave writes the current
        // statistics.
        Assert.Contains("\"m_hits\": " + Gameplay.playersList[0].statistic.hits,
            File.ReadAllText(Path.Combine(folder, "Players", "Player_" + Gameplay.playersList[0].profile.id + ".json")));
        HostConsole.Execute("call GameCycle StopGame");
        Scene.RunUntil(() => GameCycle.gameState == GameState.AfterRound);
        // The round stop saves again.
        int hits = Gameplay.playersList.Sum(p => p.statistic.hits);
        // These totals, taken after the stop save, are what the reload must reproduce.
        int events = game.gameEvents.currentEvents.Count;

        Scene.StartConsole(data, radiobase);
        FindPlayers();
        // The count reaching 1 shows the folder was found; the extra frame lets the list build
        // Item0 before it is read.
        Scene.RunUntil(() => GameSaver.LastGameCount == 1);
        EngineLoop.Frame();
        Game saved = Assert.Single(GameSaver.instance.allSavedGames);
        Assert.Equal(game.info.UID, saved.info.UID);
        Assert.Equal(game.info.name, HostConsole.Find(List + "/Item0/saveName").GetComponent<UnityEngine.UI.Text>().text);

        // Loading makes the listed object itself the current game, with the event and hit counts
        // recorded before the restart.
        HostConsole.Execute("click " + List + "/Item0/button");
        Assert.Same(saved, GameCycle.CurrentGame);
        Assert.Equal(events, saved.gameEvents.events.Last().Count);
        Assert.Equal(hits, Gameplay.playersList.Sum(p => p.statistic.hits));

        // The folder and count go at once, but the list entry is gone only after the next frame.
        HostConsole.Execute("click " + List + "/Item0/deleteButton");
        Assert.False(Directory.Exists(folder));
        Assert.Equal(0, GameSaver.LastGameCount);
        EngineLoop.Frame();
        Assert.Null(HostConsole.Find(List + "/Item0"));

        // A saved game without players is listed too.
        Directory.CreateDirectory(Path.Combine(folder, "Events"));
        Directory.CreateDirectory(Path.Combine(folder, "Players"));
        // An Info.json with just a UID and name, plus empty Events and Players folders, is enough
        // for the game to be counted at start.
        File.WriteAllText(Path.Combine(folder, "Info.json"), "{\"UID\": 1, \"name\": \"Empty\"}");
        Scene.StartConsole(data, radiobase);
        Scene.RunUntil(() => GameSaver.LastGameCount == 1);
    }
}
