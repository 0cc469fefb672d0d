/*
 * Keeps a dropdown of presets of one type in step with the preset spawner. Index 0 is always a
 * localized custom entry, and option i maps to currentPresets[i - 1]. PeekPreset, GetUIDByIndex
 * and GetPresetIndexByUID all rely on that mapping. The list is rebuilt on Start and whenever
 * presets are added or deleted, the preset type changes or the language changes.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Parameters;
using UnityEngine;
using UnityEngine.UI;

public class PresetDropdown : MonoBehaviour
{
    [SerializeField] private PresetConfiguration.presetType typePresets;
    [SerializeField] private DropdownParameter dropdownParameter;

    /// <summary>
    /// Receives null for the custom entry, or the preset that was picked.
    /// </summary>
    public Action<PresetConfiguration> onPeek;
    /// <summary>
    /// Mirrors the dropdown options shifted by one; UpdateDropdowns clears and refills both
    /// together.
    /// </summary>
    private List<PresetConfiguration> currentPresets = new List<PresetConfiguration>();

    public List<PresetConfiguration> Presets => currentPresets;

    public DropdownParameter DropdownParameter => dropdownParameter;

    public int Value
    {
        get => dropdownParameter.Value;
        set => dropdownParameter.Value = value;
    }

    private void Start()
    {
        // Both singletons must exist by the time Start runs.
        PresetConfigurationSpawner.instance.onAddOrDelete += UpdateDropdowns;
        PresetConfigurationManager.instance.onChangeType += UpdateDropdowns;
        LocalizationManager.OnLocalizeEvent += UpdateDropdowns;

        AddListeners();
        // A dropdown that starts after the spawner has loaded would otherwise stay empty until the
        // next change.
        UpdateDropdowns();
    }

    private void AddListeners()
    {
        dropdownParameter.onValueChanged += PeekPreset;
    }

    private void RemoveListeners()
    {
        dropdownParameter.onValueChanged -= PeekPreset;
    }

    void PeekPreset(int index)
    {
        if (index == 0)
        {
            onPeek?.Invoke(null);
            return;
        }

        // Indices past the end are ignored without a callback. With 3 presets, index 3 loads
        // currentPresets[2] and index 4 does nothing.
        if (index <= currentPresets.Count)
        {
            PresetConfiguration loadConfig = currentPresets[index - 1];
            onPeek?.Invoke(loadConfig);
        }
    }

    public long GetUIDByIndex(int index)
    {
        //Если Пользовательский или out of range
        if (index == 0)
        {
            return -1;
        }
        else if (index <= currentPresets.Count)
        {
            return currentPresets[index - 1].UID;
        }

        return -1;
    }

    /// <summary>
    /// Returns the dropdown index of the first preset with this uid, which is its list position
    /// plus 1, or 0 (the custom entry) when none matches. A uid found at position 2 gives index 3.
    /// </summary>
    public int GetPresetIndexByUID(long uid)
    {
        for (int i = 0; i < Presets.Count; i++)
        {
            if (Presets[i].UID == uid)
                return i + 1;
        }
        
        return 0;
    }

    void UpdateDropdowns()
    {
        List<PresetConfiguration> presets = PresetConfigurationSpawner.instance.GetAllPresets();

        dropdownParameter.Dropdown.ClearOptions();
        currentPresets.Clear();
        // The custom entry is added first, so presets start at index 1.
        dropdownParameter.Dropdown.options.Add(new Dropdown.OptionData(LocalizationManager.GetTranslation("Presets/Пользовательский")));

        // Works on a reversed copy, which leaves the spawner's list untouched and puts its last
        // preset first.
        List<PresetConfiguration> reversedPresets = new List<PresetConfiguration>();
        reversedPresets.AddRange(presets);
        reversedPresets.Reverse();

        // A type without a case here leaves only the custom entry.
        switch (typePresets)
        {
            case PresetConfiguration.presetType.band:
                UpdateHeadbandPresets(reversedPresets);
                break;
            case PresetConfiguration.presetType.tag:
                UpdateTaggerPresets(reversedPresets);
                break;
            case PresetConfiguration.presetType.additional:
                UpdateAdditionalPresets(reversedPresets);
                break;
        }

        // Ends on index 0, the custom entry. Passing through 1 means the final assignment always
        // differs from the value before it.
        dropdownParameter.Value = 1;
        dropdownParameter.Value = 0;
    }

    private void UpdateHeadbandPresets(List<PresetConfiguration> presets)
    {
        foreach (var preset in presets)
        {
            // The headband list also takes complect presets, whatever their type.
            if (preset.type == PresetConfiguration.presetType.band || preset.complectPreset)
            {
                currentPresets.Add(preset);

                // Default presets are shown through a "Presets/" translation key; other presets
                // show their raw name.
                if (preset.defaultPreset)
                {
                    dropdownParameter.Dropdown.options.Add(new Dropdown.OptionData(
                        LocalizationManager.GetTranslation("Presets/" + preset.name)));
                }
                else
                {
                    dropdownParameter.Dropdown.options.Add(new Dropdown.OptionData(preset.name));
                }
            }
        }
    }

    private void UpdateTaggerPresets(List<PresetConfiguration> presets)
    {
        foreach (var preset in presets)
        {
            if (preset.type == PresetConfiguration.presetType.tag)
            {
                currentPresets.Add(preset);

                if (preset.defaultPreset)
                {
                    dropdownParameter.Dropdown.options.Add(new Dropdown.OptionData(
                        LocalizationManager.GetTranslation("Presets/" + preset.name)));
                }
                else
                {
                    dropdownParameter.Dropdown.options.Add(new Dropdown.OptionData(preset.name));
                }
            }
        }
    }

    private void UpdateAdditionalPresets(List<PresetConfiguration> presets)
    {
        foreach (var preset in presets)
        {
            if (preset.type == PresetConfiguration.presetType.additional)
            {
                currentPresets.Add(preset);

                if (preset.defaultPreset)
                {
                    dropdownParameter.Dropdown.options.Add(new Dropdown.OptionData(
                        LocalizationManager.GetTranslation("Presets/" + preset.name)));
                }
                else
                {
                    dropdownParameter.Dropdown.options.Add(new Dropdown.OptionData(preset.name));
                }
            }
        }
    }

    private void OnDestroy()
    {
        RemoveListeners();

        // Guarded so teardown does not throw when either singleton is already null.
        if (PresetConfigurationSpawner.instance != null)
            PresetConfigurationSpawner.instance.onAddOrDelete -= UpdateDropdowns;
        if (PresetConfigurationManager.instance != null)
            PresetConfigurationManager.instance.onChangeType -= UpdateDropdowns;
        // The event is static, so without this removal it would keep a reference to this destroyed
        // component.
        LocalizationManager.OnLocalizeEvent -= UpdateDropdowns;
    }
}
