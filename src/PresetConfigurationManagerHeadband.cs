/*
 * Shows and edits the headband section of a preset by mapping slots of its configBand integer
 * array onto parameter widgets. SelectPreset stores the preset, locks the settings groups when it
 * is a default preset, and copies each slot into its widget. Handlers registered once in Start
 * write each widget change back into the same slot and save the preset immediately. Because both
 * paths go through the shared selectedPreset field, the handlers always act on whichever preset
 * was selected last. Two slots hold sentinels meaning a feature is off (101 in slot 1, 61 in slot
 * 23), each paired with a switch that disables the matching number field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresetConfigurationManagerHeadband : MonoBehaviour {
    
    /// <summary>
    /// Made non-interactable for default presets and interactable otherwise, which is what locks
    /// the widgets inside them.
    /// </summary>
    [SerializeField] private List<CanvasGroup> canvasSettings;
    /// <summary>
    /// Editable for every non-default preset, and for a default preset only when its complect flag
    /// is set.
    /// </summary>
    [SerializeField] private Dropdown          typeDropdown;
    
    /// <summary>
    /// Each parameter below is bound to one fixed configBand slot, once in SelectPreset and again
    /// in AddEvents; the two places must agree.
    /// </summary>
    [SerializeField] private Parameters.InputFieldIntParameter    health;
    [SerializeField] private Parameters.InputFieldIntParameter    life;
    [SerializeField] private Parameters.InputFieldIntParameter    armor;
    [SerializeField] private Parameters.InputFieldStepper         armorChance;
    [SerializeField] private Parameters.InputFieldIntParameter    autoRespawnSec;
    [SerializeField] private Parameters.InputFieldIntParameter    autoRespawnMin;
    [SerializeField] private Parameters.InputFieldIntParameter    regenerationSec;
    [SerializeField] private Parameters.InputFieldIntParameter    regenerationMin;
    [SerializeField] private Parameters.InputFieldIntParameter    regenerationValue;
    [Space]
    [SerializeField] private Parameters.InputFieldIntParameter    bleedingSec;
    [Space]
    [SerializeField] private Parameters.InputFieldIntParameter    bleedingMin;
    [Space]
    [SerializeField] private Parameters.InputFieldIntParameter    bleedingValue;
    [SerializeField] private Parameters.InputFieldIntParameter    brightLED;
    [SerializeField] private Parameters.InputFieldIntParameter    warmupTime;
    [SerializeField] private Parameters.InputFieldIntParameter    backLight;
    [SerializeField] private Parameters.LocalizedStringStepper    disconnectAfterDeath;
    [SerializeField] private Parameters.LocalizedStringStepper    indicateInversion;
    [SerializeField] private Parameters.LocalizedStringStepper    friendlyFire;
    [SerializeField] private Parameters.LocalizedStringStepper    vibro;
    [SerializeField] private Parameters.InputFieldIntParameter    delayAfterPause;
    [SerializeField] private Parameters.InputFieldIntParameter    maxCountTaggers;
    [SerializeField] private Parameters.InputFieldStepper         immunity;
    [SerializeField] private Parameters.InputFieldStepper         shock;
    /// <summary>
    /// Paired with timerBackLightEnable, which decides whether this field is editable and whether
    /// slot 23 holds its number or 61.
    /// </summary>
    [SerializeField] private Parameters.InputFieldIntParameter    DelayBackLightAfterDeath;
    /// <summary>
    /// Paired with life; decides whether slot 1 holds the life value or 101.
    /// </summary>
    [SerializeField] private Parameters.ToggleParameter           lifeToggle;
    [SerializeField] private Parameters.LocalizedStringStepper    timerBackLightEnable;
    [SerializeField] private Parameters.LocalizedStringStepper    vibroZonality;
    [SerializeField] private Parameters.LocalizedStringStepper    restoreClips;
    //BackEnd
    private PresetConfiguration selectedPreset;
    
    

    /// <summary>
    /// Handlers are added only once here; SelectPreset swaps selectedPreset, so the same handlers
    /// follow whichever preset is current.
    /// </summary>
    private void Start() {
        AddEvents();
    }

    /// <summary>
    /// A null preset is logged and ignored, leaving the previous preset selected.
    /// </summary>
    public void SelectPreset(PresetConfiguration preset) {
        if (preset == null) {
            Debug.LogError("preset is null");
            return;
        }
        // Assigned before any widget is filled, so change events raised while filling write into
        // this preset rather than the one shown before.
        selectedPreset = preset;
        if (selectedPreset.defaultPreset) {
            for (int i = 0; i < canvasSettings.Count; i++) {
                canvasSettings[i].interactable                           = false;
            }

            if (selectedPreset.complectPreset) {
                typeDropdown.interactable = true;
            }else {
                typeDropdown.interactable = false;
            }
                
        } else {
            for (int i = 0; i < canvasSettings.Count; i++) {
                canvasSettings[i].interactable                           = true;
            }
            typeDropdown.interactable = true;
        }
        // Slots 0 to 25 are read, so configBand must hold at least 26 entries. The order below is
        // not slot order: slot 24 is read between 18 and 19.
        health.Value                     = preset.configBand[0];
        // 101 in slot 1 marks life as off: the toggle goes false and the field is disabled but
        // keeps its previous number. Any other value turns the toggle on and shows it, e.g. 3
        // shows 3.
        if(preset.configBand[1] == 101) {
            life.SetInteractive(false);
            lifeToggle.ValueBool = false;

        }else {
            lifeToggle.ValueBool = true;
            life.SetInteractive(true);
            life.Value = preset.configBand[1];
        }
        armor.Value                      = preset.configBand[2];
        armorChance.Value                = preset.configBand[3];
        autoRespawnSec.Value             = preset.configBand[4];
        autoRespawnMin.Value             = preset.configBand[5];
        regenerationSec.Value            = preset.configBand[6];
        regenerationMin.Value            = preset.configBand[7];
        regenerationValue.Value          = preset.configBand[8];
        bleedingSec.Value                = preset.configBand[9];
        bleedingMin.Value                = preset.configBand[10];
        bleedingValue.Value              = preset.configBand[11];
        brightLED.Value                  = preset.configBand[12];
        warmupTime.Value                 = preset.configBand[13];
        backLight.Value                  = preset.configBand[14];
        disconnectAfterDeath.Value       = preset.configBand[15];
        indicateInversion.Value          = preset.configBand[16];
        friendlyFire.Value               = preset.configBand[17];
        vibro.Value                      = preset.configBand[18];
        vibroZonality.Value              = preset.configBand[24];
        delayAfterPause.Value            = preset.configBand[19];
        maxCountTaggers.Value            = preset.configBand[20];
        immunity.Value                   = preset.configBand[21];
        shock.Value                      = preset.configBand[22];
        // 61 in slot 23 marks the backlight delay timer as off, and the timer stepper goes to 0.
        // The field then keeps its previous number instead of showing 61.
        if (preset.configBand[23] == 61) {
            DelayBackLightAfterDeath.SetInteractive(false);
            timerBackLightEnable.Value = 0;

        }else {
            timerBackLightEnable.Value = 1;
            DelayBackLightAfterDeath.SetInteractive(true);
            DelayBackLightAfterDeath.Value = preset.configBand[23];
        }
        restoreClips.Value               = preset.configBand[25];
    }
    /// <summary>
    /// Every handler writes its widget's value into one configBand slot and saves the whole preset
    /// straight away, so each single edit is persisted. They all read selectedPreset, so they rely
    /// on SelectPreset having run before any widget reports a change.
    /// </summary>
    private void AddEvents() {
        health.onValueChanged += (value) => {
            selectedPreset.configBand[0] = value;
            selectedPreset.SaveConfig();
        };
        life.onValueChanged += (value) => {
            selectedPreset.configBand[1] = value;
            selectedPreset.SaveConfig();
        };
        
        // The toggle reports 1 for on. On copies the life field's current number into slot 1, and
        // off stores 101. For example, with the field showing 5, switching off then on leaves slot
        // 1 at 101, then 5. The save happens before the field is disabled.
        lifeToggle.onValueChanged += (value) => {
            if (value == 1) {
                life.SetInteractive(true);
                selectedPreset.configBand[1] = life.Value;
                selectedPreset.SaveConfig();
            }
            else {
                selectedPreset.configBand[1] = 101;
                selectedPreset.SaveConfig();
                life.SetInteractive(false);
            }
        };

        armor.onValueChanged += (value) => {
            selectedPreset.configBand[2] = value;
            selectedPreset.SaveConfig();
        };
        armorChance.onValueChanged += (value) => {
            selectedPreset.configBand[3] = value;
            selectedPreset.SaveConfig();
        };
        autoRespawnSec.onValueChanged += (value) => {
            selectedPreset.configBand[4] = value;
            selectedPreset.SaveConfig();
        };
        autoRespawnMin.onValueChanged += (value) => {
            selectedPreset.configBand[5] = value;
            selectedPreset.SaveConfig();
        };
        regenerationSec.onValueChanged += (value) => {
            selectedPreset.configBand[6] = value;
            selectedPreset.SaveConfig();
        };
        regenerationMin.onValueChanged += (value) => {
            selectedPreset.configBand[7] = value;
            selectedPreset.SaveConfig();
        };
        regenerationValue.onValueChanged += (value) => {
            selectedPreset.configBand[8] = value;
            selectedPreset.SaveConfig();
        };
        bleedingSec.onValueChanged += (value) => {
            selectedPreset.configBand[9] = value;
            selectedPreset.SaveConfig();
        };
        bleedingMin.onValueChanged += (value) => {
            selectedPreset.configBand[10] = value;
            selectedPreset.SaveConfig();
        };
        bleedingValue.onValueChanged += (value) => {
            selectedPreset.configBand[11] = value;
            selectedPreset.SaveConfig();
        };
        brightLED.onValueChanged += (value) => {
            selectedPreset.configBand[12] = value;
            selectedPreset.SaveConfig();
        };
        warmupTime.onValueChanged += (value) => {
            selectedPreset.configBand[13] = value;
            selectedPreset.SaveConfig();
        };
        backLight.onValueChanged += (value) => {
            selectedPreset.configBand[14] = value;
            selectedPreset.SaveConfig();
        };
        disconnectAfterDeath.onValueChanged += (value) => {
            selectedPreset.configBand[15] = value;
            selectedPreset.SaveConfig();
        };
        indicateInversion.onValueChanged += (value) => {
            selectedPreset.configBand[16] = value;
            selectedPreset.SaveConfig();    
        };
        friendlyFire.onValueChanged += (value) => {
            selectedPreset.configBand[17] = value;
            selectedPreset.SaveConfig();
        };
        vibro.onValueChanged += (value) => {
            selectedPreset.configBand[18] = value;
            selectedPreset.SaveConfig();
        };
        // Slot 24 sits out of order among its neighbours; keep this index equal to the one read in
        // SelectPreset.
        vibroZonality.onValueChanged += (value) => {
            selectedPreset.configBand[24] = value;
            selectedPreset.SaveConfig();
        };
        delayAfterPause.onValueChanged += (value) => {
            selectedPreset.configBand[19] = value;
            selectedPreset.SaveConfig();
        };
        maxCountTaggers.onValueChanged += (value) => {
            selectedPreset.configBand[20] = value;
            selectedPreset.SaveConfig();
        };
        immunity.onValueChanged += (value) => {
            selectedPreset.configBand[21] = value;
            selectedPreset.SaveConfig();
        };
        shock.onValueChanged += (value) => {
            selectedPreset.configBand[22] = value;
            selectedPreset.SaveConfig();
        };
        // Writes the delay into slot 23; the timer stepper below replaces it with 61 when the
        // timer is switched off.
        DelayBackLightAfterDeath.onValueChanged += (value) => {
            selectedPreset.configBand[23] = value;
            selectedPreset.SaveConfig();
        };
        // Mirrors the life toggle for slot 23: 1 copies the delay field's number in, anything else
        // stores 61. For example, with the field showing 10, off then on gives 61, then 10.
        timerBackLightEnable.onValueChanged += (value) => {
            if (value == 1) {
                DelayBackLightAfterDeath.SetInteractive(true);
                selectedPreset.configBand[23] = DelayBackLightAfterDeath.Value;
                selectedPreset.SaveConfig();
            }
            else {
                selectedPreset.configBand[23] = 61;
                selectedPreset.SaveConfig();
                DelayBackLightAfterDeath.SetInteractive(false);
            }
        };
        restoreClips.onValueChanged += (value) => {
            selectedPreset.configBand[25] = value;
            selectedPreset.SaveConfig();
        };
    }

    /// <summary>
    /// Int fields are cleared through the first InputField found on the widget or its children,
    /// while stepper and toggle widgets go through their own RemoveEvents.
    /// </summary>
    private void DeleteEvents() {
        health.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        life.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        lifeToggle.RemoveEvents();

        armor.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        armorChance.RemoveEvents();
        autoRespawnSec.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        autoRespawnMin.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        regenerationSec.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        regenerationMin.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        regenerationValue.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        bleedingSec.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        bleedingMin.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        bleedingValue.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        brightLED.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        backLight.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        warmupTime.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        disconnectAfterDeath.RemoveEvents();
        indicateInversion.RemoveEvents();
        friendlyFire.RemoveEvents();
        vibro.RemoveEvents();
        vibroZonality.RemoveEvents();
        delayAfterPause.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        maxCountTaggers.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        immunity.RemoveEvents();
        shock.RemoveEvents();
        DelayBackLightAfterDeath.gameObject.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();
        timerBackLightEnable.RemoveEvents();
    }
}
