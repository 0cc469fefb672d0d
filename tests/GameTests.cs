/*
 * Drives a whole team game through the host console and checks each step both in the console and
 * on the base's headbands: the start, the hits and kills the base reports, pause and resume, the
 * stop that records the round, and the end that stores the players' statistics. A second test
 * starts the console on a settings copy with one headband still in a round, so the start waits on
 * the statistics checker until it is cleared. A third checks that copying a player statistic keeps
 * its accuracy.
 */
using System.IO;
using System.IO.Ports;
using Newtonsoft.Json.Linq;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>Headband statuses as the base keeps them.</summary>
    private const int Game = 1, Pause = 2, UnPause = 3, Stop = 4, End = 5;

    private static bool BaseStatus(int status)
    {
        // All is true on an empty list, so with no headbands every status check passes at once.
        return RadioBase.Headbands.All(h => h.status == status);
    }

    [Fact]
    public void AGameStartsReadsTheBaseEventsPausesResumesStopsAndEnds()
    {
        Scene.StartConsole();
        Scene.NewTeamGame();
        HostConsole.Execute("type AdminMenuManager/roundTimeUI/minuteField 10");
        HostConsole.Execute("type AdminMenuManager/startDelayUI/secondField 1");
        // Ten typed minutes must reach the manager as 600 seconds.
        Assert.Equal(600, HostConsole.Find("AdminMenuManager").GetComponent<AdminMenuManager>().roundTime);

        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        Scene.RunUntil(() => BaseStatus(Game));
        Assert.Equal(GameState.Play, GameCycle.gameState);
        // The base's events: hits between the teams, a kill when a headband's health runs out.
        Scene.RunUntil(() => Gameplay.playersList.Any(p => p.statistic.kills > 0));
        Assert.Contains(Gameplay.playersList, p => p.info.currentHealth < p.info.maxHealth);
        Assert.True(Gameplay.playersList.Sum(p => p.statistic.hits) > 0);

        HostConsole.Execute("call GameCycle PauseGame");
        Scene.RunUntil(() => BaseStatus(Pause));
        HostConsole.Execute("call GameCycle UnPauseGame");
        Scene.RunUntil(() => BaseStatus(UnPause));
        int hits = Gameplay.playersList.Sum(p => p.statistic.hits);
        // The total is taken after the resume, so waiting for it to grow shows that hits are
        // counted again.
        Scene.RunUntil(() => Gameplay.playersList.Sum(p => p.statistic.hits) > hits);

        HostConsole.Execute("call GameCycle StopGame");
        Scene.RunUntil(() => BaseStatus(Stop));
        Assert.Equal(GameState.AfterRound, GameCycle.gameState);
        Round round = Assert.Single(GameCycle.CurrentGame.rounds);
        // Sorted, since only which ids are recorded at the round's end is checked, not their
        // order.
        Assert.Equal(new[] { 1, 2, 3 }, round.playersOnEnd.OrderBy(id => id));

        HostConsole.Execute("call GameCycle EndGame");
        Scene.RunUntil(() => BaseStatus(End));
        Assert.True(GameCycle.CurrentGame.info.gameOver);
        // Both sides are sorted, so only the same set of kill counts must appear in the live
        // players and in the stored game.
        Assert.Equal(Gameplay.playersList.Select(p => p.statistic.kills).OrderBy(k => k),
            GameCycle.CurrentGame.gamePlayers.players.Select(p => p.statistic.kills).OrderBy(k => k));
    }

    [Fact]
    public void UnreadStatisticsHoldTheStartUntilTheyAreCleared()
    {
        // Headband 1 is still in a round, so its statistics are never empty.
        JObject settings = JObject.Parse(File.ReadAllText(RadioBase.DefaultSettingsPath));
        settings["headbands"][0]["status"] = Game;
        // A copy in a fresh temporary directory leaves the default settings file as it was.
        string radiobase = Path.Combine(Directory.CreateTempSubdirectory("radiobase").FullName, "radiobase.json");
        File.WriteAllText(radiobase, settings.ToString());
        Scene.StartConsole(null, radiobase);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        // Two of three with an empty last packet: the headband set to Game is the one still
        // holding statistics.
        Scene.RunUntil(() => Gameplay.playersList.Count == 3 && Gameplay.playersList.Count(p => p.statsCheck.lastEmptyPacket) == 2);
        HostConsole.Execute("click MenuPanelSwitcher/newGame");

        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        // The start is held: the checker's container is open and the game has not entered Play.
        Assert.True(HostConsole.Find("AdminMenuManager/statisticChecker/container").activeSelf);
        Assert.NotEqual(GameState.Play, GameCycle.gameState);
        HostConsole.Execute("call AdminMenuManager/statisticChecker ClearAndStart");
        Scene.RunUntil(() => BaseStatus(Game));
        Assert.False(HostConsole.Find("AdminMenuManager/statisticChecker/container").activeSelf);
        Assert.All(Gameplay.playersList, p => Assert.True(p.statsCheck.isStatisticReset));
    }

    [Fact]
    public void ACopiedStatisticKeepsItsAccuracy()
    {
        PlayerStat stat = new PlayerStat() { shots = 4, hits = 3 };
        PlayerStat copy = new PlayerStat();
        copy.SetNewStatistic(stat);

        Assert.Equal(0.75, stat.Clone().accuracy);
        // Three hits of four shots give 0.75, and both the clone and the copy made by
        // SetNewStatistic must keep it.
        Assert.Equal(0.75, copy.accuracy);
    }
}
