/*
 * Shows or hides the special-scenario settings panel for a scenario and moves its options between
 * the UI and the matching mode script. InitSpecialScenario keeps the scenario only when it is
 * special and updates visibility. It then hands the scenario to the weapon race, zombie or
 * vampires script, chosen by its type. SetToScenarioSpecial runs the other way, asking the same
 * script to write its controls back. Both go through currentScenario, which SetToScenarioSpecial
 * fills from its argument only when nothing is stored yet.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UpdaterUI.ScenarioBundle;

public class SpecialScenarioConfigurator : MonoBehaviour
{
    [Header("For Special scenario")]
    [SerializeField] private CanvasGroup specialScenarioCanvas;
    [SerializeField] private List<CanvasGroup> ScreenToEnableForSpecialScenarios;
    [SerializeField] private SettingsButtons buttonToShowSpecialScenario;
    [SerializeField] private SettingsButtons buttonToShowDefaultScenario;
    [SerializeField] private List<GameObject> specialScenariosSettingsGO;
    [SerializeField] private List<CanvasGroup> specialInputFields;
    /// <summary>
    /// Last special scenario passed to InitSpecialScenario, or null after a non-special one;
    /// UIforSpecialScenario reads its ID and admin flag.
    /// </summary>
    private Scenario currentScenario;

    [Header("Special ScenariosScripts")]
    [SerializeField] private SpecialScenarioWeaponRace weaponRace;
    [SerializeField] private SpecialScenarioZombieMode zombieMode;
    [SerializeField] private SpecialScenarioVampiresMode vampiresMode;

    /// <summary>
    /// Load special settings in UI
    /// </summary>
    public void InitSpecialScenario(Scenario scenario)
    {
        if (scenario.specialScenario)
        {
            currentScenario = scenario;
        }
        else
        {
            currentScenario = null;
        }

        // currentScenario is assigned before this call because UIforSpecialScenario reads its ID
        // and admin flag.
        UIforSpecialScenario(scenario.specialScenario);

        if (currentScenario == null) return;

        // Only one mode script receives the scenario; a type outside these three leaves all mode
        // controls untouched.
        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.weapon_race)
        {
            weaponRace.SetFromScenario(currentScenario);
            return;
        }

        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.zombieMode)
        {
            zombieMode.SetFromScenario(currentScenario);
            return;
        }

        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.vampiresMode)
        {
            vampiresMode.SetFromScenario(currentScenario);
            return;
        }
    }

    /// <summary>
    /// Save special settings in scenario
    /// </summary>
    public void SetToScenarioSpecial(Scenario scenario)
    {
        // Non-special scenarios are left unchanged; otherwise values are written into the stored
        // scenario, which is the argument only when none was stored.
        if (!scenario.specialScenario) return;
        if (currentScenario == null) currentScenario = scenario;

        if (scenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.weapon_race)
        {
            weaponRace.SetToScenario(currentScenario);
            return;
        }

        if (scenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.zombieMode)
        {
            zombieMode.SetToScenario(currentScenario);
            return;
        }

        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.vampiresMode)
        {
            vampiresMode.SetToScenario(currentScenario);
            return;
        }
    }

    /// <summary>
    /// UI elements visibility switch
    /// </summary>
    private void UIforSpecialScenario(bool f)
    {
        specialScenarioCanvas.AlphaAndRaycastAndInteractiveToggle(f);
        buttonToShowSpecialScenario.gameObject.SetActive(f);
        // Admin scenarios lock the input fields; with no stored scenario the fields keep whatever
        // state they had.
        if(currentScenario!=null) SetInteractible(!currentScenario.isAdminScenario);

        // Every settings object is hidden first, so only the screen enabled below stays visible.
        HideAllSpecialScenariosMenues();

        if (f)
        {
            // specialScenarioID is 1-based: ID 1 selects element 0, so it must lie between 1 and
            // the list's count.
            buttonToShowSpecialScenario.SetScreenToEnable(ScreenToEnableForSpecialScenarios[currentScenario.specialScenarioID - 1].gameObject);
            ScreenToEnableForSpecialScenarios[currentScenario.specialScenarioID - 1].gameObject.SetActive(true);
        }

        buttonToShowDefaultScenario.Check();
    }

    private void HideAllSpecialScenariosMenues()
    {
        for (var i = 0; i < specialScenariosSettingsGO.Count; i++)
        {
            specialScenariosSettingsGO[i].SetActive(false);
        }
    }

    /// <summary>
    /// With false, each field stops being interactable, stops catching raycasts and is dimmed to
    /// half alpha; true restores full alpha.
    /// </summary>
    private void SetInteractible(bool flag)
    {
        for (var i = 0; i < specialInputFields.Count; i++)
        {
            specialInputFields[i].interactable = flag;
            specialInputFields[i].blocksRaycasts = flag;
            specialInputFields[i].alpha = flag?1f:0.5f;
        }
    }
}
