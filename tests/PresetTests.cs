/*
 * Drives the preset configurator end to end through the host console. It waits for the three
 * default presets to show in each configurator's dropdown, then creates a preset and edits its
 * name, comment and values while switching its type. It checks the JSON file written under the
 * data folder and the card filter toggles. It then restarts the console on the same data folder to
 * confirm the preset loads back, and finally deletes it. The restart and the file checks only work
 * because Start returns the data folder it used.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PresetTests
{
    /// <summary>
    /// Prefix of the preset editor's console paths; the name, comment, type dropdown and the band,
    /// tag and additional fields all sit under it.
    /// </summary>
    private const string MANAGER = "PresetConfigurationManager/";

    /// <summary>Starts the console as the start does, on the data folder given or a new one.</summary>
    private static string Start(string data = null)
    {
        // A null folder makes Scene.StartConsole create a fresh temporary one; passing an earlier
        // folder reopens the console on the presets saved there.
        return Scene.StartConsole(data);
    }

    /// <summary>
    /// True when the configurator's preset dropdown has an option with exactly this text; the test
    /// uses it in pairs to see a preset leave one list and join another.
    /// </summary>
    private static bool Lists(string configurator, string name)
    {
        return HostConsole.Find(configurator + "/presetDropdown/dropdownParameter/dropdown").GetComponent<Dropdown>().options
            .Any(o => o.text == name);
    }

    /// <summary>
    /// Reads the preset straight from disk rather than from memory: the file is the UID in
    /// uppercase hexadecimal plus .json under LOAD_FOLDER, so UID 255 reads FF.json.
    /// </summary>
    private static PresetConfiguration Saved(string data, long uid)
    {
        return JsonUtility.FromJson<PresetConfiguration>(File.ReadAllText(Path.Combine(data, PresetConfiguration.LOAD_FOLDER, uid.ToString("X") + ".json")));
    }

    [Fact]
    public void APresetIsCreatedEditedFilteredKeptAcrossARestartAndDeleted()
    {
        string data = Start();
        // RunUntil keeps advancing frames until this holds, so the defaults and dropdown options
        // may appear some frames after start.
        Scene.RunUntil(() => PresetConfigurationSpawner.instance.GetAllPresets().Count(p => p.defaultPreset) == 3
            && Lists("HeadBandConfiguration", "Presets/band") && Lists("TaggerConfiguration", "Presets/tag")
            && Lists("ControlPointConfiguration", "Presets/additional"));

        HostConsole.Execute("click PresetConfigurationSpawner/newPresetButton");
        // Only default presets existed before the click, so the single non-default one is the new
        // preset; Single fails if the button made none or several.
        PresetConfiguration preset = PresetConfigurationSpawner.instance.GetAllPresets().Single(p => !p.defaultPreset);
        HostConsole.Execute("click PresetConfigurationSpawner/spawnContainer/prefabPreset(Clone)");
        HostConsole.Execute("type " + MANAGER + "nameFieldPreset mine");
        HostConsole.Execute("type " + MANAGER + "commentFieldPreset for the test");
        HostConsole.Execute("type " + MANAGER + "bandConfiguration/health/inputField 150");
        HostConsole.Execute("click " + MANAGER + "bandConfiguration/vibroZonality/next");
        // The new preset begins as a band preset, so its new name first shows under the headband
        // configurator.
        Scene.RunUntil(() => Lists("HeadBandConfiguration", "mine"));
        // Option 1 is the tag type, as the caption check shows; option 2 is used below for the
        // additional type.
        HostConsole.Execute("pick " + MANAGER + "typeDropdown 1");
        Assert.Equal("tag", HostConsole.Find(MANAGER + "typeDropdown/m_CaptionText").GetComponent<Text>().text);
        HostConsole.Execute("type " + MANAGER + "tagConfiguration/fireRate/inputField 900");
        // Changing the type moves the preset to the tagger list rather than adding it to both.
        Scene.RunUntil(() => Lists("TaggerConfiguration", "mine") && !Lists("HeadBandConfiguration", "mine"));
        HostConsole.Execute("pick " + MANAGER + "typeDropdown 2");
        HostConsole.Execute("type " + MANAGER + "additionalConfiguration/hits0/inputField 7");
        Scene.RunUntil(() => Lists("ControlPointConfiguration", "mine") && !Lists("TaggerConfiguration", "mine"));

        // The file is read after all edits, so it must hold the final type together with values
        // typed while the preset was band and tag.
        PresetConfiguration saved = Saved(data, preset.UID);
        Assert.Equal(("mine", "for the test", PresetConfiguration.presetType.additional), (saved.name, saved.comment, saved.type));
        // Each typed value lands in its own type's array: health 150 in configBand[0], fire rate
        // 900 in configTag[10], hits0 7 in configAdditionalCP[2].
        Assert.Equal((150, 900, 7), (saved.configBand[0], saved.configTag[10], saved.configAdditionalCP[2]));
        // Vibro zonality has a slot of its own, apart from restore clips.
        Assert.Equal((1, 0), (saved.configBand[24], saved.configBand[25]));

        HostConsole.Execute("toggle PresetConfigurationSpawner/filterToggles/toggles1/toggle on");
        Assert.False(HostConsole.Find("PresetConfigurationSpawner/spawnContainer/prefabPreset(Clone)").activeSelf);
        HostConsole.Execute("toggle PresetConfigurationSpawner/filterToggles/toggles2/toggle on");
        // With toggle 2 also on, the band default and its typeObjects0 stay visible while
        // typeObjects1 and the tag default are hidden.
        Assert.Equal((true, true, false, false), (HostConsole.Find("PresetConfigurationSpawner/spawnContainer/defaultPresetBand").activeSelf,
            HostConsole.Find("PresetConfigurationSpawner/spawnContainer/defaultPresetBand/typeObjects0").activeSelf,
            HostConsole.Find("PresetConfigurationSpawner/spawnContainer/defaultPresetBand/typeObjects1").activeSelf,
            HostConsole.Find("PresetConfigurationSpawner/spawnContainer/defaultPresetTag").activeSelf));
        HostConsole.Execute("toggle PresetConfigurationSpawner/filterToggles/toggles3/toggle on");
        Assert.True(HostConsole.Find("PresetConfigurationSpawner/spawnContainer/prefabPreset(Clone)").activeSelf);
        Assert.False(HostConsole.Find("PresetConfigurationSpawner/spawnContainer/defaultPresetTag").activeSelf);

        // The restart clears the in-memory lists, so the preset can only come back from its JSON
        // file.
        Start(data);
        Scene.RunUntil(() => Lists("ControlPointConfiguration", "mine"));
        // Looking up the UID from before the restart checks that the UID itself is saved and
        // reused on load.
        PresetConfiguration loaded = PresetConfigurationSpawner.GetPresetByUID(preset.UID);
        Assert.Equal(("for the test", 150, 900, 7), (loaded.comment, loaded.configBand[0], loaded.configTag[10], loaded.configAdditionalCP[2]));

        HostConsole.Execute("click PresetConfigurationSpawner/spawnContainer/prefabPreset(Clone)");
        HostConsole.Execute("click " + MANAGER + "deletePresetButton");
        Scene.RunUntil(() => !Lists("ControlPointConfiguration", "mine"));
        Assert.Null(PresetConfigurationSpawner.GetPresetByUID(preset.UID));
        // The defaults are still present, so an empty folder also shows that default presets are
        // not stored there.
        Assert.Empty(Directory.GetFiles(Path.Combine(data, PresetConfiguration.LOAD_FOLDER)));
    }
}
