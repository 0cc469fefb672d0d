/*
 * Sets AutomaticDeviceConfiguration.currentWindow to the menu type of the first enabled switcher
 * in list order. When no switcher is enabled, the current window stays as it was.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionSwitherMenu : MonoBehaviour
{
    [SerializeField] private List<OptionsSwitcher> optionsSwitchers;

    public void Open()
    {
        foreach (OptionsSwitcher item in optionsSwitchers)
        {
            if (item.isEnabled)
            {
                AutomaticDeviceConfiguration.currentWindow = item.MenuType;
                return;
            }
        }
    }
}
