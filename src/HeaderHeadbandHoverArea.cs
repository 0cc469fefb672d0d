/*
 * Reports pointer enter and exit over a UI region. It keeps a public InArea flag that
 * HeaderHeadband reads to block hiding, and raises the onArea and onExitArea callbacks.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class HeaderHeadbandHoverArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Action onArea { get; set; }
    public Action onExitArea { get; set; }

    public bool InArea = false;

    public void OnPointerEnter(PointerEventData eventData)
    {
        InArea = true;

        onArea?.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        InArea = false;

        onExitArea?.Invoke();
    }
}
