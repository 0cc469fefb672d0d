using System.IO.Ports;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameViewTests
{
    private static PackageDistribution Distribution => HostConsole.Find("PackageDistribution").GetComponent<PackageDistribution>();

    private const string Configuration = "ScenarioSpawner/scenarioConfiguration/";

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

    /// <summary>A packet of a device as the base sends it: device id, event, value, health, second of the game.</summary>
    private static EventPacket Packet(int id, int eventId, int value = 0, int health = 0, int seconds = 5)
    {
        return new EventPacket(new byte[] { (byte)id, (byte)eventId, (byte)(value >> 8), (byte)value, 0, 0, (byte)(health >> 8), (byte)health, 1, 0, 0, (byte)seconds });
    }

    [Fact]
    public void TheRoundTimerCountsDownWithVoiceCuesTicksTheControlPointAndEndsTheRound()
    {
        NewGame(8, 3);
        AudioSource voice = HostConsole.Find("SoundSettings/audioSourse_volumeMessages").GetComponent<AudioSource>();
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        // The countdown sound ends with the warm-up.
        Scene.RunUntil(() => voice.clip != null && voice.isPlaying);
        Assert.NotEqual(GameState.Play, GameCycle.gameState);
        Scene.RunUntil(() => GameCycle.gameState == GameState.Play);

        // A shot of headband 1 at the holding point: its hold time for the shooter's team grows each second.
        ControlPoint point = (ControlPoint)Gameplay.additionallist[0];
        Distribution.PacketTypeSwitch(Packet(100, 1), point);
        Scene.RunUntil(() => point.gamePoint.values[0] >= 2);

        // The voice cue of the last seconds; the cue times keep their order, paired with their clips.
        Scene.RunUntil(() => GameCycle.instance.currentTime == 4);
        Assert.True(voice.isPlaying);
        Assert.Equal(new[] { 1, 2, 3, 4 }, SoundManager.TimeLastTime);

        Scene.RunUntil(() => GameCycle.gameState == GameState.AfterRound, 10);
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.status == 4));
    }

    [Fact]
    public void TheEventFeedListsHitsAndKillsFiltersThemAndLocksToTheNewest()
    {
        NewGame(600, 1);
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        Scene.RunUntil(() => Gameplay.playersList.Sum(p => p.statistic.kills) > 1);
        HostConsole.Execute("call GameCycle PauseGame");
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.status == 2));
        EngineLoop.RunUntil(() => false, 1);
        Transform rows = HostConsole.Find("ScrollLogSpawner/scrollView/m_Content").transform;
        int kills = Gameplay.playersList.Sum(p => p.statistic.kills);
        Assert.True(rows.childCount > kills);
        // Each entry names the shooter and the victim.
        Assert.Contains(Gameplay.playersList, p => p.profile.name == rows.GetChild(0).Find("player2Name").GetComponent<Text>().text);

        // Hits filtered out: the kills are left.
        HostConsole.Execute("toggle ScrollLogFilter/container/filter0/toggle off");
        EngineLoop.Frame();
        Assert.Equal(kills, rows.childCount);
        HostConsole.Execute("toggle ScrollLogFilter/container/filter0/toggle on");
        Assert.True(rows.childCount > kills);

        // Locked to the newest entry, the list stays there and its scroll bar is hidden.
        ScrollRect list = HostConsole.Find("ScrollLogSpawner/scrollView").GetComponent<ScrollRect>();
        HostConsole.Execute("click ScrollLogSpawner/lockButton");
        list.verticalNormalizedPosition = 0f;
        EngineLoop.Frame();
        Assert.Equal(1f, list.verticalNormalizedPosition);
        Assert.Equal(0f, HostConsole.Find("ScrollLogSpawner/scrollBar").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void AchievementsOfTheRoundShowAsBadgesOnTheFinalCards()
    {
        NewGame(600, 1);
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        Scene.RunUntil(() => Gameplay.playersList.Sum(p => p.statistic.kills) > 0);
        // The first kill of the round is the opening frag.
        Assert.Single(Gameplay.playersList, p => p.advancedStatistic.achieves.Contains(AchiveType.openFrag));
        HostConsole.Execute("call GameCycle StopGame");
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.status == 4));
        HostConsole.Execute("call GameCycle EndGame");
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.status == 5));

        HostConsole.Execute("call Gameplay ShowFinalStatistic");
        Player first = GameCycle.CurrentGame.players[0];
        Transform badges = HostConsole.Find("FinalStatisticMenu/menues0/cardAchivements/container").transform;
        Assert.Equal(first.advancedStatistic.achieves.AsEnumerable().Reverse(),
            Enumerable.Range(0, badges.childCount).Select(i => badges.GetChild(i).GetComponent<AchivementUI>().type));
    }

    [Fact]
    public void TheGameViewShowsTheTeamsTimerStyleControlPointAndBoards()
    {
        NewGame(600, 1);
        // A copy of the team game with a time ending, a kill goal and the vampire mode, picked.
        HostConsole.Execute("click ScenarioSpawner/spawnContainer/defaultScenario[1]");
        HostConsole.Execute("click ScenarioSpawner/copyScenarioButton");
        HostConsole.Execute("toggle " + Configuration + "time/toggle on");
        HostConsole.Execute("type " + Configuration + "kills/inputField 5");
        for (int i = 0; i < 3; i++)
        {
            HostConsole.Execute("click " + Configuration + "specialScenarioStepper/next");
        }
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 2");

        HostConsole.Execute("call MenuPanelSwitcher/gameMenuShower Toggle");
        Assert.Equal(1f, HostConsole.Find("MenuPanelSwitcher/gameMenuShower/gameMenu").GetComponent<CanvasGroup>().alpha);
        // A panel for each team with a card for each of its players.
        Assert.Equal(Gameplay.teams[0].name, HostConsole.Find("GameMenuSpawner/teams0/nameText").GetComponent<Text>().text);
        Assert.Equal(2, HostConsole.Find("GameMenuSpawner/teams0/playerContainer").GetComponentsInChildren<PlayerUI>().Length);
        Assert.Single(HostConsole.Find("GameMenuSpawner/teams1/playerContainer").GetComponentsInChildren<PlayerUI>());
        // A scenario with an ending or a control point has the timer take turns with the scenario name.
        Assert.False(HostConsole.Find("AdminMenuManager/styleGameMenuManager/styleGameMenuCenter/timer_style/background_timer").activeSelf);
        // The control point, score and kill boards, the vampire teams.
        AdditionalGameMenu menu = HostConsole.Find("AdditionalGameMenu").GetComponent<AdditionalGameMenu>();
        Assert.Equal(new[] { typeof(ControlPointGameMenu), typeof(LeadershipScore), typeof(LeadershipKills), typeof(VampiresModeGameMenu) },
            menu.elements.Select(e => e.GetType()));

        HostConsole.Execute("call MenuPanelSwitcher/gameMenuShower Toggle");
        Assert.Equal(0f, HostConsole.Find("MenuPanelSwitcher/gameMenuShower/gameMenu").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void KillsInQuickSuccessionEarnTheOpeningDoubleTripleAndStreakBadges()
    {
        Scene.StartConsole();
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => Gameplay.playersList.Count == 3);
        Player killer = Gameplay.GetPlayerByID(1), victim = Gameplay.GetPlayerByID(2);
        // Three kills of headband 2, the only one of its team, by headband 1, in seconds 10, 10 and 11.
        foreach (int second in new[] { 10, 10, 11 })
        {
            Distribution.PacketTypeSwitch(Packet(2, 1, seconds: second), victim);
        }

        Assert.Equal(3, killer.statistic.kills);
        Assert.Equal(3, victim.statistic.deaths);
        Assert.Equal(new[] { AchiveType.openFrag, AchiveType.ace, AchiveType.doubleKill, AchiveType.trippleKill, AchiveType.killsx3 },
            killer.advancedStatistic.achieves);
    }

    [Fact]
    public void TheKillGoalEndsTheRoundWhenATeamReachesIt()
    {
        NewGame(600, 1);
        HostConsole.Execute("click ScenarioSpawner/spawnContainer/defaultScenario[1]");
        HostConsole.Execute("click ScenarioSpawner/copyScenarioButton");
        HostConsole.Execute("type " + Configuration + "kills/inputField 2");
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 2");
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        Scene.RunUntil(() => GameCycle.gameState == GameState.Play);
        Scene.RunUntil(() => GameCycle.gameState == GameState.AfterRound);
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.status == 4));
        Assert.Equal(2, Gameplay.teams.Max(t => t.advancedStatistic.KillsForRound));
    }
}
