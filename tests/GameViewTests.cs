using System.IO.Ports;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UpdaterUI.ScenarioBundle;
using Xunit;

public class GameViewTests
{
    private static PackageDistribution Distribution => HostConsole.Find("PackageDistribution").GetComponent<PackageDistribution>();

    private static AdminMenuManager Admin => HostConsole.Find("AdminMenuManager").GetComponent<AdminMenuManager>();

    /// <summary>The console with the base's players and control point, the team game picked with this round time.</summary>
    private static void NewGame(int seconds, int delay)
    {
        Scene.StartConsole();
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => Gameplay.playersList.Count == 3 && Gameplay.playersList.All(p => p.statsCheck.lastEmptyPacket)
            && AdditionalSpawner.gameCP.Count == 1);
        HostConsole.Execute("click MenuPanelSwitcher/newGame");
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 1");
        HostConsole.Execute("type AdminMenuManager/roundTimeUI/minuteField " + seconds / 60);
        HostConsole.Execute("type AdminMenuManager/roundTimeUI/secondField " + seconds % 60);
        HostConsole.Execute("type AdminMenuManager/startDelayUI/secondField " + delay);
    }

    /// <summary>A packet of a device as the base sends it: device id, event, value, health.</summary>
    private static EventPacket Packet(int id, int eventId, int value = 0, int health = 0)
    {
        return new EventPacket(new byte[] { (byte)id, (byte)eventId, (byte)(value >> 8), (byte)value, 0, 0, (byte)(health >> 8), (byte)health, 1, 0, 0, 5 });
    }

    [Fact]
    public void TheRoundTimerCountsDownWithVoiceCuesTicksTheControlPointAndEndsTheRound()
    {
        NewGame(8, 3);
        AudioSource voice = HostConsole.Find("SoundManager/messageSource").GetComponent<AudioSource>();
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        // The countdown sound ends with the warm-up.
        Scene.RunUntil(() => voice.clip != null && voice.isPlaying);
        Assert.NotEqual(GameState.Play, GameCycle.gameState);
        Scene.RunUntil(() => GameCycle.gameState == GameState.Play);

        // A shot at the holding point: its hold time for the shooter's team grows each second.
        ControlPoint point = (ControlPoint)Gameplay.additionallist[0];
        Distribution.PacketTypeSwitch(Packet(1, 1), point);
        Scene.RunUntil(() => point.gamePoint.values[0] >= 2);

        // The voice cue of the last seconds; the cue times keep their order, paired with their clips.
        Scene.RunUntil(() => GameCycle.instance.currentTime == 4);
        Assert.True(voice.isPlaying);
        Assert.Equal(new[] { 1, 2, 3, 4 }, SoundManager.TimeLastTime);

        Scene.RunUntil(() => GameCycle.gameState == GameState.AfterRound, 10);
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.status == 4));
    }
}
