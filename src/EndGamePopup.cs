/*
 * Spawns a popup prefab under the main canvas, gives it a team name and color, fades it in and
 * then out, and finally destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class EndGamePopup : MonoBehaviour
{
    [SerializeField] GameObject[] popups;
    [SerializeField] Color teamColor;
    [SerializeField] Canvas mainCanvas;
    [SerializeField] string teamName;
    [SerializeField] float popupTime;
    private GameObject currentPopup;

    void ShowPopup(int popupIndex, Color teamColor, string teamName)
    {
        currentPopup = Instantiate(popups[popupIndex], mainCanvas.transform);
        Popup popup = currentPopup.GetComponent<Popup>();
        var popupCanvasGroup = currentPopup.GetComponent<CanvasGroup>();
        popup.SetText(teamName);
        popup.SetTeamColor(teamColor);
        // A zero-length fade snaps the alpha to 0, so the fade-in starts from invisible.
        popupCanvasGroup.DOFade(0f, 0f);
        // Each half of the animation takes popupTime / 2; a popupTime of 2 gives 1 second in and 1
        // second out.
        popupCanvasGroup.DOFade(1f, popupTime / 2)
            .SetEase(Ease.InOutQuart)
            .OnComplete(() =>
            {
                popupCanvasGroup.DOFade(0f, popupTime / 2)
                    .SetEase(Ease.InOutQuart)
                    .OnComplete(() =>
                    {
                        // Reads the currentPopup field when the fade-out ends, not the object
                        // created by this particular call.
                        Destroy(currentPopup);
                    });
            });
    }
}
