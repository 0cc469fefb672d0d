/*
 * Switches the headband configuration screen between three mutually exclusive CanvasGroup panels:
 * default, additional and update. Start opens the default panel. The update panel is optional and
 * null-checked throughout, and listeners on onUpdateOpen hear about it opening.
 */
using System;
using UnityEngine;

public class HeadBandCofigurationSwitcher : MonoBehaviour
{
    [SerializeField] private CanvasGroup defaultSettings;
    [SerializeField] private CanvasGroup additionalSettings;
    [SerializeField] private CanvasGroup updateSettings;

    public Action onUpdateOpen;

    private void Start()
    {
        ShowDefault();
    }

    public void ShowDefault()
    {
        defaultSettings.AlphaAndRaycastAndInteractiveToggle(true);
        additionalSettings.AlphaAndRaycastAndInteractiveToggle(false);

        // The update panel may be left unassigned in the inspector, so every method checks it
        // before touching it.
        if(updateSettings)
            updateSettings.AlphaAndRaycastAndInteractiveToggle(false);
    }

    public void ShowAdditional()
    {
        defaultSettings.AlphaAndRaycastAndInteractiveToggle(false);

        if (updateSettings)
            updateSettings.AlphaAndRaycastAndInteractiveToggle(false);

        additionalSettings.AlphaAndRaycastAndInteractiveToggle(true);
    }

    public void ShowUpdateSettings()
    {
        defaultSettings.AlphaAndRaycastAndInteractiveToggle(false);
        additionalSettings.AlphaAndRaycastAndInteractiveToggle(false);

        if (updateSettings)
        {
            updateSettings.AlphaAndRaycastAndInteractiveToggle(true);

            // onUpdateOpen fires only when the update panel exists and has just been shown.
            // Without that panel, ShowUpdateSettings only hides the other two.
            onUpdateOpen?.Invoke();
        }
    }
}
