using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>Starts the console as the start does, with no teams and players left from an earlier start, as in a new
    /// process, and opens the configurator, which finds the headbands.</summary>
    private static void Start()
    {
        Scene.StartConsole();
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
    }

    private static Player Player(uint uid)
    {
        return Gameplay.playersList.First(p => p.UID == uid);
    }

    /// <summary>The player's team column in the admin menu and the name on its card.</summary>
    private static (int team, string name) Card(Player player)
    {
        return (player.playerUIAdmin.transform.parent.parent.GetComponent<TeamAdminUI>().teamID,
            player.playerUIAdmin.GetComponentsInChildren<Text>().First(t => t.name == "nameText").text);
    }

    private static void Drag(Player player, int team)
    {
        HostConsole.Execute("drag " + Scene.PathOf(player.playerUIAdmin.gameObject) + " TeamAdminHidder/teams" + team + "/dropableList");
    }

    [Fact]
    public void HeadbandsBecomePlayersInTheirTeamsAndChangeTeam()
    {
        Start();
        Scene.RunUntil(() => Gameplay.playersList.Count == 3);
        HostConsole.Execute("click MenuPanelSwitcher/newGame");

        Assert.Equal((0, Player(0xA1000001).profile.name), Card(Player(0xA1000001)));
        Assert.Equal((1, Player(0xA1000002).profile.name), Card(Player(0xA1000002)));
        Assert.Equal((0, Player(0xA1000003).profile.name), Card(Player(0xA1000003)));
        Assert.Equal(3, Gameplay.playersList.Select(p => p.profile.name).Where(n => n != "").Distinct().Count());
        Assert.All(Gameplay.playersList, p => Assert.NotNull(p.profile.avatar));

        // A card dragged to another team's column moves its player there on the headband and in both views.
        Drag(Player(0xA1000003), 1);
        Scene.RunUntil(() => RadioBase.FindHeadband(0xA1000003).team == 1 && Card(Player(0xA1000003)).team == 1);
        Assert.Equal(new[] { 0xA1000002u, 0xA1000003u }, Gameplay.teams[1].players.Select(p => p.UID).OrderBy(u => u));
        Assert.Equal((Color)SpawnerSettings.TEAM_COLORS_STATIC[1],
            Player(0xA1000003).playerUIAdmin.transform.Find("background").GetComponent<Image>().color);
        Assert.Same(HostConsole.Find("GameMenuSpawner/teams1/playerContainer").transform, Player(0xA1000003).playerUI.transform.parent);

        // From one team, random teams for two teams deal the three players two and one.
        Drag(Player(0xA1000001), 1);
        Scene.RunUntil(() => Gameplay.teams[1].players.Count == 3);
        HostConsole.Execute("call AdminMenuManager RandomTeamPlayers");
        Scene.RunUntil(() => Gameplay.teams[0].players.Count == 2 && Gameplay.teams[1].players.Count == 1
            && Gameplay.playersList.All(p => RadioBase.FindHeadband(p.UID).team == p.team && Card(p).team == p.team));
    }

    [Fact]
    public void AHeadbandFoundAgainKeepsItsPlayerOnTheListedHeadband()
    {
        Start();
        Scene.RunUntil(() => Gameplay.playersList.Count == 3);

        HostConsole.Execute("click HeadBandButtons/findDevicesButton");
        EngineLoop.Run(3f);

        Assert.Equal(3, Gameplay.playersList.Count);
        Assert.All(Gameplay.playersList, p => Assert.Contains(p.headband, HeadbandsAdder.instance.allHeadBands));
    }
}
