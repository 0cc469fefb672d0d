/*
 * Slides the left and right border rects on hover. Pointer enter uses DOTween to move them over
 * 0.3 seconds to the local positions of lbp1 and rbp1, and pointer exit moves them back to lbp and
 * rbp. The target positions are read from the marker rects on each event, so moving a marker
 * changes where later tweens end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonAnimation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private RectTransform borderLeft, borderRight, lbp1, lbp, rbp1, rbp;
    public void OnPointerEnter(PointerEventData eventData)
    {
        hover_animation();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        exit_hover_animation();
    }

    void hover_animation()
    {
        borderLeft.DOLocalMove(lbp1.localPosition, 0.3f);
        borderRight.DOLocalMove(rbp1.localPosition, 0.3f);
    }

    void exit_hover_animation()
    {
        borderLeft.DOLocalMove(lbp.localPosition, 0.3f);
        borderRight.DOLocalMove(rbp.localPosition, 0.3f);
    }
}
