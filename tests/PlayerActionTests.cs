/*
 * Drives single players, teams and special scenarios through the host console and checks the
 * result both in the console's players and in the base's headbands. Start opens the team game on
 * the default settings, StartGame starts it with a one-second delay, and Menu opens a player's
 * context menu by right-clicking its admin card before calling an action on it. Special modes are
 * built by stepping a new scenario's stepper to the mode, setting it up under the Special path and
 * picking dropdown entry 2. Two tests write their own base settings into a temporary directory
 * before the console starts.
 */
using UnityEngine.UI;
using System.IO;
using System.IO.Ports;
using System.Linq;
using UnityEngine;
using Xunit;
using Newtonsoft.Json.Linq;

public class PlayerActionTests
{
    /// <summary>Headband statuses as the base keeps them.</summary>
    private const int Game = 1, Pause = 2, UnPause = 3, Stop = 4, End = 5;

    /// <summary>The console started as the start does, its headbands found as players, the admin menu open on the team game.</summary>
    private static void Start()
    {
        Scene.StartConsole();
        Scene.NewTeamGame();
    }

    private static void StartGame()
    {
        HostConsole.Execute("type AdminMenuManager/startDelayUI/secondField 1");
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        // Waits for the base and the console to agree, not just one of them.
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.status == Game) && GameCycle.gameState == GameState.Play);
    }

    private static Player Player(uint uid)
    {
        // First throws if no player has the uid, so a missing headband fails the test here.
        return Gameplay.playersList.First(p => p.UID == uid);
    }

    private static void Menu(Player player, string action)
    {
        // The right click on the player's admin card opens the context menu for that player; the
        // action is then called on the menu by its method name.
        HostConsole.Execute("rclick " + Scene.PathOf(player.playerUIAdmin.gameObject));
        HostConsole.Execute("call ContextMenuContainer/playerContextMenu " + action);
    }

    [Fact]
    public void ThePlayerMenuStartsPausesResumesStopsEndsRespawnsAndDeletesOneHeadband()
    {
        Start();
        Player player = Player(0xA1000002);
        RadioBase.Headband band = RadioBase.FindHeadband(0xA1000002);

        Menu(player, "StartPlayer");
        Scene.RunUntil(() => band.status == Game && player.status == Status.Game);
        // Only the chosen headband is started; the others must not be in Game.
        Assert.All(RadioBase.Headbands.Where(h => h != band), h => Assert.NotEqual(Game, h.status));
        Menu(player, "PausePlayer");
        Scene.RunUntil(() => band.status == Pause && player.status == Status.Pause);
        Menu(player, "UnPausePlayer");
        Scene.RunUntil(() => band.status == UnPause);
        // Health is lowered first so the respawn shows as a return to full health.
        band.currentHealth = 1;
        Menu(player, "Respawn");
        Scene.RunUntil(() => band.currentHealth == band.health);
        Menu(player, "Indicate");
        Scene.RunUntil(() => band.indicated);
        Menu(player, "StopPlayer");
        Scene.RunUntil(() => band.status == Stop && player.status == Status.Stop);
        Menu(player, "EndPlayer");
        Scene.RunUntil(() => band.status == End && player.status == Status.End);
        Menu(player, "MakeVip");
        Assert.True(player.profile.VIP);
        Assert.False(HostConsole.Find("ContextMenuContainer/playerContextMenu").activeSelf);

        // A connected headband is switched off on the base, then its player leaves the game and both views; a player whose
        // headband has no connection leaves the game at once.
        Menu(player, "DeletePlayer");
        Scene.RunUntil(() => RadioBase.FindHeadband(0xA1000002) == null && !Gameplay.playersList.Contains(player));
        // One frame lets the views drop the player's cards before their containers are counted.
        EngineLoop.Frame();
        Assert.Equal(0, HostConsole.Find("TeamAdminHidder/teams1/playerContainer").transform.childCount);
        Assert.Equal(0, HostConsole.Find("GameMenuSpawner/teams1/playerContainer").transform.childCount);
        Player unconnected = Player(0xA1000003);
        // With connection 0 the deletion needs no reply from the base, so the player is checked as
        // gone without any wait.
        unconnected.headband.connection = 0;
        Menu(unconnected, "DeletePlayer");
        Assert.DoesNotContain(unconnected, Gameplay.playersList);
    }

    [Fact]
    public void AReplyChangesOnlyThePlayerItWasSentFor()
    {
        Start();
        Player first = Player(0xA1000002), second = Player(0xA1000003);
        Menu(first, "StartPlayer");
        // The menu is opened on another player before the reply arrives.
        HostConsole.Execute("rclick " + Scene.PathOf(second.playerUIAdmin.gameObject));
        Scene.RunUntil(() => RadioBase.FindHeadband(0xA1000002).status == Game && first.status == Status.Game);
        EngineLoop.Frame();
        // After a further frame the second player must still not be in Game, so the reply did not
        // land on the player the menu now points at.
        Assert.NotEqual(Status.Game, second.status);
    }

    private static bool[] Hidden()
    {
        // One flag per team panel, teams0 to teams3, true where the panel is hidden.
        return Enumerable.Range(0, 4).Select(i => HostConsole.Find("TeamAdminHidder/teams" + i).GetComponent<TeamAdminUI>().teamHide).ToArray();
    }

    [Fact]
    public void ATeamIsRenamedHiddenAndAddedBack()
    {
        Start();

        HostConsole.Execute("type TeamAdminHidder/teams1/nameField Sharks");
        Assert.Equal("Sharks", Gameplay.teams[1].name);
        string png = Path.Combine(Directory.CreateTempSubdirectory("avatar").FullName, "sharks.png");
        // An 8 by 4 texture saved as PNG gives a width to wait for.
        File.WriteAllBytes(png, new Texture2D(8, 4).EncodeToPNG());
        HostConsole.Execute("click TeamAdminHidder/teams1/imageWindowsPicker");
        HostConsole.Execute("file " + png);
        // The avatar is loaded once its texture has width 8; the ?. keeps the check false while no
        // texture is set.
        Scene.RunUntil(() => HostConsole.Find("TeamAdminHidder/teams1/teamAvatar").GetComponent<RawImage>().texture?.width == 8);
        // The team game shows the two teams with players; the empty ones are hidden and "+ team" shows the first of them.
        Assert.Equal(new[] { false, false, true, true }, Hidden());
        HostConsole.Execute("click TeamAdminHidder/showTeamAdminButton");
        // Each click of the add button shows the first hidden panel, here team 2 and then team 3.
        Assert.Equal(new[] { false, false, false, true }, Hidden());
        HostConsole.Execute("click TeamAdminHidder/showTeamAdminButton");
        Assert.Equal(new[] { false, false, false, false }, Hidden());
        // With no panel left hidden the add button goes away, and hiding team 2 again brings it
        // back.
        Assert.False(HostConsole.Find("TeamAdminHidder/showTeamAdminButton").activeSelf);
        HostConsole.Execute("click TeamAdminHidder/teams2/hideTeamButton");
        Assert.Equal(new[] { false, false, true, false }, Hidden());
        Assert.True(HostConsole.Find("TeamAdminHidder/showTeamAdminButton").activeSelf);
    }

    [Fact]
    public void FriendlyFireIsSetDuringTheGame()
    {
        Start();
        StartGame();

        HostConsole.Execute("click AdminMenuManager/friendlyFireStepper/next");
        HostConsole.Execute("click AdminMenuManager/friendlyFireStepper/next");
        // Two steps of the stepper must reach every headband as friendlyHit 1 while the game runs.
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.friendlyHit == 1));
    }

    [Fact]
    public void OnTheStartScreenEveryoneIsRevivedUnlinkedAndStopped()
    {
        Start();
        Player linked = Player(0xA1000001);
        linked.profile.welteVelID = 7;
        linked.profile.name = "Club player";
        foreach (RadioBase.Headband band in RadioBase.Headbands)
        {
            band.currentHealth = 1;
        }

        HostConsole.Execute("call AdminMenuManager ReliveAllPlayers");
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.currentHealth == h.health));
        HostConsole.Execute("call AdminMenuManager UnLinkAllPlayers");
        // Unlinking resets the link to -1 and the name to "Player " plus the profile id, e.g.
        // "Player 1" for id 1.
        Assert.Equal((-1, "Player " + linked.profile.id), (linked.profile.welteVelID, linked.profile.name));
        HostConsole.Execute("click GameCycle/stateButtons/stopGameOnStartButton");
        // The stop button of the start screen sends Stop to every headband without a game having
        // been started.
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.status == Stop));
    }

    private const string Special = "ScenarioSpawner/scenarioConfiguration/specialScenarioConfigurator/";

    /// <summary>A new scenario of the special mode the stepper reaches in the given steps (1 weapon race, 2 zombies, 3 vampires).</summary>
    private static void NewSpecialScenario(int steps)
    {
        HostConsole.Execute("click ScenarioSpawner/newScenarioButton");
        for (int i = 0; i < steps; i++)
        {
            HostConsole.Execute("click ScenarioSpawner/scenarioConfiguration/specialScenarioStepper/next");
        }
        // A frame, as the start runs between commands, ends the rows the mode's screen replaced.
        EngineLoop.Frame();
    }

    /// <summary>The new scenario picked in the admin menu and started.</summary>
    private static void PlaySpecialScenario()
    {
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 2");
        StartGame();
    }

    [Fact]
    public void InZombieModeTheInfectedGoToTheZombieTeamOnTheirHeadbandsAndWinWhenNoneSurvive()
    {
        Start();
        NewSpecialScenario(2);
        HostConsole.Execute("pick " + Special + "zombieMode/playerPresetDropdown/dropdownParameter/dropdown 1");
        HostConsole.Execute("pick " + Special + "zombieMode/zombiePresetDropdown/dropdownParameter/dropdown 1");
        HostConsole.Execute("type " + Special + "zombieMode/infectedPercent/inputField 34");
        HostConsole.Execute("click " + Special + "zombieMode/infectedAfterDeath/next");
        PlaySpecialScenario();

        // One in three (34 %) is infected at the start; the others are set up as survivors.
        Scene.RunUntil(() => Gameplay.teams[3].players.Count == 1
            && Gameplay.playersList.Count(p => p.scenarioStatistic.zombie_mode_isSurvival) == 2);
        // The single member of team index 3 is taken as the zombie and must carry the zombie flag.
        Player zombie = Gameplay.teams[3].players[0];
        Assert.True(zombie.scenarioStatistic.zombie_mode_isZombie);
        // The team change must reach the base: the zombie's headband also reports team 3.
        Assert.Equal(3, RadioBase.FindHeadband(zombie.UID).team);
        // Survivors who die turn; with none left the zombies win the round.
        Scene.RunUntil(() => GameCycle.gameState == GameState.AfterRound, 60f);
        // Checked on both sides once the round is over: every player flagged a zombie and every
        // headband on team 3.
        Scene.RunUntil(() => Gameplay.playersList.All(p => p.scenarioStatistic.zombie_mode_isZombie) && RadioBase.Headbands.All(h => h.team == 3));
    }

    [Fact]
    public void InVampireModeAKillTurnsTheVictimAndTheRoundStopsWithOneTeamLeft()
    {
        Start();
        NewSpecialScenario(3);
        HostConsole.Execute("click " + Special + "vampiresMode/infectionType/next");
        PlaySpecialScenario();

        // Carriers infect, health not raised: infection type 5, sent to every headband as the vampire mode.
        Assert.All(RadioBase.Headbands, h => Assert.Equal(new byte[] { 2, 5 }, h.lastGroupCommand));
        Scene.RunUntil(() => GameCycle.gameState == GameState.AfterRound, 60f);
        // Exactly one team still has players when the round stops.
        Assert.Single(Gameplay.teams, t => t.havePlayers);
    }

    [Fact]
    public void InTheWeaponRaceThePlayersWithTaggersGetTheFirstWeaponAndAKillOnTheLastWins()
    {
        Start();
        // A new preset is made and selected, set to type 1 with a fire rate of 900, so the taggers
        // can be checked for that rate once the race starts.
        HostConsole.Execute("click PresetConfigurationSpawner/newPresetButton");
        HostConsole.Execute("click PresetConfigurationSpawner/spawnContainer/prefabPreset(Clone)");
        HostConsole.Execute("pick PresetConfigurationManager/typeDropdown 1");
        HostConsole.Execute("type PresetConfigurationManager/tagConfiguration/fireRate/inputField 900");
        NewSpecialScenario(1);
        HostConsole.Execute("click " + Special + "weaponRace/presetsContainer/presetPrefab(Clone)[1]");
        PlaySpecialScenario();

        // Both taggers must report the preset's 900, showing it reached the base.
        Scene.RunUntil(() => RadioBase.FindTagger(0xC1000001).fireRate == 900 && RadioBase.FindTagger(0xC1000002).fireRate == 900);
        // Two players, as many as the taggers checked above, start on weapon index 0.
        Scene.RunUntil(() => Gameplay.playersList.Count(p => p.scenarioStatistic.weapon_race_weaponNum == 0) == 2);
        // One weapon: the first kill on it wins the round.
        Scene.RunUntil(() => GameCycle.gameState == GameState.AfterRound);
    }

    [Fact]
    public void InZombieModeAllInfectedOnStartAreDifferentPlayers()
    {
        // Ten headbands; the added ones have no tagger.
        JObject settings = JObject.Parse(File.ReadAllText(RadioBase.DefaultSettingsPath));
        // The cast keeps the same array, so adding to bands changes settings itself.
        JArray bands = (JArray)settings["headbands"];
        // Starts one past the current count, so the list grows to ten; with three bands in the
        // settings, i runs from 4 to 10 and seven are added.
        for (int i = bands.Count + 1; i <= 10; i++)
        {
            // Each new band is a deep copy of the second, so it has that band's other fields
            // without sharing its objects.
            JObject band = (JObject)bands[1].DeepClone();
            // The uid is written as eight hex digits: for i = 4, 0xA1000004 becomes "A1000004".
            band["uid"] = (0xA1000000 + i).ToString("X8");
            // Id and admin id follow the loop index, so every added band is distinct.
            band["id"] = i;
            band["admin_id"] = i;
            band["taggers"] = new JArray();
            bands.Add(band);
        }
        string radiobase = Path.Combine(Directory.CreateTempSubdirectory("radiobase").FullName, "radiobase.json");
        File.WriteAllText(radiobase, settings.ToString());
        Scene.StartConsole(null, radiobase);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        // Waits for all ten players and for each to have sent an empty last packet.
        Scene.RunUntil(() => Gameplay.playersList.Count == 10 && Gameplay.playersList.All(p => p.statsCheck.lastEmptyPacket));
        HostConsole.Execute("click MenuPanelSwitcher/newGame");
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 1");
        NewSpecialScenario(2);
        HostConsole.Execute("pick " + Special + "zombieMode/playerPresetDropdown/dropdownParameter/dropdown 1");
        HostConsole.Execute("pick " + Special + "zombieMode/zombiePresetDropdown/dropdownParameter/dropdown 1");
        // With 100 % the start picks every player, so a pick landing twice on the same player
        // would leave another one unflagged.
        HostConsole.Execute("type " + Special + "zombieMode/infectedPercent/inputField 100");
        PlaySpecialScenario();

        // 100 % of ten: each of the ten picks is a different player.
        Assert.All(Gameplay.playersList, p => Assert.True(p.scenarioStatistic.zombie_mode_shouldBeZombie));
    }
}
