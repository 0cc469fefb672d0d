using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the display settings across restarts, fills the display controls with them and applies
/// them to the displays.
/// </summary>
public class MonitorSettingsHandler : MonoBehaviour
{
    public static MonitorSettingsHandler instance;

    private const string SETTINGS_FILE_NAME = "displaySettings.json";

    [SerializeField] private MainDisplaySettings mainDisplaySettings;
    [SerializeField] private ToggleDisplay toggleDisplay;
    [SerializeField] private Transform displayPickersContainer;
    [SerializeField] private DisplayPicker displayPickerPrefab;

    private readonly List<DisplayPicker> displayPickers = new List<DisplayPicker>();

    /// <summary>
    /// The settings in use; the display controls edit this object and then call
    /// SetSettingsOnDisplays.
    /// </summary>
    public UserDisplaysSettings userDisplaysSettings { get; private set; }

    /// <summary>
    /// The display picked as the additional one, or null when there is no such display.
    /// </summary>
    public Display additionalDisplay { get; private set; }

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;

        // Loaded here so the settings exist before any control can change them.
        userDisplaysSettings = LoadSettings();
    }

    private void Start()
    {
        SetSettingsOnDisplays();

        toggleDisplay.SetSettings(userDisplaysSettings);
        mainDisplaySettings.SetSettings(userDisplaysSettings.mainDisplay, GetResolutionOptions());
    }

    /// <summary>
    /// Applies the settings to the displays, saves them and recolors the display tiles.
    /// </summary>
    public void SetSettingsOnDisplays()
    {
        UserDisplaySettings main = userDisplaysSettings.mainDisplay;
        Screen.SetResolution(main.resolution[0], main.resolution[1], main.fullScreen == 1);

        additionalDisplay = FindAdditionalDisplay();
        // An activated display stays active until the program quits.
        if (additionalDisplay != null && userDisplaysSettings.activeSecondScreen)
        {
            additionalDisplay.Activate();
        }

        Saver.Saver.SaveSingle(SETTINGS_FILE_NAME, userDisplaysSettings);

        UpdateDisplayPickers();
    }

    /// <summary>
    /// Display numbers count from 1; the main display (1) cannot be the additional one.
    /// </summary>
    private Display FindAdditionalDisplay()
    {
        Display[] displays = Display.displays;
        int index = (userDisplaysSettings.additionalDisplay?.number ?? 0) - 1;
        if (index < 1 || index >= displays.Length)
        {
            return null;
        }
        return displays[index];
    }

    /// <summary>
    /// One tile per display, numbered from 1; the tile of the additional display is shown picked.
    /// </summary>
    private void UpdateDisplayPickers()
    {
        Display[] displays = Display.displays;

        while (displayPickers.Count > displays.Length)
        {
            Destroy(displayPickers[displayPickers.Count - 1].gameObject);
            displayPickers.RemoveAt(displayPickers.Count - 1);
        }
        while (displayPickers.Count < displays.Length)
        {
            displayPickers.Add(Instantiate(displayPickerPrefab, displayPickersContainer));
        }

        for (int i = 0; i < displays.Length; i++)
        {
            int number = i + 1;
            bool isMain = i == 0;
            bool isPicked = !isMain && number == userDisplaysSettings.additionalDisplay.number;
            displayPickers[i].Init(displays[i], number, isMain, isPicked);
        }
    }

    /// <summary>
    /// The main display's resolutions, each once, as {width, height}.
    /// </summary>
    private static List<int[]> GetResolutionOptions()
    {
        List<int[]> options = new List<int[]>();
        foreach (Resolution resolution in Screen.resolutions)
        {
            bool known = false;
            foreach (int[] option in options)
            {
                if (option[0] == resolution.width && option[1] == resolution.height)
                {
                    known = true;
                    break;
                }
            }
            if (!known)
            {
                options.Add(new[] { resolution.width, resolution.height });
            }
        }
        return options;
    }

    #region Saving

    /// <summary>
    /// A missing or unreadable file, or a missing part of it, gives the defaults; so does the
    /// additional display when there is only one display.
    /// </summary>
    private static UserDisplaysSettings LoadSettings()
    {
        UserDisplaysSettings defaults = CreateDefaultSettings();
        UserDisplaysSettings settings = null;
        try
        {
            settings = Saver.Saver.LoadSingle<UserDisplaysSettings>(SETTINGS_FILE_NAME, false);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Display settings not read: " + e.Message);
        }

        if (settings == null)
        {
            return defaults;
        }
        if (!HasResolution(settings.mainDisplay))
        {
            settings.mainDisplay = defaults.mainDisplay;
        }
        if (!HasResolution(settings.additionalDisplay) || defaults.additionalDisplay == null)
        {
            settings.additionalDisplay = defaults.additionalDisplay;
        }
        return settings;
    }

    private static bool HasResolution(UserDisplaySettings settings)
    {
        return settings != null && settings.resolution != null && settings.resolution.Length >= 2
            && settings.resolution[0] > 0 && settings.resolution[1] > 0;
    }

    /// <summary>
    /// The main display full screen at its current resolution; display 2 as the additional one,
    /// with the second screen off. With one display there are no additional display settings.
    /// </summary>
    private static UserDisplaysSettings CreateDefaultSettings()
    {
        Resolution current = Screen.currentResolution;
        Display[] displays = Display.displays;

        UserDisplaysSettings settings = new UserDisplaysSettings();
        settings.activeSecondScreen = false;

        settings.mainDisplay.resolution = new[] { current.width, current.height };
        settings.mainDisplay.fullScreen = 1;
        settings.mainDisplay.number = 1;

        if (displays.Length < 2)
        {
            settings.additionalDisplay = null;
            return settings;
        }
        settings.additionalDisplay.resolution = new[] { displays[1].systemWidth, displays[1].systemHeight };
        settings.additionalDisplay.fullScreen = 1;
        settings.additionalDisplay.number = 2;
        return settings;
    }

    #endregion
}
