/*
 * Slides a low-level settings panel in and out with DOTween when a button is clicked. It fades a
 * CanvasGroup out while the panel is open. toggleLowLevelSettings tracks which way the next click
 * goes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RadiobaseMenuSwitcher : MonoBehaviour
{
    [SerializeField] private float timeToShow = 1f;
    [SerializeField] private float timeToHide = 1f;
    [SerializeField] private Button showLowSettingsButton;
    [SerializeField] private CanvasGroup buttonFade;
    bool toggleLowLevelSettings = false;

    [SerializeField] private RectTransform lowLevelSettingsContainer;
    [SerializeField] private Image imageToRotate;

    private void Start()
    {
        showLowSettingsButton.onClick.AddListener(() =>
        {
            if(toggleLowLevelSettings)
            {
                HideLowLevelSettings();
            }
            else
            {
                ShowLowLevelSettings();
            }

            // The flag flips only after the tween has started, so it always describes the state
            // just requested.
            toggleLowLevelSettings = !toggleLowLevelSettings;
        });

    }

    void ShowLowLevelSettings()
    {
        lowLevelSettingsContainer.DOLocalMoveX(-13, timeToShow);

        buttonFade.DOFade(0f, timeToShow);
    }

    void HideLowLevelSettings()
    {

        // The hidden X is the panel width plus 13, mirroring the shown X of -13. For a width of
        // 300, the panel moves to 313.
        lowLevelSettingsContainer.DOLocalMoveX(lowLevelSettingsContainer.rect.width + 13f, timeToHide);

        buttonFade.DOFade(1f, timeToHide);
    }

    public void ConnectRadiobase()
    {

    }

    public void DisconnectRadiobase()
    {

    }
}
