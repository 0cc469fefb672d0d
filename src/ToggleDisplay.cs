/*
 * Singleton behind the second-screen toggle. SetSettings stores a UserDisplaysSettings object and
 * sets the toggle without raising Toggle. It shows the background only when the second screen is
 * active and a display exists, and tells AdminAdditionalFunctionsAbility whether that display
 * exists. Toggle later writes the new state into that stored object and asks
 * MonitorSettingsHandler to apply it. SetSettings must run before the first toggle, because Toggle
 * uses the stored object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleDisplay : MonoBehaviour
{
    public static ToggleDisplay instance;
    [SerializeField] private GameObject secondScreenBackground;
    [SerializeField] private Toggle fullScreenToggle;
    [SerializeField] private MonitorSettingsHandler monitorSettings;

    private UserDisplaysSettings userDisplaysSettings;

    void Awake()
    {
        if (instance != null) Destroy(instance);
        // The static instance always points to the most recently awakened component.
        instance = this;
    }

    private void Start()
    {

    }

    public void Toggle(bool state)
    {
        // Toggle checks the display on MonitorSettingsHandler.instance. SetSettings instead checks
        // additionalDisplay on the settings object it is given.
        if (MonitorSettingsHandler.instance.additionalDisplay == null)
            secondScreenBackground.SetActive(false);
        else
            secondScreenBackground.SetActive(state);

        userDisplaysSettings.activeSecondScreen = state;

        monitorSettings.SetSettingsOnDisplays();
    }

    private void AddListeners()
    {
        fullScreenToggle.onValueChanged.AddListener(Toggle);
    }

    private void RemoveListeners()
    {
        // This removes every listener added from code on the toggle, not only Toggle.
        fullScreenToggle.onValueChanged.RemoveAllListeners();
    }


    public void SetSettings(UserDisplaysSettings userDisplaysSettings)
    {
        // The listeners are off while isOn is assigned below, so loading settings does not write
        // them back or reapply them.
        RemoveListeners();

        secondScreenBackground.SetActive(userDisplaysSettings.activeSecondScreen && userDisplaysSettings.additionalDisplay != null);
        this.userDisplaysSettings = userDisplaysSettings;
        fullScreenToggle.isOn = userDisplaysSettings.activeSecondScreen;

        AddListeners();

        AdminAdditionalFunctionsAbility.ShowSecondScreen(userDisplaysSettings.additionalDisplay != null);
    }
}
