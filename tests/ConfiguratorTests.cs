/*
 * Drives the configurator through console commands and checks the devices it lists and the
 * settings it sends against the radio base's records. Each test starts the console, opens the
 * configurator with a click on the main-configuration switch, and polls with Scene.RunUntil until
 * the expected state appears, because device reads and writes finish over later frames rather than
 * inside the command. Band and SelectedBand accept a headband only once its taggers are read, so
 * tests act on a loaded band rather than one that is merely discovered.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConfiguratorTests
{
    /// <summary>Starts the console as the start does, on the stand-in base of the settings file, and opens the configurator.</summary>
    private static void Start(string settings = null)
    {
        Scene.StartConsole(radiobase: settings);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
    }

    /// <summary>
    /// Returns null until a headband with this uid has at least one tagger, so polling on it waits
    /// for the band's configuration read and not just its discovery.
    /// </summary>
    private static HeadBand Band(uint uid)
    {
        return HeadbandsAdder.instance.allHeadBands.FirstOrDefault(b => b.uid == uid && b.taggers.Count > 0);
    }

    private static HeadBand SelectedBand()
    {
        Start();
        // RunUntil returns only once the band is loaded, so the lookup on the next line cannot be
        // null.
        Scene.RunUntil(() => Band(0xA1000002) != null);
        HeadBand band = Band(0xA1000002);
        HostConsole.Execute("click " + Scene.PathOf(band.bandUI.gameObject));
        return band;
    }

    [Fact]
    public void TheStartShowsTheBaseAndItsHeadbandsTaggersAndControlPoint()
    {
        Start();
        // Three headbands are listed in all but only two carry taggers; the wait covers both
        // loaded bands, the single control point and the full count before anything is asserted.
        Scene.RunUntil(() => Band(0xA1000001) != null && Band(0xA1000002) != null && AdditionalAdder.instance.allAdditinalDevices.Count == 1
            && HeadbandsAdder.instance.allHeadBands.Count == 3);

        Assert.Equal("B0000001", HostConsole.Find("RadiobaseConfiguration/uid/valueText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(0xC1000001u, Band(0xA1000001).taggers[0].uid);
        Assert.Equal(0xD1000001u, AdditionalAdder.instance.allAdditinalDevices[0].uid);
        // The tagger count label updates after the lists, so it is polled rather than asserted at
        // once.
        Scene.RunUntil(() => HostConsole.Find("TaggerAdder/countTaggers").GetComponent<UnityEngine.UI.Text>().text == "2");
    }

    private static string Input(string parameter)
    {
        return HostConsole.Find(parameter + "/inputField").GetComponent<UnityEngine.UI.InputField>().text;
    }

    [Fact]
    public void ASelectedHeadbandShowsItsSettingsAndItsChangesReachTheBase()
    {
        HeadBand band = SelectedBand();
        // Waiting for the field to show 5 ensures the panel holds the band's read settings before
        // typing, so a late read cannot overwrite the edits.
        Scene.RunUntil(() => Input("HeadBandConfiguration/life") == "5");

        HostConsole.Execute("type HeadBandConfiguration/life/inputField 7");
        HostConsole.Execute("pick HeadBandConfiguration/team/dropdown 2");
        HostConsole.Execute("pick HeadBandConfiguration/imageType/dropdown 1");
        HostConsole.Execute("type HeadBandConfiguration/immunity/inputField 5");
        RadioBase.Headband headband = RadioBase.FindHeadband(0xA1000002);
        // Immunity typed as 5 arrives at the base as invulnerability 50; life, team and image type
        // arrive unchanged.
        Scene.RunUntil(() => (headband.life, headband.team, headband.imageType, headband.invulnerability) == (7, 2, 1, 50));
        // Clicking the band again refills the panel from the device, so the field showing 5
        // confirms the stored value comes back as typed.
        HostConsole.Execute("click " + Scene.PathOf(band.bandUI.gameObject));
        Scene.RunUntil(() => Input("HeadBandConfiguration/immunity") == "5");

        HostConsole.Execute("click TaggerAdder/taggersContainer/tagPrefab(Clone)");
        HostConsole.Execute("type TaggerConfiguration/fireRate/inputField 900");
        HostConsole.Execute("pick TaggerConfiguration/damage/dropdown 9");
        HostConsole.Execute("pick TaggerConfiguration/weaponType/dropdown 2");
        RadioBase.Tagger tagger = RadioBase.FindTagger(0xC1000002);
        // The battery label is read with ?. because the tagger card may not exist yet while
        // polling.
        Scene.RunUntil(() => (tagger.fireRate, tagger.damage, tagger.weaponType) == (900, 9, 2)
            && HostConsole.Find("TaggerAdder/taggersContainer/tagPrefab(Clone)/battaryBar/percentText")?.GetComponent<UnityEngine.UI.Text>().text == "80");
    }

    [Fact]
    public void TurningTheLifeLimitBackOnSendsTheHundredInTheField()
    {
        SelectedBand();
        Scene.RunUntil(() => Input("HeadBandConfiguration/life") == "5");
        // The selection reads the headband's settings again; its answer refills the panel.
        EngineLoop.Run(1f);
        RadioBase.Headband headband = RadioBase.FindHeadband(0xA1000002);

        HostConsole.Execute("type HeadBandConfiguration/life/inputField 100");
        Scene.RunUntil(() => headband.life == 100);
        // With the field at 100, switching the limit off sends 101 and switching it back on sends
        // the field's 100 again.
        HostConsole.Execute("toggle HeadBandConfiguration/lifeToggle/toggle off");
        Scene.RunUntil(() => headband.life == 101);
        HostConsole.Execute("toggle HeadBandConfiguration/lifeToggle/toggle on");
        Scene.RunUntil(() => headband.life == 100);
    }

    [Fact]
    public void APresetAppliesToTheSelectedHeadband()
    {
        SelectedBand();

        // The built-in headband preset lights the back light at 5; the headbands start with it off.
        HostConsole.Execute("pick HeadBandConfiguration/presetDropdown/dropdownParameter/dropdown 1");

        Scene.RunUntil(() => RadioBase.FindHeadband(0xA1000002).backLight == 5);
        // Only the selected headband takes the preset; the other band stays at 0.
        Assert.Equal(0, RadioBase.FindHeadband(0xA1000001).backLight);
    }

    [Fact]
    public void IndicateTestSoundMasterSlaveAndTheChannelChangeReachTheBase()
    {
        HeadBand band = SelectedBand();
        bool indicated = false;
        // The handler only records that this card raised its indicate event.
        band.onIndicate += () => indicated = true;

        HeadBand slave = null;
        Scene.RunUntil(() => (slave = HeadbandsAdder.instance.allHeadBands.Find(b => b.uid == 0xA1000003)) != null);

        HostConsole.Execute("rclick " + Scene.PathOf(band.bandUI.gameObject));
        HostConsole.Execute("call ContextMenuManager/contextMenuMain/contextMenuHeadband Indicate");
        HostConsole.Execute("rclick " + Scene.PathOf(band.bandUI.gameObject));
        HostConsole.Execute("call ContextMenuManager/contextMenuMain/contextMenuHeadband TestHeadband");
        // Dragging the third band onto the selected one makes it the slave; the wait covers the
        // indicate event, the group command the test sound sends and the slave uid together.
        HostConsole.Execute("drag " + Scene.PathOf(slave.bandUI.gameObject) + " " + Scene.PathOf(band.bandUI.gameObject));
        Scene.RunUntil(() => indicated && RadioBase.FindHeadband(0xA1000002).lastGroupCommand?.SequenceEqual(new byte[] { 3, 1 }) == true
            && RadioBase.FindHeadband(0xA1000002).slaveUid == 0xA1000003);

        HostConsole.Execute("type RadiobaseConfiguration/freqInputField/inputField 5");
        // After the base moves to channel 5 the headband list empties.
        Scene.RunUntil(() => RadioBase.Frequency == 5 && HeadbandsAdder.instance.allHeadBands.Count == 0);
    }

    [Fact]
    public void ABaseThatDoesNotAnswerShowsTheRadioBaseNotFoundMessage()
    {
        string settings = Path.Combine(Directory.CreateTempSubdirectory("radiobase").FullName, "radiobase.json");
        // The settings file turns the base's answers off, so the console's search gets no reply.
        File.WriteAllText(settings, "{\"port\": 9, \"answers\": false}");
        Start(settings);

        // The failure shows messageBlocksDevice1 alone, with messageBlocksDevice0 hidden.
        Scene.RunUntil(() => HostConsole.Find("MessagesCofigurator/messageBlocksDevice1").activeSelf
            && !HostConsole.Find("MessagesCofigurator/messageBlocksDevice0").activeSelf);
    }
}
