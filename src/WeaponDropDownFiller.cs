/*
 * Rebuilds the dropdown at Start with one option for each entry in WeaponSprites.weaponsTypes.
 * Each option takes its text from weaponTypesNames and its image from weaponsImages at the same
 * index, so both arrays must be at least as long as weaponsTypes. It relies on
 * WeaponSprites.instance having been set in an earlier Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponDropDownFiller : MonoBehaviour
{
    [SerializeField] private Dropdown dropdown;

    void Start()
    {
        UpdateDropdown();
    }

    private void UpdateDropdown()
    {
        // Чистим из dropdown оптионы
        dropdown.ClearOptions();
        // Создаем новы список с Data оптионов
        List<Dropdown.OptionData> datas = new List<Dropdown.OptionData>();
        for (int i = 0; i < WeaponSprites.instance.weaponsTypes.Length; i++)
        {
            datas.Add(new Dropdown.OptionData(WeaponSprites.instance.weaponTypesNames[i], WeaponSprites.instance.weaponsImages[i]));
        }
        dropdown.AddOptions(datas);
    }
}
