using System;
using UnityEngine;

/// <summary>
/// A RectTransform's layout kept as data, so a style can store it and put it back later. A new
/// instance holds the values of a freshly created RectTransform.
/// </summary>
[Serializable]
public class RectTransformData
{
    public Vector2 anchoredPosition = Vector2.zero;
    public Vector2 sizeDelta = new Vector2(100f, 100f);
    public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
    public Vector3 localScale = Vector3.one;
    public Quaternion localRotation = Quaternion.identity;

    public void PullFromTransform(RectTransform rectTransform)
    {
        anchoredPosition = rectTransform.anchoredPosition;
        sizeDelta = rectTransform.sizeDelta;
        anchorMin = rectTransform.anchorMin;
        anchorMax = rectTransform.anchorMax;
        pivot = rectTransform.pivot;
        localScale = rectTransform.localScale;
        localRotation = rectTransform.localRotation;
    }

    /// <summary>
    /// Anchors and pivot go first, since the position and size are measured against them.
    /// </summary>
    public void PushToTransform(RectTransform rectTransform)
    {
        rectTransform.anchorMin = anchorMin;
        rectTransform.anchorMax = anchorMax;
        rectTransform.pivot = pivot;
        rectTransform.sizeDelta = sizeDelta;
        rectTransform.anchoredPosition = anchoredPosition;
        rectTransform.localScale = localScale;
        rectTransform.localRotation = localRotation;
    }
}
