/*
 * Scrolls a ScrollRect's content by the smallest shift that brings an element inside the viewport,
 * comparing the element's corners with the viewport rect in viewport-local space.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public static class ScrollViewFocusFunctions
{
    public static void FocusOn(this ScrollRect scroll, RectTransform element)
    {
        // Forces a layout rebuild so the rects read below reflect current positions.
        Canvas.ForceUpdateCanvases();
        
        var viewportMin = scroll.viewport.rect.min;
        var viewportMax = scroll.viewport.rect.max;

        var elementMin = scroll.viewport.InverseTransformPoint(element.TransformPoint(element.rect.min));
        var elementMax = scroll.viewport.InverseTransformPoint(element.TransformPoint(element.rect.max));
        
        Vector2 offset = Vector2.zero;
        
        // Bottom is checked after top and right after left, so an element larger than the viewport
        // ends up aligned to the bottom and right edges. Example: an element top at 120 with
        // viewport top at 100 gives offset.y 20.
        if (elementMax.y > viewportMax.y)
        {
            offset.y = elementMax.y - viewportMax.y;
        }
        
        if (elementMin.x < viewportMin.x)
        {
            offset.x = elementMin.x - viewportMin.x;
        }
        
        if (elementMax.x > viewportMax.x)
        {
            offset.x = elementMax.x - viewportMax.x;
        }
        
        if (elementMin.y < viewportMin.y)
        {
            offset.y = elementMin.y - viewportMin.y;
        }
        
        var newScrollContentPosition = scroll.viewport.TransformDirection(offset);
        
        // The offset goes through world space into the content's frame and is subtracted, moving
        // the element back by its overshoot; in the example, content moves down 20 and the
        // element's top lands at 100.
        scroll.content.localPosition -= scroll.content.InverseTransformDirection(newScrollContentPosition);
    }
}
