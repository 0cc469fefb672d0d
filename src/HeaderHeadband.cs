/*
 * Animates the header headband icon and drives its info popup. Show and Hide run DOTween rotations
 * and a fade on the border and the headband images. A ShowFlag guard keeps each animation from
 * restarting while it is already in that state. Hover state comes from two sources: the
 * component's own pointer events and a separate HeaderHeadbandHoverArea, whose events are
 * subscribed in Start. Both sources scale the icon and show or hide the HeaderHeadbandInfo panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class HeaderHeadband : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image headbandImage;
    [SerializeField] private Image borderImage;
    [SerializeField] private HeaderHeadbandInfo headbandInfo;

    [SerializeField] private HeaderHeadbandHoverArea headerHeadbandHoverArea;

    [SerializeField] private float rotateTimeBorder = 3f;
    [SerializeField] private float fadeTimeBorder = 3f;
    [SerializeField] private float rotateTimeHeadband = 3f;

    [SerializeField] private Ease easeShow = Ease.Flash;
    [SerializeField] private Ease easeHide = Ease.Flash;
    [SerializeField] private Ease easeHeadband = Ease.InBack;

    /// <summary>
    /// True between a Show and the next accepted Hide. It makes repeated calls to either method do
    /// nothing.
    /// </summary>
    private bool ShowFlag = false;

    private void Start()
    {
        InitArea();
    }

    void InitArea()
    {
        headerHeadbandHoverArea.onArea += Hover;
        headerHeadbandHoverArea.onExitArea += UnHover;
    }


    public void Show()
    {
        if (ShowFlag) return;

        // FastBeyond360 spins the full angle instead of the shortest path, so the border turns a
        // full circle on Y and Z while fading in.
        borderImage.transform.DORotate(new Vector3(0, 360, 360), rotateTimeBorder, RotateMode.FastBeyond360).SetEase(easeShow);
        borderImage.DOFade(1f, fadeTimeBorder);
        headbandImage.transform.DORotate(new Vector3(0, 360, 0), rotateTimeHeadband, RotateMode.FastBeyond360).SetEase(easeHeadband);
        ShowFlag = true;
    }

    public void Hide()
    {
        // Hide is also ignored while the pointer is inside the hover area, so the border stays
        // visible during hover.
        if (!ShowFlag || headerHeadbandHoverArea.InArea) return;

        // A Z target of 720 against the 360 left by Show gives the border one more full Z turn as
        // it fades out.
        borderImage.transform.DORotate(new Vector3(0, 360, 720), rotateTimeBorder, RotateMode.FastBeyond360).SetEase(easeHide);
        borderImage.DOFade(0f, fadeTimeBorder);
        headbandImage.transform.DORotate(new Vector3(0, 360, 0), rotateTimeHeadband, RotateMode.FastBeyond360).SetEase(easeHeadband);
        ShowFlag = false;
    }

    /// <summary>
    /// Called from both the hover area and this component's own pointer events. Overlapping enters
    /// therefore just restart the same scale tween toward 1.2.
    /// </summary>
    void Hover()
    {
        headbandImage.transform.DOScale(1.2f, 0.5f);
        headbandInfo.Show();
    }

    void UnHover()
    {
        headbandImage.transform.DOScale(1f, 0.5f);
        headbandInfo.Hide();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UnHover();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Hover();
    }
}
