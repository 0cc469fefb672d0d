/*
 * Fills the attached Dropdown once at Start with one option per DeviceSprites entry, pairing each
 * type name with its sprite. The loop runs over the length of SpriteType but indexes TypeName and
 * DevicesSprites, so both must be at least that long.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeviceDropdownFiller : MonoBehaviour
{
    Dropdown dropdown;

    void Start()
    {
        dropdown = GetComponent<Dropdown>();
        UpdateDropdown();
    }

    void UpdateDropdown()
    {
        // Clearing first makes a repeat call replace the options instead of appending to them.
        dropdown.ClearOptions();

        List<Dropdown.OptionData> dropList = new List<Dropdown.OptionData>();

        for (int i = 0; i < DeviceSprites.SpriteType.Length; i++)
        {
            Debug.Log(string.Format("DeviceDropdownFiller: {0}, {1}", DeviceSprites.TypeName[i], DeviceSprites.DevicesSprites[i]));
            Dropdown.OptionData optionData = new Dropdown.OptionData(DeviceSprites.TypeName[i], DeviceSprites.DevicesSprites[i]);
            dropList.Add(optionData);
        }

        dropdown.AddOptions(dropList);
    }
}
