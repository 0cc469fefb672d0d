using System;

/// <summary>
/// The saved settings of all displays: the main display, the additional display (null while there
/// is only one display) and whether the second screen is shown on it.
/// </summary>
[Serializable]
public class UserDisplaysSettings
{
    public bool activeSecondScreen;

    public UserDisplaySettings mainDisplay = new UserDisplaySettings();

    public UserDisplaySettings additionalDisplay = new UserDisplaySettings();
}
