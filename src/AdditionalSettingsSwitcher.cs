/*
 * Shows the control-point settings panel by toggling its CanvasGroup. ShowControlPoint first
 * clears through HideAll, which switches off only that same control-point canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdditionalSettingsSwitcher : MonoBehaviour
{
    [SerializeField] private CanvasGroup controlPointCanvas;
    [SerializeField] private CanvasGroup updateCanvas;

    public void HideAll()
    {
        controlPointCanvas.AlphaAndRaycastAndInteractiveToggle(false);
    }

    public void ShowControlPoint()
    {
        HideAll();
        controlPointCanvas.AlphaAndRaycastAndInteractiveToggle(true);
    }
}
