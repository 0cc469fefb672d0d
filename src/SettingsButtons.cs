/*
 * Buttons grouped by layer through the static OnPressed event, so that one screen per layer is
 * shown. A click marks the button as active and broadcasts its layer. Every enabled button on that
 * layer then reacts. The pressed button shows its screen and active color and clears its flag. The
 * others hide their screens and take the inactive color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsButtons : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    [SerializeField] private GameObject screenToEnable;
    [SerializeField] private int layer;
    [SerializeField] private Color buttonOnActiveColor;
    [SerializeField] private Color buttonOnInactiveColor;
    [SerializeField] private Image buttonSprite;

    private bool activity;

    public static Action<int> OnPressed;

    private void OnEnable()
    {
        // Only enabled buttons are subscribed, so disabled ones keep their screen state through
        // broadcasts.
        OnPressed += ResetActivity;
    }

    private void OnDisable()
    {
        OnPressed -= ResetActivity;
    }

    public void SetScreenToEnable(GameObject screenToEnable)
    {
        this.screenToEnable = screenToEnable;
    }

    private void ResetActivity(int layer)
    {
        if (layer == this.layer)
        {
            if (activity)
            {
                screenToEnable.SetActive(true);
                activity = false;

                if (buttonSprite != null)
                    buttonSprite.color = buttonOnActiveColor;
            }
            else
            {
                screenToEnable.SetActive(false);

                if (buttonSprite != null)
                    buttonSprite.color = buttonOnInactiveColor;
            }
        }
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The flag is set before the broadcast, so this button sees itself as the pressed one in
        // its own handler.
        activity = true;
        OnPressed?.Invoke(layer);
    }

    /// <summary>
    /// Check makes the same selection as a click, for use from code.
    /// </summary>
    public void Check()
    {
        activity = true;
        OnPressed?.Invoke(layer);
    }
}
