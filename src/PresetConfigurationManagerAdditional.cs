using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Parameters;

/// <summary>
/// Control-point panel of the preset library. Each control owns a fixed slot of the selected
/// preset's configAdditionalCP array, and every change saves the whole preset.
/// </summary>
public class PresetConfigurationManagerAdditional : MonoBehaviour
{
    [SerializeField] private List<CanvasGroup> canvasSettings;

    [SerializeField] private Dropdown typeDropdown;

    [SerializeField] private DropdownParameter team;
    [SerializeField] private LocalizedStringStepper scenarioType;
    // Four entries each, one per team colour in the order red, blue, yellow, green.
    [SerializeField] private List<InputFieldIntParameter> hits;
    [SerializeField] private List<InputFieldIntParameter> holdTimeMin;
    [SerializeField] private List<InputFieldIntParameter> holdTimeSec;
    [SerializeField][Space(25)] private InputFieldIntParameter radiationMin;
    [SerializeField] private InputFieldIntParameter radiationSec;
    [SerializeField] private StringStepperParameter radiationValue;
    [SerializeField] private LocalizedStringStepper friendlyFire;
    [SerializeField] private InputFieldStepper immunity;
    [SerializeField] private InputFieldIntParameter brightLED;
    [SerializeField] private InputFieldStepper power;
    [SerializeField] private LocalizedStringStepper hitMode;

    private PresetConfiguration selectedPreset;

    /// <summary>
    /// The handlers write through selectedPreset, so SelectPreset must have run before any control
    /// reports a change.
    /// </summary>
    private void Start()
    {
        AddEvents();
    }

    /// <summary>
    /// Shows the preset's control-point slots in the controls. A null preset is rejected before
    /// selectedPreset changes, so the previous preset stays bound.
    /// </summary>
    public void SelectPreset(PresetConfiguration preset)
    {
        if (preset == null)
        {
            Debug.LogError("preset is null");
            return;
        }
        selectedPreset = preset;

        // Default presets are read-only; only the type dropdown stays usable when the default
        // preset is also a kit preset.
        if (selectedPreset.defaultPreset)
        {
            for (int i = 0; i < canvasSettings.Count; i++)
            {
                canvasSettings[i].interactable = false;
            }
            typeDropdown.interactable = selectedPreset.complectPreset;
        }
        else
        {
            for (int i = 0; i < canvasSettings.Count; i++)
            {
                canvasSettings[i].interactable = true;
            }
            typeDropdown.interactable = true;
        }

        // The slot indexes here must match those written in AddEvents.
        team.Value = preset.configAdditionalCP[0];
        // The scenario is stored from 1 while the stepper counts from 0, so scenario 3 shows as
        // entry 2.
        scenarioType.Value = preset.configAdditionalCP[1] - 1;

        for (int i = 0; i < 4; i++)
        {
            hits[i].Value = preset.configAdditionalCP[2 + i];
            holdTimeMin[i].Value = preset.configAdditionalCP[6 + i];
            holdTimeSec[i].Value = preset.configAdditionalCP[10 + i];
        }

        radiationMin.Value = preset.configAdditionalCP[14];
        radiationSec.Value = preset.configAdditionalCP[15];
        radiationValue.Value = preset.configAdditionalCP[16];

        friendlyFire.Value = preset.configAdditionalCP[17];
        // Immunity is kept in steps of the stepper (tenths of a second), as the point reports it.
        immunity.Value = preset.configAdditionalCP[18];
        brightLED.Value = preset.configAdditionalCP[19];
        power.Value = preset.configAdditionalCP[20];
        hitMode.Value = preset.configAdditionalCP[21];
    }

    /// <summary>
    /// Each handler writes one slot and saves immediately.
    /// </summary>
    private void AddEvents()
    {
        team.onValueChanged += (int value) =>
        {
            selectedPreset.configAdditionalCP[0] = value;
            selectedPreset.SaveConfig();
        };
        scenarioType.onValueChanged += (int value) =>
        {
            // The stepper index goes back to the 1-based scenario, the reverse of SelectPreset.
            selectedPreset.configAdditionalCP[1] = value + 1;
            selectedPreset.SaveConfig();
        };

        for (int i = 0; i < 4; i++)
        {
            // Each handler keeps its own slot; the loop variable itself is shared by all of them.
            int hitSlot = 2 + i;
            int minSlot = 6 + i;
            int secSlot = 10 + i;
            hits[i].onValueChanged += (int value) =>
            {
                selectedPreset.configAdditionalCP[hitSlot] = value;
                selectedPreset.SaveConfig();
            };
            holdTimeMin[i].onValueChanged += (int value) =>
            {
                selectedPreset.configAdditionalCP[minSlot] = value;
                selectedPreset.SaveConfig();
            };
            holdTimeSec[i].onValueChanged += (int value) =>
            {
                selectedPreset.configAdditionalCP[secSlot] = value;
                selectedPreset.SaveConfig();
            };
        }

        radiationMin.onValueChanged += (int value) =>
        {
            selectedPreset.configAdditionalCP[14] = value;
            selectedPreset.SaveConfig();
        };
        radiationSec.onValueChanged += (int value) =>
        {
            selectedPreset.configAdditionalCP[15] = value;
            selectedPreset.SaveConfig();
        };
        radiationValue.onValueChanged += (int value) =>
        {
            selectedPreset.configAdditionalCP[16] = value;
            selectedPreset.SaveConfig();
        };
        friendlyFire.onValueChanged += (int value) =>
        {
            selectedPreset.configAdditionalCP[17] = value;
            selectedPreset.SaveConfig();
        };
        immunity.onValueChanged += (int value) =>
        {
            selectedPreset.configAdditionalCP[18] = value;
            selectedPreset.SaveConfig();
        };
        brightLED.onValueChanged += (int value) =>
        {
            selectedPreset.configAdditionalCP[19] = value;
            selectedPreset.SaveConfig();
        };
        power.onValueChanged += (int value) =>
        {
            selectedPreset.configAdditionalCP[20] = value;
            selectedPreset.SaveConfig();
        };
        hitMode.onValueChanged += (int value) =>
        {
            selectedPreset.configAdditionalCP[21] = value;
            selectedPreset.SaveConfig();
        };
    }
}
