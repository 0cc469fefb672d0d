/*
 * Binds a set of preset editing controls to one PresetConfiguration's configTag array.
 * SelectPreset copies slots into the controls and sets which groups can be edited. AddEvents, run
 * once from Start, attaches a handler to each control that writes the new value back into the same
 * slot of the currently selected preset and saves it at once. Both methods share selectedPreset
 * and a fixed slot layout, so a control's slot index must match in both places. Volume and weapon
 * type are converted in both directions, and slot 19 holds either a semi-auto mode or a shot
 * count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using Parameters;

public class PresetConfigurationManagerTager : MonoBehaviour
{
    /// <summary>
    /// These groups are locked as a whole when a default preset is shown.
    /// </summary>
    [SerializeField] private List<CanvasGroup> canvasSettings;

    [SerializeField] private Dropdown typeDropdown;

    /// <summary>
    /// Each control exposes Value and an int onValueChanged event, which is all this class relies
    /// on.
    /// </summary>
    [SerializeField] private DropdownParameter damage;
    [SerializeField] private InputFieldStepper shotPower;
    [SerializeField] private LocalizedStringStepper shotColor;

    [SerializeField] private LocalizedStringStepper smartLighting;

    [SerializeField] private LocalizedStringStepper overHeat;
    [SerializeField] private InputFieldIntParameter maxTemperature;
    [SerializeField] private InputFieldIntParameter minTemperature;
    [SerializeField] private InputFieldIntParameter brightLighting;

    [SerializeField] private LocalizedStringStepper hitSensor;

    [SerializeField] private InputFieldIntParameter delayCrashed;
    [SerializeField] private InputFieldIntParameter delayDisconnect;
    [SerializeField] private InputFieldIntParameter fireRate;

    [SerializeField][Space(25)] private DropdownParameter weaponType;
    [SerializeField] private InputFieldIntParameter volume;
    [SerializeField] private InputFieldIntParameter ammoCount;
    [SerializeField] private InputFieldIntParameter bulletCount;

    [SerializeField] private LocalizedStringStepper vibro;

    [SerializeField] private LocalizedStringStepper friendlyHit;

    [SerializeField] private LocalizedStringStepper secondHand;

    [SerializeField] private LocalizedStringStepper semi_auto_realistic;

    [SerializeField] private LocalizedStringStepper semi_auto;
    [SerializeField] private InputFieldIntParameter semi_shots;

    [SerializeField][Space(25)] private LocalizedStringStepper startReload;
    [SerializeField] private LocalizedStringStepper autoReload;
    [SerializeField] private LocalizedStringStepper realisticReload;
    [SerializeField] private InputFieldIntParameter reloadTime;

    /// <summary>
    /// Set by SelectPreset and read by every handler, so edits always go to the preset that was
    /// selected last.
    /// </summary>
    private PresetConfiguration selectedPreset;

    void Start()
    {
        AddEvents();
    }


    /// <summary>
    /// Default presets are read-only, except that complect presets keep the type dropdown usable.
    /// User presets are fully editable.
    /// </summary>
    public void SelectPreset(PresetConfiguration preset)
    {
        selectedPreset = preset;

        if (selectedPreset.defaultPreset)
        {
            for (int i = 0; i < canvasSettings.Count; i++)
            {
                canvasSettings[i].interactable = false;
            }
            if (selectedPreset.complectPreset)
            {
                typeDropdown.interactable = true;

            }
            else
            {
                typeDropdown.interactable = false;
            }
        }
        else
        {
            for (int i = 0; i < canvasSettings.Count; i++)
            {
                canvasSettings[i].interactable = true;
            }
            typeDropdown.interactable = true;
        }


        // The slot layout used here and in AddEvents is: 0-10 for the first group, 11-18 for the
        // weapon settings, 19 for the semi-auto pair, 21-24 for reloading and 25 for the hit
        // sensor.
        damage.Value = preset.configTag[0];
        shotPower.Value = preset.configTag[1];
        shotColor.Value = preset.configTag[2];

        smartLighting.Value = preset.configTag[3];

        overHeat.Value = preset.configTag[4];
        maxTemperature.Value = preset.configTag[5];
        minTemperature.Value = preset.configTag[6];
        brightLighting.Value = preset.configTag[7];

        delayCrashed.Value = preset.configTag[8];
        delayDisconnect.Value = preset.configTag[9];
        fireRate.Value = preset.configTag[10];

        hitSensor.Value = preset.configTag[25];

        // Slot 11 stores a weapon type code, but the dropdown works with a list index. The code is
        // converted here and mapped back through WeaponSprites.instance.weaponsTypes in the
        // handler.
        weaponType.Value = WeaponSprites.GetIndexByType(preset.configTag[11]);
        // Slot 12 is stored inverted against 10: a stored 3 shows as 7, and the handler turns a
        // shown 7 back into 3.
        volume.Value = 10 - preset.configTag[12];
        ammoCount.Value = preset.configTag[13];
        bulletCount.Value = preset.configTag[14];

        vibro.Value = preset.configTag[15];

        friendlyHit.Value = preset.configTag[16];

        secondHand.Value = preset.configTag[17];

        semi_auto_realistic.Value = preset.configTag[18];

        // Values 0 and 1 are plain modes with the shot count locked. Any value of 2 or more is a
        // shot count, so a stored 5 shows mode 2 with semi_shots unlocked and set to 5.
        if (preset.configTag[19] < 2)
        {
            semi_shots.SetInteractive(false);
            semi_auto.Value = preset.configTag[19];
        }
        else
        {
            semi_shots.SetInteractive(true);
            semi_shots.Value = preset.configTag[19];
            semi_auto.Value = 2;
        }

        startReload.Value = preset.configTag[21];
        autoReload.Value = preset.configTag[22];
        realisticReload.Value = preset.configTag[23];
        reloadTime.Value = preset.configTag[24];
    }

    /// <summary>
    /// A handler reads selectedPreset when it fires, so a preset has to be selected before any
    /// control changes. Each handler saves the whole preset immediately, so every single change is
    /// persisted.
    /// </summary>
    private void AddEvents()
    {
        damage.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[0] = value;
            selectedPreset.SaveConfig();
        };
        shotPower.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[1] = value;
            selectedPreset.SaveConfig();
        };
        // Convert.ToInt32 on an int returns the same value, so these handlers store the control
        // value unchanged.
        shotColor.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[2] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

        smartLighting.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[3] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

        overHeat.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[4] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

        // Slot 25 is the highest index written, so configTag needs at least 26 entries, the size
        // CheckRelevancePresets pads to.
        hitSensor.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[25] = value;
            selectedPreset.SaveConfig();
        };

        maxTemperature.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[5] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        minTemperature.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[6] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        brightLighting.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[7] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        delayCrashed.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[8] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        delayDisconnect.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[9] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        fireRate.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[10] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        // value is a dropdown index. The slot gets the type code at that index, which reverses
        // GetIndexByType in SelectPreset.
        weaponType.onValueChanged += (int value) =>
        {
            int type = WeaponSprites.instance.weaponsTypes[value];
            selectedPreset.configTag[11] = type;
            selectedPreset.SaveConfig();

        };
        volume.onValueChanged += (int value) =>
        {
            // Uses the same inversion as SelectPreset, so a shown 0 stores 10.
            selectedPreset.configTag[12] = 10 - System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        ammoCount.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[13] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        bulletCount.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[14] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

        vibro.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[15] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

        friendlyHit.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[16] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

        secondHand.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[17] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

        semi_auto_realistic.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[18] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

        // Modes 0 and 1 are stored directly. Mode 2 keeps a stored shot count in slot 19 and
        // otherwise stores 2, and values outside 0-2 change nothing but still save.
        semi_auto.onValueChanged += (int value) =>
        {
            if (System.Convert.ToInt32(value) >= 0 && System.Convert.ToInt32(value) < 2)
            {
                selectedPreset.configTag[19] = System.Convert.ToInt32(value);
                semi_shots.SetInteractive(false);
            }
            else if (System.Convert.ToInt32(value) == 2)
            {
                semi_shots.SetInteractive(true);
                if (selectedPreset.configTag[19] < 2)
                    selectedPreset.configTag[19] = System.Convert.ToInt32(value);
            }

            selectedPreset.SaveConfig();
        };
        // The count replaces the mode value in slot 19, and SelectPreset later reads any value of
        // 2 or more as a count.
        semi_shots.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[19] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

        // No control here writes slot 20; the reload settings occupy slots 21-24.
        startReload.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[21] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        autoReload.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[22] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        realisticReload.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[23] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };
        reloadTime.onValueChanged += (int value) =>
        {
            selectedPreset.configTag[24] = System.Convert.ToInt32(value);
            selectedPreset.SaveConfig();
        };

    }
}
