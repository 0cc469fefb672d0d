using System;
using UnityEngine;

/// <summary>
/// Fits the canvas to the screen; once the first screen is laid out it tells the panels that place
/// themselves from it.
/// </summary>
public class AdaptiveCanvasScaler : MonoBehaviour
{
    public static Action AdaptiveFirstScreen;

    private void Start()
    {
        AdaptiveFirstScreen?.Invoke();
    }
}
