/*
 * Progress panel for firmware updates. Show resets the fill to zero and makes the canvas group
 * visible and interactive, and Hide reverses that. Fill and SetMessage update the image and the
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateLoadBar : MonoBehaviour
{
    [SerializeField] CanvasGroup thisCanvas = null;
    [SerializeField] Image loadImage = null;
    [SerializeField] Text loadMessage = null;


    public void Show()
    {
        Fill(0);
        thisCanvas.AlphaAndRaycastAndInteractiveToggle(true);
    }

    public void Hide()
    {
        thisCanvas.AlphaAndRaycastAndInteractiveToggle(false);
    }

    /// <summary>
    /// Image.fillAmount is a fraction clamped to 0–1, so 1 means a full bar.
    /// </summary>
    public void Fill(float value)
    {
        loadImage.fillAmount = value;
    }

    public void SetMessage(string value)
    {
        loadMessage.text = value;
    }
}
