/*
 * Binds the vampires-mode controls to a scenario's vampire options and its infection score.
 * SetFromScenario loads the king preset, infection type, health and score into the controls and
 * remembers the scenario. SetToScenario copies the same values back. Listeners added once in Start
 * also write each change straight into the remembered scenario and save its config, so they rely
 * on SetFromScenario having run first.
 */
using UnityEngine;
using Parameters;
using UpdaterUI.ScenarioBundle;

public class SpecialScenarioVampiresMode : MonoBehaviour
{
    [SerializeField] private PresetDropdown vampireKing;
    [SerializeField] private LocalizedStringStepper infectionType;
    [SerializeField] private LocalizedStringStepper healthSosat;
    [SerializeField] private InputFieldIntParameter scoreForInfected;

    private Scenario currentScenario;

    private void Start()
    {
        AddListeners();
    }

    public void SetFromScenario(Scenario scenario)
    {
        currentScenario = scenario;

        // The stored preset UID is turned into a dropdown index; SetToScenario reverses this with
        // GetUIDByIndex.
        vampireKing.Value = vampireKing.GetPresetIndexByUID(scenario.specialScenarioOptions.vampiresModeOptions.kingOfVampiresPreset);
        infectionType.Value = scenario.specialScenarioOptions.vampiresModeOptions.infectionType;
        healthSosat.Value = scenario.specialScenarioOptions.vampiresModeOptions.health;
        scoreForInfected.Value = scenario.scoreSettings.infectPlayer;
    }

    public void SetToScenario(Scenario scenario)
    {
        scenario.specialScenarioOptions.vampiresModeOptions.kingOfVampiresPreset = vampireKing.GetUIDByIndex(vampireKing.Value);
        scenario.specialScenarioOptions.vampiresModeOptions.infectionType = infectionType.Value;
        scenario.specialScenarioOptions.vampiresModeOptions.health = healthSosat.Value;
        scenario.scoreSettings.infectPlayer = scoreForInfected.Value;
    }

    private void AddListeners()
    {
        vampireKing.onPeek += (value) =>
        {
            // An empty selection is stored as -1 instead of a UID.
            if (value == null)
            {
                currentScenario.specialScenarioOptions.vampiresModeOptions.kingOfVampiresPreset = -1;
            }
            else
            {
                currentScenario.specialScenarioOptions.vampiresModeOptions.kingOfVampiresPreset = value.UID;
            }
            currentScenario.SaveConfig();
        };

        // Each change is saved at once, so the config on disk follows every step of the control.
        infectionType.onValueChanged += (value) =>
        {
            currentScenario.specialScenarioOptions.vampiresModeOptions.infectionType = value;
            currentScenario.SaveConfig();
        };

        healthSosat.onValueChanged += (value) =>
        {
            currentScenario.specialScenarioOptions.vampiresModeOptions.health = value;
            currentScenario.SaveConfig();
        };

        scoreForInfected.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.infectPlayer = value;
            currentScenario.SaveConfig();
        };
    }
}
