/*
 * Extension helpers that show or hide a CanvasGroup by setting its alpha, raycast blocking and
 * interactivity together, plus one that destroys every child object under a Transform.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CanvasGroupExtension
{
    public static void AlphaAndRaycastAndInteractiveToggle(this CanvasGroup canvasGroup, bool isActive)
    {
        canvasGroup.blocksRaycasts = isActive;
        canvasGroup.interactable = isActive;
        canvasGroup.alpha = isActive == true ? 1 : 0;
    }

    public static void AlphaInteractive(this CanvasGroup canvasGroup, float alpha, bool isActive)
    {
        canvasGroup.blocksRaycasts = isActive;
        canvasGroup.interactable = isActive;
        canvasGroup.alpha = alpha;
    }

    public static void DestroyAllChildren(this Transform transform)
    {
        foreach (Transform child in transform) {
            // Unity defers Destroy until the end of the frame, so the children stay in place while
            // this loop runs.
            Object.Destroy(child.gameObject);
        }
    }
}
