/*
 * Limits a vertical ScrollRect's coasting and its overscroll at the ends. Start polls every half
 * second until the scrollbar size drops to 0.9 or below, then stores that size. SpeedLimit takes
 * the normalized scroll position. It stops slow movement and, at or beyond either end, stops the
 * scroll, clamps the position and restores the stored bar size.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectLimitation : MonoBehaviour
{
    private ScrollRect scrollRect;
    private float scrollBarSize;

    public float velocityLimit = 75;

    private IEnumerator Start()
    {
        scrollRect = GetComponent<ScrollRect>();
        while (scrollRect.verticalScrollbar.size > 0.9)
        {
            yield return new WaitForSeconds(0.5f);
        }
        scrollBarSize = scrollRect.verticalScrollbar.size;
    }


    public void SpeedLimit(Vector2 value)
    {
        // With a velocityLimit of 75, a speed of 50 stops at once, while a speed of 120 keeps
        // coasting.
        if (scrollRect.velocity.magnitude < velocityLimit)
            scrollRect.StopMovement();

        // Strictly inside the range the current bar size is saved. At 0 or 1, or past either, the
        // saved size is put back so the bar does not shrink from overscroll.
        if (value.y > 0 && value.y < 1)
        {
            scrollBarSize = scrollRect.verticalScrollbar.size;
        }
        else
        {
            scrollRect.StopMovement();
            scrollRect.verticalNormalizedPosition = Mathf.Clamp01(value.y);
            scrollRect.verticalScrollbar.size = scrollBarSize;
        }
    }
}
