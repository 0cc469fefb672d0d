/*
 * Binds a resolution dropdown and a fullscreen stepper to a UserDisplaySettings object and applies
 * each change through MonitorSettingsHandler. SetSettings swaps in new options and settings with
 * listeners detached, selects the entry matching the stored resolution and sets the fullscreen
 * value, then reattaches the listeners.
 */
using Parameters;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainDisplaySettings : MonoBehaviour
{
    [SerializeField] private Dropdown resolutionDropdown;
    [SerializeField] private List<int[]> dropDownOptions;

    [SerializeField] private Dropdown graphicDropdown;

    #region Screen

    [SerializeField] private LocalizedStringStepper fullScreen;

    #endregion
    private UserDisplaySettings userDisplaySettings;
    [SerializeField] private MonitorSettingsHandler monitorSettings;
    void Start()
    {
        AddListeners();
    }

    public void SetSettings(UserDisplaySettings settings, List<int[]> options)
    {
        // Detaching first stops the dropdown and stepper updates below from writing back into the
        // settings and reapplying them.
        RemoveListeners();

        SetDropdownParams(options);
        userDisplaySettings = settings;

        PickDropdown();

        PickFullScreenParams();

        AddListeners();
    }

    #region Listeners

    private void AddListeners()
    {
        resolutionDropdown.onValueChanged.AddListener((index) => 
        {
            // A resolution appended by PickDropdown also has an entry at the end of
            // dropDownOptions.
            userDisplaySettings.resolution = dropDownOptions[index];
            MonitorSettingsHandler.instance.SetSettingsOnDisplays();
        });

        fullScreen.onValueChanged += (flag) => 
        {
            // The flag is stored as an integer, true becoming 1 and false 0.
            userDisplaySettings.fullScreen = Convert.ToInt32(flag);
            MonitorSettingsHandler.instance.SetSettingsOnDisplays();
        };
    }
    private void RemoveListeners()
    {
        resolutionDropdown.onValueChanged.RemoveAllListeners();
        fullScreen.RemoveEvents();
    }

    #endregion




    public void SetDropdownParams(List<int[]> value)
    {
        // A null list leaves the previous options and labels in place.
        if (value == null)
            return;

        dropDownOptions = value;
        resolutionDropdown.ClearOptions();
        List<Dropdown.OptionData> dropDownOptionsDescription = new List<Dropdown.OptionData>();
        for (int i = 0; i < value.Count; i++)
        {
            // Each entry is read as width then height, so 1920 and 1080 show as 1920 X 1080.
            dropDownOptionsDescription.Add(
                new Dropdown.OptionData(value[i][0].ToString() + " X " + value[i][1].ToString()));
        }
        resolutionDropdown.AddOptions(dropDownOptionsDescription);
    }

    private void PickDropdown()
    {
        for (int i = 0; i < dropDownOptions.Count; i++)
        {
            var res = dropDownOptions[i];

            if (res[0] == userDisplaySettings.resolution[0] &&
                res[1] == userDisplaySettings.resolution[1])
            {
                resolutionDropdown.value = i;
                return;
            }
        }
        // No option matched, so the stored resolution is appended; with options 1920x1080 and
        // 1280x720 and a stored 1600x900, it becomes index 2 and is selected.
        var optionsCurr = new List<Dropdown.OptionData>();
        optionsCurr.Add(new Dropdown.OptionData(userDisplaySettings.resolution[0].ToString() 
                                                + " X " + userDisplaySettings.resolution[1].ToString()));
        resolutionDropdown.AddOptions(optionsCurr);
        // A new list is made so appending does not change the list passed in, and the array is
        // cloned so later edits to the settings' resolution do not alter the option.
        dropDownOptions = new List<int[]>(dropDownOptions);
        dropDownOptions.Add((int[])userDisplaySettings.resolution.Clone());
        resolutionDropdown.value = resolutionDropdown.options.Count-1;
    }

    private void PickFullScreenParams()
    {
        fullScreen.Value = userDisplaySettings.fullScreen;
    }

}
