using System;

/// <summary>
/// The saved settings of one display.
/// </summary>
[Serializable]
public class UserDisplaySettings
{
    /// <summary>
    /// Width and height in pixels.
    /// </summary>
    public int[] resolution = new int[2];

    /// <summary>
    /// 1 for full screen, 0 for a window.
    /// </summary>
    public int fullScreen = 1;

    /// <summary>
    /// The display's number, counted from 1 (display 1 is the main display).
    /// </summary>
    public int number;
}
