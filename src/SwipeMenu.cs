/*
 * Snapping carousel over this object's children, driven by a scrollbar. Each frame splits the 0–1
 * range into evenly spaced points, one per child. While the mouse is held, the scrollbar value is
 * recorded. Otherwise the scrollbar eases toward the point whose half-spacing window holds the
 * recorded value. The child at that point scales toward 1.2, and all the others toward 0.8.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipeMenu : MonoBehaviour
{
    [SerializeField] private Scrollbar scrollbar;
    private float scroll_pos;
    private float[] pos;

    void Update()
    {
        // The points are rebuilt every frame, so added or removed children take part at once. With
        // 5 children the spacing is 0.25 and the points are 0, 0.25, 0.5, 0.75 and 1.
        pos = new float[transform.childCount];
        float distance = 1f / (pos.Length - 1f);
        for (int i = 0; i < pos.Length; i++)
        {
            pos[i] = distance * i;
        }
        if (Input.GetMouseButton(0))
        {
            scroll_pos = scrollbar.value;
        }
        else
        {
            for (int i = 0; i < pos.Length; i++)
            {
                // Both bounds are strict. With 5 children a recorded 0.6 lies in (0.375, 0.625)
                // and eases to 0.5, while exactly 0.375 matches no point and stays put.
                if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
                {
                    // Each frame covers 10% of the remaining gap, so the settling speed depends on
                    // the frame rate.
                    scrollbar.value = Mathf.Lerp(scrollbar.value, pos[i], 0.1f);
                }
            }
        }

        for (int i = 0; i < pos.Length; i++)
        {
            if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
            {
                transform.GetChild(i).localScale = Vector3.Lerp(transform.GetChild(i).localScale, new Vector3(1.2f, 1.2f, 1f), 0.1f);
                for (int a = 0; a < pos.Length; a++)
                {
                    if (a != i)
                    {
                        transform.GetChild(a).localScale = Vector3.Lerp(transform.GetChild(a).localScale, new Vector3(0.8f, 0.8f, 1f), 0.1f);
                    }
                }
            }
        }
    }
}
