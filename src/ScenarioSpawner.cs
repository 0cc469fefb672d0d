/*
 * Builds and manages the list of scenario rows and keeps the admin menu in sync. After a
 * three-frame delay in Start, it adopts the rows already placed under spawnContainer as locked
 * admin scenarios. It then loads saved user scenarios from Scenario.LOAD_FOLDER, instantiates a
 * row for each, and selects the first row. Selecting a row highlights it and hands it to
 * ScenarioConfiguration.InitSettings, and the copy, new and delete buttons create or remove user
 * scenarios. Each change to the set of scenarios or to a name ends with SyncScenarios, which sends
 * the combined list to AdminMenuManager.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using DG.Tweening;
using Saver;
using UpdaterUI.ScenarioBundle;


public class ScenarioSpawner : MonoBehaviour
{
    /// <summary>
    /// Holds the last instance to run Awake; an earlier instance's component is destroyed there.
    /// </summary>
    public static ScenarioSpawner instance;
    [SerializeField] private Transform spawnContainer;
    [SerializeField] private ScenarioUI prefabScenario;

    [SerializeField] private ScenarioConfiguration scenarioConfiguration;
    [SerializeField] private AdminMenuManager AdminMenuManager;

    /// <summary>
    /// Rows in display order: scene-placed admin rows first, then user rows in the order they were
    /// added.
    /// </summary>
    public List<ScenarioUI> allscenarioUIs = new List<ScenarioUI>();

    private List<Scenario> defaultScenarios = new List<Scenario>();
    private List<Scenario> userScenarios = new List<Scenario>();

    /// <summary>
    /// Returns a fresh list on each read, with defaults before user scenarios, so editing the
    /// result changes neither source list.
    /// </summary>
    public List<Scenario> allScenarios
    {
        get
        {
            List<Scenario> result = new List<Scenario>();
            result.AddRange(defaultScenarios);
            result.AddRange(userScenarios);
            return result;
        }
    }

    [Header("Save file name")]
    [SerializeField] private string fileName = "scenarios.json";

    /// <summary>
    /// Next ID to hand out. IDs start at 1 and only grow, so a deleted scenario's ID is not reused.
    /// </summary>
    private int lastSpawnScenarioID = 1;

    #region menu buttons

    [Header("Buttons in scenario menu")]
    [SerializeField] private Button copyScenarioButton;
    [Header("Buttons in scenario menu")]
    [SerializeField] private Button deleScenarioButton, newScenarioButton;

    #endregion

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    IEnumerator Start()
    {
        scenarioConfiguration.onNameChanged += SyncScenarios;
        yield return null;
        yield return null;
        yield return null;
        // Buttons get their listeners only after loading, so none of them act before the list
        // exists.
        LoadScenarios();
        AddListenersButtons();
    }

    #region loadScenario from Json

    /// <summary>
    /// Expects at least one row, since it selects allscenarioUIs[0], which is the first
    /// scene-placed admin row.
    /// </summary>
    private void LoadScenarios()
    {
        // Scene rows must be collected before the JSON load, because AddScenario instantiates user
        // rows into the same container and those would otherwise be counted as admin scenarios.
        LoadScenariosFromApplication();
        LoadScenariosFromJson();
        SelectScenario(allscenarioUIs[0].currentScenario.generalSettings.scenarioID);
        SyncScenarios();
        SelectAdminMenuScenario(allscenarioUIs[0].currentScenario);
    }

    private void LoadScenariosFromJson()
    {
        // A null folder listing means there is nothing to load.
        string[] result = Saver.Saver.LoadFolder(Scenario.LOAD_FOLDER);
        if (result == null)
        {
            return;
        }

        for (int i = 0; i < result.Length; i++)
        {
            if (i != result.Length - 1)
            {
                Saver.Saver.Load_New_ByFullPath<Scenario>(result[i], (Scenario re) =>
                {
                    AddScenario(re);
                });
            }
            else
            {
                Saver.Saver.Load_New_ByFullPath<Scenario>(result[i], (Scenario re) =>
                {
                    AddScenario(re);
                });
            }
        }
    }

    /// <summary>
    /// Gives a loaded or created scenario the next ID, a localized default name if its name is
    /// empty, and a row, then registers it as a user scenario.
    /// </summary>
    private void AddScenario(Scenario scenario)
    {
        if (scenario == null)
        {
            return;
        }
        scenario.generalSettings.scenarioID = lastSpawnScenarioID++;
        if (scenario.generalSettings.scenarioName == "")
        {
            // An empty name becomes a localized term plus the ID; for ID 7 that is the term
            // followed by " 7".
            scenario.generalSettings.scenarioName = I2.Loc.LocalizationManager.GetTranslation("Presets/Новый") + " " + scenario.generalSettings.scenarioID.ToString();
        }
        ScenarioUI scenarioUI = Instantiate(prefabScenario, spawnContainer);
        scenarioUI.Init(scenario);
        scenarioUI.onClick = SelectScenario;
        userScenarios.Add(scenario);
        allscenarioUIs.Add(scenarioUI);
        SyncScenarios();
    }

    #endregion

    private void LoadScenariosFromApplication()
    {
        // Each scene row gets the next ID in child order, so with three rows they take IDs 1, 2
        // and 3.
        for (int i = 0; i < spawnContainer.childCount; i++)
        {
            ScenarioUI scenarioUI = spawnContainer.GetChild(i).GetComponent<ScenarioUI>();
            scenarioUI.UpdateUI(lastSpawnScenarioID++);
            scenarioUI.currentScenario.isAdminScenario = true;

            scenarioUI.onClick = SelectScenario;

            defaultScenarios.Add(scenarioUI.currentScenario);
            allscenarioUIs.Add(scenarioUI);
        }
    }

    private void SpawnUserScenarios()
    {
        foreach (var item in userScenarios)
        {
            SpawnScenarioUI(item);
        }
    }

    /// <summary>
    /// Adds a row with a fresh ID but doesn't add the scenario to userScenarios, so it isn't part
    /// of allScenarios.
    /// </summary>
    public void SpawnScenarioUI(Scenario scenario)
    {
        scenario.generalSettings.scenarioID = lastSpawnScenarioID++;

        ScenarioUI scenarioUI = Instantiate(prefabScenario, spawnContainer);
        scenarioUI.Init(scenario);
        scenarioUI.onClick = SelectScenario;
        allscenarioUIs.Add(scenarioUI);
    }

    /// <summary>
    /// Writes only the user scenarios; admin ones come from the scene.
    /// </summary>
    private void SaveScenarios()
    {
        Saver.Saver.Save(fileName, userScenarios);
    }

    private void OnDestroy()
    {
    }

    private ScenarioUI _selectedScenario;

    [HideInInspector]
    public ScenarioUI selectedScenario
    {
        // Hides the panel when selection is cleared; otherwise shows it and enables delete only
        // for user scenarios.
        set
        {
            if (value == null)
            {
                scenarioConfiguration.ShowConfigurator(false);
            }
            else
            {
                scenarioConfiguration.ShowConfigurator(true);
                deleScenarioButton.interactable = !value.currentScenario.isAdminScenario;

            }
            _selectedScenario = value;
        }
        get
        {
            return _selectedScenario;
        }
    }


    /// <summary>
    /// Linear search by ID; the match is highlighted, stored as selected and loaded into the panel.
    /// </summary>
    private void SelectScenario(int id)
    {
        foreach (var item in allscenarioUIs)
        {
            if (item.currentScenario.generalSettings.scenarioID == id)
            {
                item.Select();
                selectedScenario = item;
                scenarioConfiguration.InitSettings(item);
                return;
            }
        }
        Debug.LogError("Where is scenario??? We should return before!");
    }

    #region listeners

    private void AddListenersButtons()
    {
        // Deleting with no selection does nothing.
        deleScenarioButton.onClick.AddListener(() =>
        {
            DeleteScenario(selectedScenario);
        });
        copyScenarioButton.onClick.AddListener(() =>
        {
            // Copies the selected scenario, or falls back to the default template when nothing is
            // selected.
            if (selectedScenario != null)
                CreateUserScenario(selectedScenario.currentScenario);
            else
                CreateUserScenario(null);
        });
        newScenarioButton.onClick.AddListener(() =>
        {
            CreateUserScenario(null);
        });
    }

    /// <summary>
    /// Removes the saved data, the user list entry and the row, then clears the selection and hides
    /// the panel.
    /// </summary>
    private void DeleteScenario(ScenarioUI scenarioUI)
    {
        if (scenarioUI == null) return;
        scenarioUI.currentScenario.DeleteScenario();
        userScenarios.Remove(scenarioUI.currentScenario);
        allscenarioUIs.Remove(scenarioUI);
        Destroy(scenarioUI.gameObject);
        selectedScenario = null;
        scenarioConfiguration.ShowConfigurator(false);
        SyncScenarios();
    }

    private void CreateUserScenario(Scenario scenario)
    {
        Scenario newScenario;
        if (scenario == null)
        {
            // The template is allScenarios[1], the second entry, so at least two scenarios must
            // exist.
            newScenario = new Scenario(this.allScenarios[1]);
        }
        else
        {
            newScenario = new Scenario(scenario);
        }
        // This pre-increment, together with the post-increment in AddScenario, keeps the ID equal
        // to the number in the name. With lastSpawnScenarioID at 5, this line sets 6 and the name
        // ends in 6; AddScenario then assigns 6 again and leaves the counter at 7.
        newScenario.generalSettings.scenarioID = ++lastSpawnScenarioID;
        // The UID is the creation time in Unix seconds.
        newScenario.generalSettings.UID = DateTimeOffset.Now.ToUnixTimeSeconds();
        newScenario.generalSettings.scenarioName = I2.Loc.LocalizationManager.GetTranslation("ScenarioConfigurator/Новый") + " " + newScenario.generalSettings.scenarioID.ToString();
        newScenario.SaveConfig();
        AddScenario(newScenario);
        // Selects the new row by the ID that AddScenario assigned.
        SelectScenario(newScenario.generalSettings.scenarioID);
        SyncScenarios();
    }

    #endregion

    private void SyncScenarios()
    {
        AdminMenuManager.SyncScenarios(this.allScenarios);
    }

    private void SelectAdminMenuScenario(Scenario scenario)
    {
        AdminMenuManager.PickScenario(scenario, true);
    }
}
