/*
 * Drop-down panel that fades an options CanvasGroup in and out and flips the arrow horizontally to
 * match. The host button and the arrow both toggle the panel based on whether its object is
 * active. The panel's own button only closes it. Hiding deactivates the object only after the
 * fade, through a coroutine.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class OptionsDropdown : MonoBehaviour
{
    [SerializeField] private CanvasGroup optionsField;
    [SerializeField] private Button arrow;
    [SerializeField] private float tweenTime = 0.5f;

    private void Start()
    {
        // The panel is activated just long enough to toggle its group on, then deactivated. It
        // therefore starts closed but with full alpha settings.
        optionsField.gameObject.SetActive(true);
        optionsField.AlphaAndRaycastAndInteractiveToggle(true);
        optionsField.gameObject.SetActive(false);

        var sourceButton = gameObject.GetComponent<Button>();
        var showingButton = optionsField.GetComponent<Button>();

        sourceButton.onClick.AddListener(() =>
        {
            // During a fade-out the object is still active, so a click then counts as open and
            // calls HideOptions again.
            if (optionsField.gameObject.activeInHierarchy)
            {
                HideOptions();
            }
            else
            {
                ShowOptions();
            }
        });
        arrow.onClick.AddListener(() =>
        {
            if (optionsField.gameObject.activeInHierarchy)
            {
                HideOptions();
            }
            else
            {
                ShowOptions();
            }
        });
        showingButton.onClick.AddListener(() =>
        {
            HideOptions();
        });
    }

    private void HideOptions()
    {
        optionsField.DOFade(0, tweenTime);

        arrow.transform.DOScaleX(1, tweenTime);

        // The wait matches the fade time, so the object is switched off only after it has fully
        // faded.
        StartCoroutine(DeactivateWithDelay(tweenTime));
    }

    private IEnumerator DeactivateWithDelay(float time)
    {
        yield return new WaitForSeconds(time);
        optionsField.gameObject.SetActive(false);
    }

    private void ShowOptions()
    {
        // The object must be active before the fade, or the fade-in would not be visible.
        optionsField.gameObject.SetActive(true);

        arrow.transform.DOScaleX(-1, tweenTime);

        optionsField.DOFade(1, tweenTime);
    }
}
