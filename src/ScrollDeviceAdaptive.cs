/*
 * Static helpers that scroll a ScrollRect until a given headband row or tagger row lies inside its
 * viewport.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollDeviceAdaptive : MonoBehaviour
{
    public static void Adaptive(ScrollRect scrollRect, HeadbandUI bandUI)
    {
        scrollRect.FocusOn(bandUI.rt);
    }

    public static void Adaptive(ScrollRect scrollRect, TaggerUI taggerUI)
    {
        scrollRect.FocusOn(taggerUI.GetComponent<RectTransform>());
    }
}
