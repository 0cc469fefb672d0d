/*
 * Covers the console's menus, developer overlays, sounds, displays and club logo through the host
 * console. Every test starts with Scene.StartConsole, and some start again on the returned data
 * folder to check what was kept. xUnit runs the constructor before each test: it points WEB_SERVER
 * at a closed port on this machine. Dispose clears that variable and UNITY_DISPLAYS after each
 * test, so a display count set by one test does not reach the next. Source, Text and Active read,
 * by console path, an audio source under SoundSettings, a label's text, and an object's own active
 * flag.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : IDisposable
{
    /// <summary>Web requests of the start go to a closed port on this machine.</summary>
    public SettingsTests()
    {
        Environment.SetEnvironmentVariable("WEB_SERVER", "http://127.0.0.1:9");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("WEB_SERVER", null);
        Environment.SetEnvironmentVariable("UNITY_DISPLAYS", null);
    }

    private static AudioSource Source(string name)
    {
        return HostConsole.Find("SoundSettings/" + name).GetComponent<AudioSource>();
    }

    private static string Text(string path)
    {
        return HostConsole.Find(path).GetComponent<Text>().text;
    }

    private static bool Active(string path)
    {
        return HostConsole.Find(path).activeSelf;
    }

    [Fact]
    public void EscapeGoesBackToTheMainMenuAndExitQuitsFromItAtOnce()
    {
        Scene.StartConsole();
        HostConsole.Execute("click MenuPanelSwitcher/exitButton");
        // Exit from the main menu quits at once, with no confirmation step.
        Assert.True(Application.quitRequested);

        // The quit request is cleared by the restart, as the False check after Escape shows.
        Scene.StartConsole();
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");

        HostConsole.Execute("key Escape");
        // Escape is handled over frames, so a short run is needed before the window is checked.
        EngineLoop.Run(0.1f);
        Assert.Equal(WindowOpen.MainMenu, MenuPanelSwitcher.window);
        // An alpha of 1 means the main menu is fully faded in, not just selected.
        Assert.Equal(1f, HostConsole.Find("MenuPanelSwitcher/mainMenu").GetComponent<CanvasGroup>().alpha);
        Assert.False(Application.quitRequested);

        // Going back with the main menu button and then pressing exit quits too, so only the main
        // menu's exit is tested both ways.
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        HostConsole.Execute("click MenuPanelSwitcher/mainMenuButton");
        HostConsole.Execute("click MenuPanelSwitcher/exitButton");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheLoadingPanelShowsWhileTheHeadbandsClearTheirStatisticsAndItsStopButtonHidesIt()
    {
        Scene.StartConsole();
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => Gameplay.playersList.Count == 3);

        HostConsole.Execute("call AdminMenuManager ClearStatisticAndPackets");
        // The panel is checked right after the call, with no frame run, so it is shown before any
        // headband replies.
        Assert.True(Active("LoadingPanelManager/loadingPanel"));
        Scene.RunUntil(() => !Active("LoadingPanelManager/loadingPanel"));
        // The panel hides once every player's statistics reset flag is set.
        Assert.All(Gameplay.playersList, p => Assert.True(p.statsCheck.isStatisticReset));

        HostConsole.Execute("call AdminMenuManager ClearStatisticAndPackets");
        HostConsole.Execute("click LoadingPanelManager/StopLoading");
        // The stop button hides the panel at once, without waiting for the headbands.
        Assert.False(Active("LoadingPanelManager/loadingPanel"));
    }

    [Fact]
    public void TheDeveloperOverlaysShowTheRadioFramesTheWebRequestsSentAndTheEventsReadInAGame()
    {
        Scene.StartConsole();
        HostConsole.Execute("key BackQuote");
        EngineLoop.Run(0.1f);
        Assert.True(Active("DevLog/Container"));
        // The counter needs frames to measure, so the test polls until it shows a value past "fps:
        // 0".
        Scene.RunUntil(() => Text("FPScounter/fpsText").StartsWith("fps: ") && Text("FPScounter/fpsText") != "fps: 0");
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        // Both counters must parse as numbers above zero, which happens once the configurator's
        // radio traffic has been sent and answered.
        Scene.RunUntil(() => int.TryParse(Text("DevLog/requestCounterText"), out int sent) && sent > 0
            && int.TryParse(Text("DevLog/answerCounterText"), out int received) && received > 0);

        HostConsole.Execute("type ForumClub/forumRegistration/loginField arena");
        HostConsole.Execute("type ForumClub/forumRegistration/passwordField secret");
        HostConsole.Execute("click ForumClub/forumRegistration/loginButton");
        // The request log shows the login request with its form text, in which login=arena
        // appears.
        Assert.Contains(HostConsole.Find("ServerRequestReader/container").GetComponentsInChildren<Text>(), t => t.text.Contains("login=arena"));

        Scene.NewTeamGame();
        HostConsole.Execute("type AdminMenuManager/startDelayUI/secondField 1");
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        // The pattern match also rejects a null text, so the counter must be filled and non-zero.
        Scene.RunUntil(() => Text("DevLog/EventsCounterText") is string count && count != "" && count != "0");
        // Passes once any statistic log line's first label reads "1", "2" or "3".
        Scene.RunUntil(() => HostConsole.Find("StatisticReader/container").GetComponentsInChildren<StatLogDeveloper>()
            .Any(log => new[] { "1", "2", "3" }.Contains(log.GetComponentsInChildren<Text>()[0].text)));
    }

    [Fact]
    public void MenuMusicPlaysFromTheStartAndARoundBringsItsVoiceAndGameMusic()
    {
        Scene.StartConsole();
        EffectSounds defaults = HostConsole.Find("SoundContainer/effectSoundsDef").GetComponent<EffectSounds>();
        AudioSource menu = Source("audioSource_volumeMenu");
        // The menu source must be playing a clip from the default menu background set, not just
        // any clip.
        Scene.RunUntil(() => menu.isPlaying && defaults.menu_background.Contains(menu.clip));

        HostConsole.Execute("click MenuPanelSwitcher/newGame");
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 1");
        HostConsole.Execute("type AdminMenuManager/startDelayUI/secondField 1");
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");

        AudioSource game = Source("audioSource_volumeGame");
        // The messages source plays once the round starts, before the game music is checked.
        Scene.RunUntil(() => Source("audioSourse_volumeMessages").isPlaying);
        // Game music takes over from menu music: the game source plays a default game clip and the
        // menu source stops.
        Scene.RunUntil(() => game.isPlaying && defaults.game_background.Contains(game.clip) && !menu.isPlaying);
    }

    [Fact]
    public void AButtonClickPlaysItsSound()
    {
        Scene.StartConsole();

        HostConsole.Execute("click MenuPanelSwitcher/mainSettings");

        // Checked right after the click with no frame run, so the effect sound starts within the
        // click itself.
        Assert.True(Source("audioSourse_volumeEffects").isPlaying);
    }

    [Fact]
    public void ACustomMp3CannotBeDecodedHereSoTheRowsKeepTheirDefaultsWhileTogglesAndTimesApplyAndAreKept()
    {
        string data = Scene.StartConsole();
        // Waits for the sound manager, which reads its settings a frame after the start.
        EngineLoop.Run(0.2f);
        // Eight silent frames of a 128 kbit/s 44.1 kHz MP3: NAudio reads them, then needs Windows' codec to decode them.
        byte[] frame = new byte[417];
        frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0x64;
        string mp3 = Path.Combine(Directory.CreateTempSubdirectory("sounds").FullName, "start.mp3");
        // The file holds 8 × 417 = 3336 bytes, and only each frame's first four bytes are set.
        File.WriteAllBytes(mp3, Enumerable.Repeat(frame, 8).SelectMany(f => f).ToArray());
        SoundContainer container = HostConsole.Find("SoundContainer").GetComponent<SoundContainer>();
        string folder = Path.Combine(data, "customize", "music", "default");

        HostConsole.Execute("click CustomSoundManager/startGameSIF/button");
        HostConsole.Execute("file " + mp3);
        HostConsole.Execute("click CustomSoundManager/menuBackgroundSIF0/button");
        HostConsole.Execute("file " + mp3);

        Assert.Equal("D\\data\\...", Text("CustomSoundManager/startGameSIF/textNameUI"));
        Assert.Equal("D\\data\\...", Text("CustomSoundManager/menuBackgroundSIF0/textNameUI"));
        // The file is not copied into the default music folder as an .mp3, and a missing folder
        // also counts.
        Assert.False(Directory.Exists(folder) && Directory.GetFiles(folder, "*.mp3").Length > 0);
        // The start voice is still the clip from rusSoundsDef, so the failed decode left the row's
        // default in place.
        Assert.Equal(HostConsole.Find("SoundContainer/rusSoundsDef").GetComponent<VoiceSounds>().game_start, container.voiceSounds.game_start);
        Assert.NotNull(container.effectSounds.menu_background[0]);

        HostConsole.Execute("toggle CustomSoundManager/startGameSIF/toggleUI off");
        HostConsole.Execute("type CustomSoundManager/endIn1SecSIF/inputFieldParams/inputField 30");
        // Turning the row's toggle off clears its clip. The time typed for the last-seconds row
        // lands in SoundManager.TimeLastTime[0].
        Assert.Null(container.voiceSounds.game_start);
        Assert.Equal(30, SoundManager.TimeLastTime[0]);

        Scene.StartConsole(data);
        EngineLoop.Run(0.2f);
        // The restart builds a new scene, so the container is looked up again rather than reused.
        container = HostConsole.Find("SoundContainer").GetComponent<SoundContainer>();
        Assert.Null(container.voiceSounds.game_start);
        // Rows that were not touched keep their default clips after the restart.
        Assert.NotNull(container.voiceSounds.round_start);
        Assert.Equal(30, SoundManager.TimeLastTime[0]);
    }

    [Fact]
    public void TheSecondScreenIsOfferedWithASecondDisplayGoesOnThePickedOneAndIsKeptAcrossARestart()
    {
        string data = Scene.StartConsole();
        // With one display, the second screen option is hidden.
        Assert.False(Active("AdminAdditionalFunctionsAbility/secondScreen"));

        Environment.SetEnvironmentVariable("UNITY_DISPLAYS", "3");
        Scene.StartConsole(data);
        Assert.True(Active("AdminAdditionalFunctionsAbility/secondScreen"));
        // Picker [2] is the third, for Display.displays[2]. The saved number is 3 below, so
        // display numbers are stored counting from 1.
        HostConsole.Execute("click MonitorSettingsHandler/displayPickersContainer/displayPickerPrefab(Clone)[2]");
        HostConsole.Execute("toggle ToggleDisplay/fullScreenToggle on");
        // One step back on the main display's full screen stepper makes it windowed, so
        // Screen.fullScreen is false and the saved fullScreen is 0.
        HostConsole.Execute("click MonitorSettingsHandler/mainDisplaySettings/fullScreen/prev");
        Assert.True(Display.displays[2].active);
        Assert.False(Display.displays[1].active);
        Assert.True(Active("ToggleDisplay/secondScreenBackground"));
        Assert.False(Screen.fullScreen);

        Scene.StartConsole(data);
        UserDisplaysSettings settings = MonitorSettingsHandler.instance.userDisplaysSettings;
        Assert.Equal((true, 3, 0), (settings.activeSecondScreen, settings.additionalDisplay.number, settings.mainDisplay.fullScreen));
        // The full screen toggle of the second screen comes back on after the restart.
        Assert.True(HostConsole.Find("ToggleDisplay/fullScreenToggle").GetComponent<Toggle>().isOn);
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void AClubLogoPickedInTheFileDialogIsSavedKeptAcrossARestartAndShownWithTheResults()
    {
        string data = Scene.StartConsole();
        string png = Path.Combine(Directory.CreateTempSubdirectory("logo").FullName, "logo.png");
        // An 8 by 4 texture, so a width of 8 later identifies this logo.
        File.WriteAllBytes(png, new Texture2D(8, 4).EncodeToPNG());
        string saved = Path.Combine(data, "Club", "Logo.png");

        HostConsole.Execute("click EndGameSettings/logoPicker/buttonPick");
        HostConsole.Execute("file " + png);
        Scene.RunUntil(() => File.Exists(saved));
        // The picker shows the path of the copy in Club/Logo.png, not the picked file's path.
        Assert.Equal(saved, Text("EndGameSettings/logoPicker/imageName"));

        Scene.StartConsole(data);
        // The path and the image come back from the saved copy.
        Assert.Equal(saved, Text("EndGameSettings/logoPicker/imageName"));
        Assert.Equal(8, HostConsole.Find("EndGameSettings/logoImage").GetComponent<RawImage>().texture.width);
        // The results fill their club info as they open.
        HostConsole.Execute("call FinalStatisticMenu/clubInfo Fill");
        Assert.Equal(8, HostConsole.Find("FinalStatisticMenu/clubInfo/clubLogo").GetComponent<RawImage>().texture.width);
    }

    [Fact]
    public void WithRandomNamesOffNewPlayersAreNamedAfterTheirId()
    {
        Scene.StartConsole();

        HostConsole.Execute("click PlayerNamesSettings/isRandomNamesStringStepper/prev");
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");

        Scene.RunUntil(() => Gameplay.playersList.Count == 3);
        // Sorted because the order in which headbands join the list is not fixed.
        Assert.Equal(new[] { "Player 1", "Player 2", "Player 3" }, Gameplay.playersList.Select(p => p.profile.name).OrderBy(n => n));
    }
}
