/*
 * Checks that settings changed through the host console are written under the data folder and come
 * back after a restart. Each test makes a new temporary folder with NewData, starts the console on
 * it, and changes a control. It then starts again on the same folder and reads that control or the
 * file it was saved to. Server runs a local HTTP listener that answers every request with one
 * fixed text and points WEB_SERVER at it. AdminCard finds the path of a control point's cloned
 * admin card so its name field can be typed into.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using FinalStatistic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsFileTests
{
    /// <summary>Starts the console as the start does on the data folder; a scene already running is ended first, as a
    /// restart does, and the static lists and events its classes fill start empty, as in a new process.</summary>
    private static void Start(string data)
    {
        // Calling this a second time with the same folder is how the tests restart.
        Scene.StartConsole(data);
    }

    private static string NewData()
    {
        return Directory.CreateTempSubdirectory("console-test").FullName;
    }

    private static string Text(string path)
    {
        // Reads an InputField, unlike a label, so it returns what was typed or loaded into the
        // field.
        return HostConsole.Find(path).GetComponent<InputField>().text;
    }

    /// <summary>A web server on this machine that answers every request with the text; WEB_SERVER points at it.</summary>
    private static HttpListener Server(string answer)
    {
        // Port 0 lets the system choose a free loopback port. The probe is stopped at once so the
        // HttpListener can take that same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add(address + "/");
        server.Start();
        // The answer loop runs on a pool thread and answers each request with the same body,
        // whatever its path or method. IsListening is checked only between requests.
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context = server.GetContext();
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer));
                context.Response.Close();
            }
        });
        // The console's web requests go to this address. The club test clears the variable again
        // in its finally block.
        Environment.SetEnvironmentVariable("WEB_SERVER", address);
        return server;
    }

    /// <summary>The host-console path of the control point's admin card, once there is one.</summary>
    private static string AdminCard()
    {
        // Only objects whose names end in "(Clone)" are taken, so any admin card that is not an
        // instantiated clone is skipped. FirstOrDefault yields null until a clone exists, which
        // lets RunUntil poll on it.
        GameObject card = EngineLoop.AllComponents().OfType<AdditionalUIAdmin>().Select(c => c.gameObject).FirstOrDefault(g => g.name.EndsWith("(Clone)"));
        string path = null;
        // Walks from the card up to the root, putting each name in front, so a card under B under
        // A gives A/B/card. With no card the loop does not run and null is returned.
        for (Transform t = card?.transform; t != null; t = t.parent)
        {
            path = path == null ? t.name : t.name + "/" + path;
        }
        return path;
    }

    [Fact]
    public void AControlPointsNameComesBackWhenItIsFoundAfterARestart()
    {
        string data = NewData();
        Start(data);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => AdminCard() != null);

        // The name is typed before the restart, and the restarted console must show it once the
        // control point is found again.
        HostConsole.Execute("type " + AdminCard() + "/nameField Gate");
        Start(data);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");

        Scene.RunUntil(() => AdminCard() != null);
        Assert.Equal("Gate", Text(AdminCard() + "/nameField"));
        // Each control point's name is saved in its own json file under customize/additionalNames.
        Assert.True(File.Exists(Path.Combine(data, "customize", "additionalNames", "D1000001.json")));
    }

    [Fact]
    public void TheLanguageIsKeptAcrossARestart()
    {
        string data = NewData();
        Start(data);

        // Option 0 of the language dropdown is then read back after the restart as Russian.
        HostConsole.Execute("pick LanguageSetings/dropdownLanguage 0");
        Start(data);

        Assert.Equal(0, HostConsole.Find("LanguageSetings/dropdownLanguage").GetComponent<Dropdown>().value);
        Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
        Assert.True(File.Exists(Path.Combine(data, "langSettings.json")));
    }

    [Fact]
    public void TheSoundSettingsAreKeptAcrossARestartAndShown()
    {
        string data = NewData();
        Start(data);
        // The sound manager reads its settings a frame after the start.
        EngineLoop.Run(0.2f);

        // Setting the value of a Unity slider raises its change event, so the settings change
        // without a console command.
        HostConsole.Find("SoundSettingsUI/menuVolume").GetComponent<Slider>().value = 0.3f;
        HostConsole.Find("SoundSettingsUI/effectVolume").GetComponent<Slider>().value = 0.6f;
        // One step forward on the order stepper, which shows "in order" after the restart.
        HostConsole.Execute("click SoundSettingsUI/menuOrderMusic/next");
        string log = "";
        // Log lines are gathered during the restart so the test can check that no StringStepper
        // Exception was logged while the steppers were filled from the file.
        Application.LogCallback logged = (condition, stackTrace, type) => log += condition + "\n";
        Application.logMessageReceived += logged;
        Start(data);

        SoundSettings settings = HostConsole.Find("SoundSettings").GetComponent<SoundSettings>();
        // Polls because the settings are read a frame after the start, so a check made right after
        // Start could see the old value.
        Scene.RunUntil(() => settings.backgroundSoundSettings.settings_volume_background_menu == 0.3f);
        // Removed before the assertions, so a failing check does not leave the handler appending
        // to the log in later tests.
        Application.logMessageReceived -= logged;
        Assert.DoesNotContain("StringStepper Exception", log);
        Assert.Equal((0.3f, "in order", "on"), (HostConsole.Find("SoundSettingsUI/menuVolume").GetComponent<Slider>().value,
            HostConsole.Find("SoundSettingsUI/menuOrderMusic/text").GetComponent<Text>().text,
            HostConsole.Find("SoundSettingsUI/menuMusicEnable/text").GetComponent<Text>().text));
        // A switch is off after one step back and on again after one step on, never past on.
        HostConsole.Execute("click SoundSettingsUI/menuMusicEnable/prev");
        // From "on", one step back turns the menu music off.
        Assert.False(settings.backgroundSoundSettings.enableMenuMusic);
        HostConsole.Execute("click SoundSettingsUI/menuMusicEnable/next");
        // The second step on leaves the stepper at "on", because it does not move past its last
        // value.
        HostConsole.Execute("click SoundSettingsUI/menuMusicEnable/next");
        Assert.Equal("on", HostConsole.Find("SoundSettingsUI/menuMusicEnable/text").GetComponent<Text>().text);
        HostConsole.Execute("click SoundSettingsUI/menuMusicEnable/prev");
        // A single step back from "on" still turns the music off, even after the extra step
        // forward.
        Assert.False(settings.backgroundSoundSettings.enableMenuMusic);
        Assert.Equal(0.6f, settings.effectSoundSettings.settings_volume_effects);
        // The menu audio source takes on the saved menu volume, not only the settings object.
        Assert.Equal(0.3f, HostConsole.Find("SoundSettings/audioSource_volumeMenu").GetComponent<AudioSource>().volume);
        Assert.True(File.Exists(Path.Combine(data, "customize", "music", "default", "customMusicSettings.json")));
    }

    [Fact]
    public void TheClubLoginAndTheClubInfoAreKeptAcrossARestart()
    {
        string data = NewData();
        using HttpListener server = Server("{\"idclub\": 7}");
        try
        {
            Start(data);
            // Fills the club login as "arena" with idclub 7 directly, before the club name and
            // phone are typed.
            ForumClub.instance.Fill(new ForumRegistration.GetPlayersTeamsReq { idclub = 7 }, "arena", "hash");
            HostConsole.Execute("type EndGameSettings/clubNameField Arena");
            HostConsole.Execute("type EndGameSettings/clubPhoneField 555");
            Start(data);

            // Polls rather than checking once, so the login text has time to be filled after the
            // restart.
            Scene.RunUntil(() => HostConsole.Find("ForumClub/loginClubText").GetComponent<Text>().text == "arena");
            Assert.Equal("Arena", Text("EndGameSettings/clubNameField"));
            Assert.Equal("555", Text("EndGameSettings/clubPhoneField"));
            // The club name is kept in PlayerPrefs.json in the data folder.
            Assert.Contains("Arena", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
        }
        finally
        {
            // Cleared even if an assertion fails, so the next test's start does not send requests
            // to the disposed listener.
            Environment.SetEnvironmentVariable("WEB_SERVER", null);
        }
    }

    [Fact]
    public void TheApplicationLogIsSavedUnderTheDataFolder()
    {
        string data = NewData();
        Start(data);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");

        string logs = Path.Combine(data, "Save_Logs");
        // Polls every .txt file in the Save_Logs tree until one of them holds a "LogTo: " line.
        Scene.RunUntil(() => Directory.Exists(logs) && Directory.GetFiles(logs, "*.txt", SearchOption.AllDirectories)
            .Any(file => File.ReadAllText(file).Contains("LogTo: ")));
    }
}
