/*
 * Keeps one RadioToggle on at a time. Start numbers each toggle by its list index and subscribes
 * to its OnEnable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RadioToggles : MonoBehaviour
{
    [SerializeField]
    private List<RadioToggle> toggles;
    public Action<int> OnValueChanged;
    void Start()
    {
        InitToggles();
        for (int i = 0; i < toggles.Count; i++)
        {
            toggles[i].OnEnable += OnToggleEnable;
        }
    }

    private void InitToggles()
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            toggles[i].SetNumber(i);
        }
    }

    /// <summary>
    /// For example, when toggle 2 of three turns on, OnValueChanged reports 2 and toggles 0 and 1
    /// are set off. That makes them clickable again without raising OnEnable.
    /// </summary>
    private void OnToggleEnable(int number)
    {
        OnValueChanged?.Invoke(number);
        for (int i = 0; i < toggles.Count; i++)
        {
            if (i != number)
            {
                toggles[i].isOn = false;
            }
        }
    }
}
