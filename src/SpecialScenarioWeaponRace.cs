using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UpdaterUI.ScenarioBundle;

/// <summary>
/// Edits the weapon-race mode of a scenario: the tagger presets the players go through in order,
/// and the kills each one takes before the next.
/// </summary>
public class SpecialScenarioWeaponRace : MonoBehaviour
{
    private const int DEFAULT_KILLS_TO_SWITCH = 1;

    [SerializeField] private Transform presetsContainer;
    [SerializeField] private presetUI_weaponRace presetPrefab;
    [SerializeField] private Transform weaponsContainer;
    [SerializeField] private SpecialScenario_weaponRace_weapon weaponPrefab;
    [SerializeField] private Button deleteWeaponButton;
    [SerializeField] private Button moveUpButton;
    [SerializeField] private Button moveDownButton;

    private Scenario currentScenario;
    private List<presetUI_weaponRace> presetRows = new List<presetUI_weaponRace>();
    private List<SpecialScenario_weaponRace_weapon> weaponRows = new List<SpecialScenario_weaponRace_weapon>();
    private int selectedWeapon = -1;

    private void Start()
    {
        AddListeners();
    }

    /// <summary>
    /// The same scenario object is edited live by the rows and buttons, so it has to be set before
    /// any of them is used. A UID whose preset no longer exists gets no row.
    /// </summary>
    public void SetFromScenario(Scenario scenario)
    {
        currentScenario = scenario;

        UpdatePresets();

        SpecialScenarioOptions.WeaponRaceOptions options = scenario.specialScenarioOptions.weaponRaceOptions;
        ClearWeapons();
        for (int i = 0; i < options.weapon_race_presets_by_uid.Count; i++)
        {
            PresetConfiguration preset = PresetConfigurationSpawner.GetPresetByUID(options.weapon_race_presets_by_uid[i]);
            if (preset == null)
            {
                continue;
            }
            // Older files may keep fewer kill counts than presets.
            int kills = i < options.weapon_race_special_kills.Count ? options.weapon_race_special_kills[i] : DEFAULT_KILLS_TO_SWITCH;
            AddWeaponRow(preset, kills);
        }
        SelectWeapon(-1);
    }

    /// <summary>
    /// Writes the weapons in their shown order, with their kill counts, to the scenario.
    /// </summary>
    public void SetToScenario(Scenario scenario)
    {
        SpecialScenarioOptions.WeaponRaceOptions options = scenario.specialScenarioOptions.weaponRaceOptions;
        options.weapon_race_presets_by_uid.Clear();
        options.weapon_race_special_kills.Clear();
        for (int i = 0; i < weaponRows.Count; i++)
        {
            options.weapon_race_presets_by_uid.Add(weaponRows[i].currentPreset.UID);
            options.weapon_race_special_kills.Add(weaponRows[i].killsToSwitch);
        }
    }

    private void AddListeners()
    {
        PresetConfigurationSpawner.instance.onAddOrDelete += UpdatePresets;

        deleteWeaponButton.onClick.AddListener(DeleteSelectedWeapon);
        moveUpButton.onClick.AddListener(() => MoveSelectedWeapon(-1));
        moveDownButton.onClick.AddListener(() => MoveSelectedWeapon(1));
    }

    private void OnDestroy()
    {
        if (PresetConfigurationSpawner.instance != null)
        {
            PresetConfigurationSpawner.instance.onAddOrDelete -= UpdatePresets;
        }
    }

    /// <summary>
    /// Lists the tagger presets; a click on one adds it as the last weapon.
    /// </summary>
    private void UpdatePresets()
    {
        foreach (presetUI_weaponRace row in presetRows)
        {
            Destroy(row.gameObject);
        }
        presetRows.Clear();

        foreach (PresetConfiguration preset in PresetConfigurationSpawner.instance.GetAllPresets())
        {
            if (preset.type != PresetConfiguration.presetType.tag)
            {
                continue;
            }
            // The row is placed before Init, which colors it by its place.
            presetUI_weaponRace row = Instantiate(presetPrefab, presetsContainer);
            row.Init(preset, AddWeapon);
            presetRows.Add(row);
        }
    }

    #region Weapons

    private void AddWeapon(PresetConfiguration preset)
    {
        if (currentScenario == null)
        {
            return;
        }
        AddWeaponRow(preset, DEFAULT_KILLS_TO_SWITCH);
        SelectWeapon(weaponRows.Count - 1);
        Save();
    }

    private void AddWeaponRow(PresetConfiguration preset, int killsToSwitch)
    {
        SpecialScenario_weaponRace_weapon row = Instantiate(weaponPrefab, weaponsContainer);
        row.Init(preset, killsToSwitch, SelectWeapon, Save);
        row.InitID(weaponRows.Count);
        weaponRows.Add(row);
    }

    private void ClearWeapons()
    {
        foreach (SpecialScenario_weaponRace_weapon row in weaponRows)
        {
            Destroy(row.gameObject);
        }
        weaponRows.Clear();
    }

    private void DeleteSelectedWeapon()
    {
        if (selectedWeapon < 0 || selectedWeapon >= weaponRows.Count)
        {
            return;
        }
        Destroy(weaponRows[selectedWeapon].gameObject);
        weaponRows.RemoveAt(selectedWeapon);
        RenumberWeapons();
        SelectWeapon(-1);
        Save();
    }

    /// <summary>
    /// Moves the selected weapon one place up (-1) or down (1) in the order.
    /// </summary>
    private void MoveSelectedWeapon(int step)
    {
        int target = selectedWeapon + step;
        if (selectedWeapon < 0 || selectedWeapon >= weaponRows.Count || target < 0 || target >= weaponRows.Count)
        {
            return;
        }
        SpecialScenario_weaponRace_weapon row = weaponRows[selectedWeapon];
        weaponRows[selectedWeapon] = weaponRows[target];
        weaponRows[target] = row;
        RenumberWeapons();
        SelectWeapon(target);
        Save();
    }

    private void RenumberWeapons()
    {
        for (int i = 0; i < weaponRows.Count; i++)
        {
            weaponRows[i].transform.SetSiblingIndex(i);
            weaponRows[i].InitID(i);
        }
    }

    /// <summary>
    /// -1 clears the selection.
    /// </summary>
    private void SelectWeapon(int index)
    {
        selectedWeapon = index;
        for (int i = 0; i < weaponRows.Count; i++)
        {
            if (i == index)
            {
                weaponRows[i].Select();
            }
            else
            {
                weaponRows[i].Deselect();
            }
        }
    }

    private void Save()
    {
        if (currentScenario == null)
        {
            return;
        }
        SetToScenario(currentScenario);
        currentScenario.SaveConfig();
    }

    #endregion
}
