/*
 * While enabled, pulls the parent RectTransform's right edge in by 25 units and keeps its top
 * offset; disabling sets that right offset back to zero.
 */
using UnityEngine;

public class ScrollContentWithScrollbarResizer : MonoBehaviour
{
    RectTransform scrollViewRect;

    void Awake()
    {
        scrollViewRect = transform.parent.GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        scrollViewRect.offsetMax = new Vector2(-25, scrollViewRect.offsetMax.y);
    }

    private void OnDisable()
    {
        scrollViewRect.offsetMax = new Vector2(0, scrollViewRect.offsetMax.y);
    }
}
