/*
 * Binds the zombie-mode controls to a scenario's zombie options and infection scores, and fades a
 * description panel in and out. SetFromScenario loads the player and zombie presets, the infection
 * settings, the starting infected value and three score values into the controls, and it remembers
 * the scenario. SetToScenario copies the same fields back. Listeners added once in Start push
 * every edit into the remembered scenario and call SaveConfig, so SetFromScenario must run before
 * the user edits anything.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Parameters;
using UpdaterUI.ScenarioBundle;

public class SpecialScenarioZombieMode : MonoBehaviour
{    
    [SerializeField] private PresetDropdown playerPresetDropdown;
    [SerializeField] private PresetDropdown zombiePresetDropdown;
    [SerializeField] private LocalizedStringStepper infectionType;
    [SerializeField] private LocalizedStringStepper infectionFrom;
    [SerializeField] private LocalizedStringStepper infectedAfterDeath;
    [SerializeField] private InputFieldIntParameter infectedPercent;

    [SerializeField] private InputFieldIntParameter pointsFirstInfected;
    [SerializeField] private InputFieldIntParameter pointsInfectPlayer;
    [SerializeField] private InputFieldIntParameter pointsLastInfected;
    [SerializeField] private CanvasGroup descriptionCanvas;

    /// <summary>
    /// Scenario that every listener writes into; it stays null until SetFromScenario runs.
    /// </summary>
    private Scenario currentScenario;
    private List<long> PresetsDropdownUID = new List<long>();

    private void Start()
    {
        AddListeners();
    }

    /// <summary>
    /// Public entry points for UI events; both share one fade helper.
    /// </summary>
    public void ShowDescription()
    {
        Description(true);
    }

    public void HideDescription()
    {
        Description(false);
    }

    /// <summary>
    /// Tweens the panel's alpha to the target over half a second, then applies
    /// AlphaAndRaycastAndInteractiveToggle only once the tween completes.
    /// </summary>
    private void Description(bool flag)
    {
        if (flag)
        {
            descriptionCanvas.DOFade(1, 0.5f).OnComplete(() =>
            {
                descriptionCanvas.AlphaAndRaycastAndInteractiveToggle(true);
            });
        }
        else
        {
            descriptionCanvas.DOFade(0, 0.5f).OnComplete(() =>
            {
                descriptionCanvas.AlphaAndRaycastAndInteractiveToggle(false);
            });
        }
    }

    public void SetFromScenario(Scenario scenario)
    {
        currentScenario = scenario;


        // Stored preset UIDs are converted to dropdown indices here; SetToScenario converts the
        // indices back to UIDs.
        playerPresetDropdown.Value = playerPresetDropdown.GetPresetIndexByUID(scenario.specialScenarioOptions.zombieModeOptions.playerPresetUID);
        zombiePresetDropdown.Value = playerPresetDropdown.GetPresetIndexByUID(scenario.specialScenarioOptions.zombieModeOptions.zombiePresetUID);   
        infectionType.Value = scenario.specialScenarioOptions.zombieModeOptions.infectionType;
        // The infectionFrom stepper maps to the option field named mode.
        infectionFrom.Value = scenario.specialScenarioOptions.zombieModeOptions.mode;
        infectedAfterDeath.Value = scenario.specialScenarioOptions.zombieModeOptions.infectedAfterDeath;
        infectedPercent.Value = scenario.specialScenarioOptions.zombieModeOptions.infectedOnStart;
        // Score values live in scoreSettings rather than in the zombie options, and infectPlayer
        // is the same field the vampires script edits.
        pointsFirstInfected.Value = scenario.scoreSettings.firstInfected;
        pointsInfectPlayer.Value = scenario.scoreSettings.infectPlayer;
        pointsLastInfected.Value = scenario.scoreSettings.lastInfected;
    }

    public void SetToScenario(Scenario scenario)
    {
        scenario.specialScenarioOptions.zombieModeOptions.playerPresetUID = playerPresetDropdown.GetUIDByIndex(playerPresetDropdown.Value);
        scenario.specialScenarioOptions.zombieModeOptions.zombiePresetUID = playerPresetDropdown.GetUIDByIndex(zombiePresetDropdown.Value);
        scenario.specialScenarioOptions.zombieModeOptions.infectionType = infectionType.Value;
        scenario.specialScenarioOptions.zombieModeOptions.mode = infectionFrom.Value;
        scenario.specialScenarioOptions.zombieModeOptions.infectedAfterDeath = infectedAfterDeath.Value;
        scenario.specialScenarioOptions.zombieModeOptions.infectedOnStart = infectedPercent.Value;
        scenario.scoreSettings.firstInfected = pointsFirstInfected.Value;
        scenario.scoreSettings.infectPlayer = pointsInfectPlayer.Value;
        scenario.scoreSettings.lastInfected = pointsLastInfected.Value;
    }

    private void AddListeners()
    {
        playerPresetDropdown.onPeek += (value) =>
        {
            // Clearing the selection stores -1 instead of a UID; the zombie dropdown below follows
            // the same rule.
            if(value == null)
            {
                currentScenario.specialScenarioOptions.zombieModeOptions.playerPresetUID = -1;
            }
            else
            {
                currentScenario.specialScenarioOptions.zombieModeOptions.playerPresetUID = value.UID;
            }         
            currentScenario.SaveConfig();
        };

        zombiePresetDropdown.onPeek += (value) =>
        {
            if (value == null)
            {
                currentScenario.specialScenarioOptions.zombieModeOptions.zombiePresetUID = -1;
            }
            else
            {
                currentScenario.specialScenarioOptions.zombieModeOptions.zombiePresetUID = value.UID;
            }
            currentScenario.SaveConfig();
        };

        // Each remaining control copies its new value into exactly one field and then saves the
        // whole config immediately, with no batching.
        infectionType.onValueChanged += (value) =>
        {
            currentScenario.specialScenarioOptions.zombieModeOptions.infectionType = value;
            currentScenario.SaveConfig();
        };

        infectionFrom.onValueChanged += (value) =>
        {
            currentScenario.specialScenarioOptions.zombieModeOptions.mode = value;
            currentScenario.SaveConfig();
        };

        infectedAfterDeath.onValueChanged += (value) =>
        {
            currentScenario.specialScenarioOptions.zombieModeOptions.infectedAfterDeath = value;
            currentScenario.SaveConfig();
        };

        infectedPercent.onValueChanged += (value) =>
        {
            currentScenario.specialScenarioOptions.zombieModeOptions.infectedOnStart = value;
            currentScenario.SaveConfig();
        };

        pointsFirstInfected.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.firstInfected = value;
            currentScenario.SaveConfig();
        };

        pointsInfectPlayer.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.infectPlayer = value;
            currentScenario.SaveConfig();
        };

        pointsLastInfected.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.lastInfected = value;
            currentScenario.SaveConfig();
        };
    }
}
