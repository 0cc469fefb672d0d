/*
 * Drives the scenario editor through the host console and checks the spawner's scenario list, the
 * admin menu's dropdown and the files in the load folder. Each test starts the console on a new
 * temporary data folder through Start, which waits until the spawner has a selected scenario. The
 * tests then type into, click and pick controls under the configuration path. The first test
 * starts again on the same folder to show that a saved scenario is read back. The others check
 * that a new scenario is kept apart from the built-in one it starts from, and that picking a
 * scenario with a player preset reaches every headband.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UpdaterUI.ScenarioBundle;
using Xunit;

public class ScenarioTests
{
    /// <summary>
    /// Every configuration control path begins with this prefix, and its trailing slash lets a
    /// control name follow directly, so "type " + Configuration + "teamFirst Wolves" becomes "type
    /// ScenarioSpawner/scenarioConfiguration/teamFirst Wolves".
    /// </summary>
    private const string Configuration = "ScenarioSpawner/scenarioConfiguration/";

    /// <summary>
    /// Starts the console as the start does, on the data folder given, and waits for the scenario list. Statics outlive
    /// EngineLoop.Reset, so the team list and colour settings of an earlier start are dropped as a new process drops them.
    /// </summary>
    private static void Start(string dataPath)
    {
        Scene.StartConsole(dataPath);
        // Once a scenario is selected, the list is loaded and controls can be touched. A second
        // Start on the same folder passes through the same wait, so reads after it see the
        // reloaded list.
        Scene.RunUntil(() => ScenarioSpawner.instance.selectedScenario != null);
    }

    private static string[] AdminDropdown()
    {
        // The dropdown's texts in order, so a test can compare the whole list at once. The
        // built-in "Free for all" and "Team game" come first and user scenarios follow.
        return HostConsole.Find("AdminMenuManager/scenarioDropDown").GetComponent<Dropdown>().options.Select(o => o.text).ToArray();
    }

    [Fact]
    public void AUserScenarioIsMadeCopiedEditedDeletedListedAndReadBackAfterARestart()
    {
        // A folder of its own means the restart later in this test reads only the scenarios this
        // test saved.
        string data = Directory.CreateTempSubdirectory("console-test").FullName;
        string folder = Path.Combine(data, Scenario.LOAD_FOLDER);
        Start(data);
        // The built-in scenario selected at the start takes no edit.
        HostConsole.Execute("type " + Configuration + "ValueName Night game");
        // Index 0 of the list is the built-in, and its name is unchanged by the typing above.
        Assert.Equal("Free for all", ScenarioSpawner.instance.allScenarios[0].generalSettings.scenarioName);

        HostConsole.Execute("click ScenarioSpawner/newScenarioButton");
        HostConsole.Execute("type " + Configuration + "ValueName Night game");
        HostConsole.Execute("type " + Configuration + "teamFirst Wolves");
        HostConsole.Execute("type " + Configuration + "timeRoundM/inputField 15");
        // The two steps move the special scenario stepper to zombie mode, which the assertions
        // below read back as the scenario type.
        HostConsole.Execute("click " + Configuration + "specialScenarioStepper/next");
        HostConsole.Execute("click " + Configuration + "specialScenarioStepper/next");
        HostConsole.Execute("type " + Configuration + "specialScenarioConfigurator/zombieMode/infectedPercent/inputField 30");
        // A scenario's file is named after the second it was made in.
        EngineLoop.Run(1.1f);
        // Copying only after 1.1 s puts the copy in a different second from the new scenario, so
        // the two files get different names and the folder holds two of them.
        HostConsole.Execute("click ScenarioSpawner/copyScenarioButton");
        EngineLoop.Frame();

        // The copy becomes the selected scenario, so its current scenario is the copy, and it
        // carries the zombie settings.
        Scenario copy = ScenarioSpawner.instance.selectedScenario.currentScenario;
        Assert.Equal(SpecialScenarioOptions.SpecialScenarioType.zombieMode, copy.specialScenarioOptions.scenarioType);
        Assert.Equal(30, copy.specialScenarioOptions.zombieModeOptions.infectedOnStart);
        Assert.Equal(new[] { "Free for all", "Team game", "Night game", copy.generalSettings.scenarioName }, AdminDropdown());
        Assert.Equal(2, Directory.GetFiles(folder).Length);

        // Delete acts on the selected scenario, which is the copy, so the dropdown falls back to
        // three entries and the folder keeps one file.
        HostConsole.Execute("click ScenarioSpawner/deleScenarioButton");
        EngineLoop.Frame();
        Assert.Equal(new[] { "Free for all", "Team game", "Night game" }, AdminDropdown());
        Assert.Single(Directory.GetFiles(folder));

        // Starting again on the same folder is the restart that reads the remaining file back.
        Start(data);
        Scenario read = ScenarioSpawner.instance.allScenarios.Last();
        Assert.Equal("Night game", read.generalSettings.scenarioName);
        Assert.Equal("Wolves", read.generalSettings.teamNames[0]);
        // The round time typed as 15 minutes is stored in seconds: 15 × 60 = 900.
        Assert.Equal(900u, read.generalSettings.roundTime);
        Assert.Equal(SpecialScenarioOptions.SpecialScenarioType.zombieMode, read.specialScenarioOptions.scenarioType);
        Assert.Equal(30, read.specialScenarioOptions.zombieModeOptions.infectedOnStart);
        Assert.Equal(new[] { "Free for all", "Team game", "Night game" }, AdminDropdown());
    }

    [Fact]
    public void RenamingATeamOfANewScenarioLeavesTheBuiltInItWasCopiedFrom()
    {
        Start(Directory.CreateTempSubdirectory("console-test").FullName);

        HostConsole.Execute("click ScenarioSpawner/newScenarioButton");
        HostConsole.Execute("type " + Configuration + "teamFirst Wolves");

        // Skip(1) passes over "Free for all". The built-in "Team game" keeps "Red" while the new
        // scenario has "Wolves", so renaming changed only the new scenario's team names.
        Assert.Equal(new[] { "Red", "Wolves" }, ScenarioSpawner.instance.allScenarios.Skip(1).Select(s => s.generalSettings.teamNames[0]));
    }

    [Fact]
    public void AScenarioWithAPlayerPresetSendsItToEveryHeadbandWhenPicked()
    {
        Start(Directory.CreateTempSubdirectory("console-test").FullName);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => Gameplay.playersList.Count == 3);

        // The built-in headband preset lights the back light at 5; the headbands start with it off.
        HostConsole.Execute("click ScenarioSpawner/newScenarioButton");
        // Option 1 of the preset dropdown is the built-in headband preset described above.
        HostConsole.Execute("pick " + Configuration + "playersPreset/dropdownParameter/dropdown 1");
        // On a new data folder the admin dropdown holds the two built-ins at 0 and 1, so index 2
        // is the new scenario.
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 2");
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.backLight == 5));
    }
}
