/*
 * Exercises device handling in the configurator: polling and discovery, keyboard and mouse
 * selection of headbands and taggers, presets, context-menu commands for headbands and control
 * points, and the admin menu of a running game. Start waits until two headbands have read their
 * taggers and the one control point is listed. Actions go through HostConsole commands and their
 * effects are checked on RadioBase's records or on the adders' lists, polled with Scene.RunUntil;
 * EngineLoop.Frame advances a single frame where a key press needs an update before the assert.
 */
using System.IO;
using System.IO.Ports;
using System.Linq;
using UnityEngine;
using Xunit;

public class DeviceTests
{
    /// <summary>Starts the console as the start does, on the stand-in base of the settings file, and opens the configurator.</summary>
    private static void Start(string settings = null)
    {
        Scene.StartConsole(radiobase: settings);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => HeadbandsAdder.instance.allHeadBands.Count(b => b.taggers.Count > 0) == 2
            && AdditionalAdder.instance.allAdditinalDevices.Count == 1);
    }

    private static HeadBand Band(uint uid)
    {
        // Returns a listed band whether or not its taggers are read, and null once the console has
        // dropped it.
        return HeadbandsAdder.instance.allHeadBands.FirstOrDefault(b => b.uid == uid);
    }

    private static ControlPoint Point()
    {
        // Takes the first additional device as a control point; the cast throws if it is any other
        // kind.
        return (ControlPoint)AdditionalAdder.instance.allAdditinalDevices[0];
    }

    [Fact]
    public void PollingRaisesTheConnectionDropsASilentHeadbandAndFindsNewDevices()
    {
        string settings = Path.Combine(Directory.CreateTempSubdirectory("radiobase").FullName, "radiobase.json");
        string devices = File.ReadAllText(RadioBase.DefaultSettingsPath);
        // The copied default settings gain a control point and a fourth headband on frequency 2,
        // keeping them out of the first search; moving them to frequency 1 later lets
        // FindNewDevices pick them up.
        File.WriteAllText(settings, devices.Replace("\"controlPoints\": [", "\"controlPoints\": [ { \"uid\": \"D1000002\", \"id\": 101, \"frequency\": 2 },")
            .Replace("\"headbands\": [", "\"headbands\": [ { \"uid\": \"A1000004\", \"id\": 4, \"frequency\": 2 },"));
        Start(settings);
        // Connection reaching 50 shows that polling raises a band's connection value over time.
        Scene.RunUntil(() => Band(0xA1000001).connection >= 50);

        // Moving band 3 to frequency 2 silences it, and polling then removes its card from the
        // list.
        RadioBase.FindHeadband(0xA1000003).frequency = 2;
        Scene.RunUntil(() => Band(0xA1000003) == null);

        RadioBase.FindHeadband(0xA1000004).frequency = 1;
        RadioBase.FindControlPoint(0xD1000002).frequency = 1;
        HostConsole.Execute("call AutomaticDeviceConfiguration FindNewDevices");
        // The undefined devices list must end empty, so both new devices were sorted into their
        // adders rather than left pending.
        Scene.RunUntil(() => Band(0xA1000004) != null && AdditionalAdder.instance.allAdditinalDevices.Count == 2
            && HostConsole.Find("UndefinedDevicesAdder").GetComponent<UndefinedDevicesAdder>().allDevices.Count == 0);
    }

    [Fact]
    public void ArrowsAndCtrlClickSelectHeadbands()
    {
        Start();
        HeadbandUI[] cards = HeadbandsAdder.instance.allHeadbandsUI.ToArray();
        // With nothing selected the first DownArrow selects the first card and the second moves to
        // the next; a frame runs between key and assert so the key is handled.
        HostConsole.Execute("key DownArrow");
        EngineLoop.Frame();
        Assert.Equal(new[] { cards[0].band }, HeadBandConfiguration.instance.selectedHeadbands);
        HostConsole.Execute("key DownArrow");
        EngineLoop.Frame();
        Assert.Equal(new[] { cards[1].band }, HeadBandConfiguration.instance.selectedHeadbands);

        // A card shows an error until its band's configuration is read: the first ctrl-click only reads it.
        bool read = false;
        // The handler only marks that the read finished; the error value it receives is not
        // checked.
        cards[0].band.setError += error => read = true;
        HostConsole.Execute("click " + Scene.PathOf(cards[0].gameObject) + " ctrl");
        Scene.RunUntil(() => read);
        HostConsole.Execute("click " + Scene.PathOf(cards[0].gameObject) + " ctrl");
        // The second ctrl-click adds to the selection, appending card 0 after card 1.
        Assert.Equal(new[] { cards[1].band, cards[0].band }, HeadBandConfiguration.instance.selectedHeadbands);
    }

    [Fact]
    public void SelectAllKeepsItsBlankHeaderWhenTheFirstBandsConfigurationComesAndOneBandThenShowsItsTeam()
    {
        Start();
        bool read = false;
        // Every band sets the same flag, so the wait ends at the first configuration that arrives.
        HeadbandsAdder.instance.allHeadBands.ForEach(band => band.setError += error => read = true);

        HostConsole.Execute("click HeadBandButtons/SelectAllButton");
        Scene.RunUntil(() => read);

        Assert.Equal(3, HeadBandConfiguration.instance.selectedHeadbands.Count);
        // With three bands selected the header and team caption show the blank marker instead of
        // one band's values, even after a band's configuration has arrived.
        Assert.Equal("•••", HostConsole.Find("HeaderHeadbandInfo/idText").GetComponent<UnityEngine.UI.Text>().text);
        UnityEngine.UI.Text team = HostConsole.Find("HeadBandConfiguration/team/dropdown/m_CaptionText").GetComponent<UnityEngine.UI.Text>();
        Assert.Equal("•••", team.text);

        // Clicking one band leaves a single selection, and the team caption then shows that band's
        // own team.
        HostConsole.Execute("click " + Scene.PathOf(Band(0xA1000002).bandUI.gameObject));
        Scene.RunUntil(() => team.text == "Blue");
    }

    [Fact]
    public void TheFindDevicesButtonFindsTheDevicesWithTheAutomaticSearchOff()
    {
        Scene.StartConsole();
        // The toggle is set off and ToggleBand called to apply it before the configurator opens,
        // so only the button's search can find the devices.
        HostConsole.Execute("toggle AutomaticDeviceConfiguration/toggleBand off");
        HostConsole.Execute("call AutomaticDeviceConfiguration ToggleBand");
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");

        HostConsole.Execute("click HeadBandButtons/findDevicesButton");

        Scene.RunUntil(() => HeadbandsAdder.instance.allHeadBands.Count == 3 && AdditionalAdder.instance.allAdditinalDevices.Count == 1);
    }

    [Fact]
    public void AHeadbandDroppedOnTheDeleteAreaIsForgottenByTheBase()
    {
        Start();

        // Dropping on the delete area removes the band from the base and from the list, and with
        // it its tagger, so the tagger count falls from 2 to 1.
        HostConsole.Execute("drag " + Scene.PathOf(Band(0xA1000002).bandUI.gameObject) + " HeadbandsAdder/deleteAreaHeadband");

        Scene.RunUntil(() => RadioBase.FindHeadband(0xA1000002) == null && Band(0xA1000002) == null);
        Assert.Equal("1", HostConsole.Find("TaggerAdder/countTaggers").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void TaggersAreClickedSteppedWithArrowsSelectedAllAndTakeAPreset()
    {
        Start();
        HostConsole.Execute("click HeadBandButtons/SelectAllButton");
        // Select all lists the taggers of every band; the second card existing shows both are
        // listed.
        Scene.RunUntil(() => HostConsole.Find("TaggerAdder/taggersContainer/tagPrefab(Clone)[1]") != null);

        HostConsole.Execute("click TaggerAdder/taggersContainer/tagPrefab(Clone)[0]");
        Tagger first = TaggerConfiguration.instance.selectedTaggers.Single();
        // RightArrow moves the single selection to another tagger once a frame has run.
        HostConsole.Execute("key RightArrow");
        EngineLoop.Frame();
        Assert.NotEqual(first, TaggerConfiguration.instance.selectedTaggers.Single());
        HostConsole.Execute("call TaggerConfiguration SelectAllTagers");
        // SelectAllTagers selects both listed taggers, so the preset below goes to each of them.
        Assert.Equal(2, TaggerConfiguration.instance.selectedTaggers.Count);

        // The built-in tagger preset: shot power 2, where the taggers start at 5.
        HostConsole.Execute("pick TaggerConfiguration/presetDropdown/dropdownParameter/dropdown 1");

        Scene.RunUntil(() => RadioBase.FindTagger(0xC1000001).shotPower == 2 && RadioBase.FindTagger(0xC1000002).shotPower == 2);
    }

    private static string Input(string parameter)
    {
        return HostConsole.Find("ControlPointConfiguration/" + parameter + "/inputField").GetComponent<UnityEngine.UI.InputField>().text;
    }

    [Fact]
    public void AClickedControlPointIsConfiguredAndTakesAPreset()
    {
        Start();
        RadioBase.ControlPoint point = RadioBase.FindControlPoint(0xD1000001);
        HostConsole.Execute("click OptionsSwitcher/controlPointTab");
        HostConsole.Execute("click AdditionalAdder/container/prefab(Clone)");
        HostConsole.Execute("type ControlPointConfiguration/hits0/inputField 7");
        HostConsole.Execute("pick ControlPointConfiguration/team/dropdown 2");
        // Immunity typed as 5 reaches the point as 50, as it does for headbands.
        HostConsole.Execute("type ControlPointConfiguration/immunity/inputField 5");
        // The control point tab's polling reads the point back; the panel shows it when the point is clicked again.
        Scene.RunUntil(() => (Point().hits[0], Point().team, Point().immunity) == (7, 2, 50));
        HostConsole.Execute("click AdditionalAdder/container/prefab(Clone)");
        // The refilled panel shows the typed values, 5 for immunity and not the stored 50.
        Assert.Equal(("7", "5"), (Input("hits0"), Input("immunity")));

        // The built-in control point preset: 10 hits for each team.
        HostConsole.Execute("pick ControlPointConfiguration/presetDropdown/dropdownParameter/dropdown 1");

        // Both the base's record and the panel's field must reach 10.
        Scene.RunUntil(() => point.hits[0] == 10 && Input("hits0") == "10");
    }

    [Fact]
    public void TheHeadbandMenuStartsStopsAndMovesTheSelectedBandToAnotherChannel()
    {
        Start();
        // Index [1] picks the second headband card; the selected band's uid is read from the
        // selection rather than assumed.
        const string Card = "HeadbandsAdder/headbandsContainer/bandPrefab(Clone)[1]";
        const string Menu = "ContextMenuManager/contextMenuMain/contextMenuHeadband";
        HostConsole.Execute("click " + Card);
        RadioBase.Headband selected = RadioBase.FindHeadband(HeadBandConfiguration.instance.selectedHeadbands.Single().uid);
        HostConsole.Execute("rclick " + Card);
        HostConsole.Execute("call " + Menu + " StartBands");
        // The base's record goes to status 1 after StartBands and to status 4 after StopBands.
        Scene.RunUntil(() => selected.status == 1);
        HostConsole.Execute("rclick " + Card);
        HostConsole.Execute("call " + Menu + " StopBands");
        Scene.RunUntil(() => selected.status == 4);

        HostConsole.Execute("rclick " + Card);
        // The menu's frequency field is filled before ChangeFrequency reads it; the moved band
        // then leaves the list, leaving two of three.
        HostConsole.Execute("type " + Menu + "/inputFrequency/inputField 3");
        HostConsole.Execute("call " + Menu + " ChangeFrequency");
        Scene.RunUntil(() => selected.frequency == 3 && Band(selected.uid) == null);
        Assert.Equal(2, HeadbandsAdder.instance.allHeadBands.Count);
    }

    [Fact]
    public void TheControlPointMenuIndicatesAndMovesItToAnotherChannel()
    {
        Start();
        HostConsole.Execute("rclick AdditionalAdder/container/prefab(Clone)");
        HostConsole.Execute("call ContextMenuManager/contextMenuAdditional/contextMenuControlPoint Indicate");
        // The base's record of the point shows whether the indicate command reached it.
        Scene.RunUntil(() => RadioBase.FindControlPoint(0xD1000001).indicated);
        HostConsole.Execute("rclick AdditionalAdder/container/prefab(Clone)");
        HostConsole.Execute("type ContextMenuManager/contextMenuAdditional/contextMenuControlPoint/inputFrequency/inputField 3");
        HostConsole.Execute("call ContextMenuManager/contextMenuAdditional/contextMenuControlPoint ChangeFrequency");

        Scene.RunUntil(() => RadioBase.FindControlPoint(0xD1000001).frequency == 3 && AdditionalAdder.instance.allAdditinalDevices.Count == 0);
    }

    [Fact]
    public void TheAdminMenuStartsPausesStopsFaultsAndDeletesAControlPoint()
    {
        Start();
        HostConsole.Execute("click MenuPanelSwitcher/newGame");
        RadioBase.ControlPoint base_ = RadioBase.FindControlPoint(0xD1000001);
        // The admin card is the first AdditionalUIAdmin whose object is a cloned instance, found
        // among all live components.
        GameObject card = EngineLoop.AllComponents().OfType<AdditionalUIAdmin>().Select(c => c.gameObject).First(g => g.name.EndsWith("(Clone)"));
        // Each action first opens the card's context menu with a right click, then calls the
        // action on that menu.
        void Menu(string action)
        {
            HostConsole.Execute("rclick " + Scene.PathOf(card));
            HostConsole.Execute("call ContextMenuContainer/additionalContextMenu " + action);
        }

        Menu("StartPlayer");
        // Each step waits for the base's status: start 1, pause 2, unpause 3, stop 4, end 5; start
        // and end also move the console's point to Game and End.
        Scene.RunUntil(() => base_.status == 1 && Point().status == Status.Game);
        Menu("PausePlayer");
        Scene.RunUntil(() => base_.status == 2);
        Menu("UnPausePlayer");
        Scene.RunUntil(() => base_.status == 3);
        Menu("StopPlayer");
        Scene.RunUntil(() => base_.status == 4);
        Menu("EndPlayer");
        Scene.RunUntil(() => base_.status == 5 && Point().status == Status.End);
        Menu("Indicate");
        Scene.RunUntil(() => base_.indicated);
        Menu("FaultTeamYellow");
        Scene.RunUntil(() => base_.team == 2);
        Menu("DeleteAdditional");
        // Deleting removes the point from the base, from the configurator list and from the game's
        // control points, and destroys the card, which Unity's overloaded == then reports as null.
        Scene.RunUntil(() => RadioBase.FindControlPoint(0xD1000001) == null && AdditionalAdder.instance.allAdditinalDevices.Count == 0
            && card == null && AdditionalSpawner.gameCP.Count == 0);
    }
}
