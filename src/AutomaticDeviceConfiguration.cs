/*
 * Drives device automation while the configurator window is open. A coroutine ticks every frame
 * and calls Play on the headband or additional-device finder, depending on the static
 * currentWindow. The headband toggle switches headband automation and locks the manual buttons.
 * Window changes start or stop the radio base player search.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutomaticDeviceConfiguration : MonoBehaviour
{
    public static AutomaticDeviceConfiguration instance;
    [SerializeField] AutomaticHeadbandFinder AutomaticHeadband;
    [SerializeField] AutomaticAdditionalFinder AutomaticAdditional;

    [SerializeField] [Header("Toggle on headband automization")] Toggle toggleBand;
    [SerializeField] [Header("Interactive buttons depends on toggle")] List<ButtonVariable> buttonsInteractive;

    public static ConfigurationWindowOpen currentWindow;

    void Awake()
    {
        // A newer instance replaces the previous one by destroying the old component before taking
        // the static slot.
        if (instance != null) Destroy(instance);
        instance = this;
    }
    void Start()
    {
        // Runs before the coroutine starts, so the headband finder's static flag matches the
        // toggle from the first frame.
        ToggleBand();
        MenuPanelSwitcher.onWindowChanged += OnWindowChanged;
        StartAutomize();
    }

    void OnWindowChanged()
    {
        if (MenuPanelSwitcher.window == WindowOpen.Configurator)
        {
            RadiobaseHandler.instance.StartSearchPlayers();
        }
        else if (MenuPanelSwitcher.window == WindowOpen.AdminMenu)
        {
            RadiobaseHandler.instance.StopSearchPlayers();
        }
    }

    public void ToggleBand()
    {
        AutomaticHeadband.ToggleAutomizeDevices(toggleBand.isOn);
        // Manual buttons are usable only while headband automation is off.
        for (int i = 0; i < buttonsInteractive.Count; i++)
        {
            buttonsInteractive[i].interactable = !toggleBand.isOn;
        }
    }

    public void FindNewDevices() => AutomaticHeadband.DoFindNewDevises();

    public void StartAutomize()
    {
        StartCoroutine(AutomizeEveryFrame());
    }
    IEnumerator AutomizeEveryFrame()
    {
        while (true)
        {
            // Yields first, so the first check happens on the frame after StartAutomize; in other
            // windows the loop keeps running but does nothing.
            yield return null;
            if (MenuPanelSwitcher.window == WindowOpen.Configurator)
                Automize();
        }
    }
    private void Automize()
    {
        switch (currentWindow)
        {
            case ConfigurationWindowOpen.Configurator_Headband:
                AutomaticHeadband.Play();
                break;
            case ConfigurationWindowOpen.Configurator_additional:
                AutomaticAdditional.Play();
                break;
        }
    }
}
