/*
 * Builds and manages the list of preset rows. Rows already placed under spawnContainer become
 * default presets, and files from the presets folder become user presets with new rows
 * instantiated from a prefab. Start wires the filter and the new-preset button, then loads
 * defaults before saved files, so display ids continue on from the defaults. Each row reports
 * clicks through OnSelectPreset, which highlights the matching row and forwards the UID on
 * onSelect, and adding or deleting raises onAddOrDelete. Lookups by UID or name search defaults
 * first, then user presets.
 */
using System.Collections.Generic;
using UnityEngine;
using Saver;
using UnityEngine.UI;
using I2.Loc;

public class PresetConfigurationSpawner : MonoBehaviour
{
    public static PresetConfigurationSpawner instance;

    [SerializeField] private Transform spawnContainer;
    [SerializeField] private PresetConfigurationUI prefabPreset;
    [SerializeField] private Button newPresetButton;

    [SerializeField] private PresetConfigurationManager presetConfigurationManager;
    [Header("Save file name")]
    [SerializeField] private string fileName = "presetsConfiguration.json";

    private List<PresetConfiguration> userPresets = new List<PresetConfiguration>();
    private List<PresetConfiguration> defaultPresets = new List<PresetConfiguration>();

    private List<PresetConfigurationUI> presetsUI = new List<PresetConfigurationUI>();
    /// <summary>
    /// Next display id. It grows by one for every default and every added preset, so with three
    /// defaults the first user preset gets id 4.
    /// </summary>
    int indexID = 1;

    [Header("Filter")]
    [SerializeField] private RadioToggles filterToggles;

    /// <summary>
    /// Receives the selected UID, or -1 when a filter change clears the selection.
    /// </summary>
    public System.Action<long> onSelect;
    public System.Action onAddOrDelete;

    /// <summary>
    /// Returns a new list on each call, with defaults before user presets, so changes a caller
    /// makes to the list do not affect these fields.
    /// </summary>
    public List<PresetConfiguration> GetAllPresets()
    {
        List<PresetConfiguration> allPresets = new List<PresetConfiguration>();

        allPresets.AddRange(defaultPresets);
        allPresets.AddRange(userPresets);

        return allPresets;
    }

    private void Awake()
    {
        if (instance != null)
            Destroy(instance);
        instance = this;

    }

    void Start()
    {
        filterToggles.OnValueChanged += FilterPresets;

        AddListenersButtons();

        LoadDefaultPresets();

        LoadPresetsFromJson();
    }

    /// <summary>
    /// Each row highlights itself if the UID matches its own and returns to its stripe colour
    /// otherwise.
    /// </summary>
    private void OnSelectPreset(long uid)
    {
        foreach (var preset in presetsUI)
        {
            preset.SelectPreset(uid);
        }
        onSelect?.Invoke(uid);
    }

    #region Loading
    /// <summary>
    /// Stops at the first child without a PresetConfigurationUI and logs an error. Rows after it
    /// are skipped and onAddOrDelete is not raised.
    /// </summary>
    private void LoadDefaultPresets()
    {
        for (int i = 0; i < spawnContainer.childCount; i++)
        {
            PresetConfigurationUI preset = spawnContainer.GetChild(i).GetComponent<PresetConfigurationUI>();
            if (preset == null)
            {
                Debug.LogError("Default Preset is NULL");
                return;
            }

            // Default rows already carry their configuration, and Init wires them the same way as
            // spawned rows.
            PresetConfiguration defaultPreset = preset.currentConfig;
            preset.Init(defaultPreset, OnSelectPreset);
            presetsUI.Add(preset);
            defaultPresets.Add(preset.currentConfig);
            indexID++;
        }
        onAddOrDelete?.Invoke();
    }

    /// <summary>
    /// A null folder result loads nothing. An empty one also loads nothing and skips the relevance
    /// check.
    /// </summary>
    private void LoadPresetsFromJson()
    {
        string[] loadFiles = Saver.Saver.LoadFolder(PresetConfiguration.LOAD_FOLDER);
        if (loadFiles == null)
            return;
        for (int i = 0; i < loadFiles.Length; i++)
        {
            Debug.Log("LoadPresetsFromJson " + loadFiles[i]);
            // Only the last file's callback also runs CheckRelevancePresets, which then pads the
            // user presets added so far.
            if (i != loadFiles.Length - 1)
            {
                Saver.Saver.Load_New_ByFullPath<PresetConfiguration>(loadFiles[i], AddPreset);
            }
            else
            {
                Saver.Saver.Load_New_ByFullPath<PresetConfiguration>(loadFiles[i], (result) =>
                {
                    AddPreset(result);
                    CheckRelevancePresets();
                });
            }
        }
    }

    /// <summary>
    /// Brings user presets from older files up to current sizes: configBand to 32, configTag to 26
    /// and configAdditionalCP to 23. Existing entries are copied and the rest are filled with 0,
    /// while longer arrays stay as they are. For example, a 24-entry configTag gains zeros in slots
    /// 24 and 25. Default presets are not touched.
    /// </summary>
    private void CheckRelevancePresets()
    {
        foreach (var item in userPresets)
        {
            if (item.configBand.Length < 32)
            {
                int[] newConfigBand = new int[32];
                for (int i = 0; i < 32; i++)
                {
                    if (i < item.configBand.Length)
                    {
                        newConfigBand[i] = item.configBand[i];
                    }
                    else
                    {
                        newConfigBand[i] = 0;
                    }
                }
                item.configBand = newConfigBand;
            }
            if (item.configTag.Length < 26)
            {
                int[] newConfigTag = new int[26];
                for (int i = 0; i < 26; i++)
                {
                    if (i < item.configTag.Length)
                    {
                        newConfigTag[i] = item.configTag[i];
                    }
                    else
                    {
                        newConfigTag[i] = 0;
                    }
                }
                item.configTag = newConfigTag;
            }
            // A missing array gets a full default copy rather than zeros.
            if (item.configAdditionalCP == null)
            {
                // Assigns a copy of the shared default array.
                item.configAdditionalCP = (int[])PresetConfiguration.defaultConfigCP.Clone();
            }
            else
            {
                if (item.configAdditionalCP.Length < 23)
                {
                    int[] newItemConfigCP = new int[23];
                    for (int i = 0; i < 23; i++)
                    {
                        if (i < item.configAdditionalCP.Length)
                        {
                            newItemConfigCP[i] = item.configAdditionalCP[i];
                        }
                        else
                        {
                            newItemConfigCP[i] = 0;
                        }
                    }
                    item.configAdditionalCP = newItemConfigCP;
                }
            }
        }
    }

    #endregion

    private void AddListenersButtons()
    {
        newPresetButton.onClick.AddListener(CreatePreset);
    }

    /// <summary>
    /// Static shortcut through instance. Returns the first preset with that UID, or null when none
    /// matches.
    /// </summary>
    public static PresetConfiguration GetPresetByUID(long uid)
    {
        return instance.GetPresetByUID_(uid);
    }
    public PresetConfiguration GetPresetByUID_(long uid)
    {
        var allPresets = GetAllPresets();

        for (int i = 0; i < allPresets.Count; i++)
        {
            if (allPresets[i].UID == uid)
                return allPresets[i];
        }
        return null;
    }

    public string[] GetAllNames()
    {
        var allPresets = GetAllPresets();

        string[] names = new string[allPresets.Count];

        for (int i = 0; i < allPresets.Count; i++)
        {
            names[i] = allPresets[i].name;
        }
        return names;
    }

    private void CreatePreset()
    {
        PresetConfiguration presetConfig = new PresetConfiguration();
        // The UID is the creation time in Unix seconds, so two presets made in the same second
        // share a UID and lookups return the first one.
        presetConfig.UID = System.DateTimeOffset.Now.ToUnixTimeSeconds();

        presetConfig.configBand = new int[32];
        // Copies the shared defaults into fresh arrays, so editing this preset leaves the defaults
        // unchanged.
        PresetConfiguration.defaultConfigBand.CopyTo(presetConfig.configBand, 0);
        presetConfig.configTag = new int[26];
        PresetConfiguration.defaultConfigTag.CopyTo(presetConfig.configTag, 0);
        presetConfig.configAdditionalCP = new int[26];
        PresetConfiguration.defaultConfigCP.CopyTo(presetConfig.configAdditionalCP, 0);

        // Short date in the current culture's format.
        presetConfig.createDate = System.DateTime.Now.ToString("d");
        presetConfig.SaveConfig();
        AddPreset(presetConfig);
    }

    /// <summary>
    /// Skips null results and assigns the next display id. When the name is empty, it also assigns
    /// a localized default name followed by that id, so id 5 gives the translation plus " 5".
    /// </summary>
    private void AddPreset(PresetConfiguration preset)
    {
        if (preset == null)
            return;
        preset.id = indexID;
        if (preset.name == "")
            preset.name = (LocalizationManager.GetTranslation("Presets/Новый")) + " " + preset.id;
        indexID += 1;

        PresetConfigurationUI presetConfigurationUI = Instantiate(prefabPreset, spawnContainer);
        presetConfigurationUI.Init(preset, OnSelectPreset);
        userPresets.Add(preset);
        presetsUI.Add(presetConfigurationUI);
        onAddOrDelete?.Invoke();
    }

    /// <summary>
    /// Removes the first row showing this exact preset object, then drops the preset from the user
    /// list and deletes its stored config.
    /// </summary>
    public void DeletePreset(PresetConfiguration preset)
    {
        for (int i = 0; i < presetsUI.Count; i++)
        {
            if (presetsUI[i].currentConfig == preset)
            {
                Destroy(presetsUI[i].gameObject);
                presetsUI.RemoveAt(i);
                break;
            }
        }
        userPresets.Remove(preset);
        preset.DeleteConfig();
        onAddOrDelete?.Invoke();
    }

    /// <summary>
    /// Filter 0 shows all rows, 1 shows tag presets, 2 shows main or complect presets and 3 shows
    /// additional presets. Other numbers leave visibility as it was. The selection is cleared
    /// through onSelect first.
    /// </summary>
    private void FilterPresets(int filterNumber)
    {
        onSelect?.Invoke(-1);

        for (int i = 0; i < presetsUI.Count; i++)
        {
            if (filterNumber == 0)
            {
                presetsUI[i].gameObject.SetActive(true);
            }
            else if (filterNumber == 2)
            {
                if (presetsUI[i].currentConfig.type == PresetConfiguration.presetType.main || presetsUI[i].currentConfig.complectPreset)
                {
                    presetsUI[i].gameObject.SetActive(true);
                }
                else
                {
                    presetsUI[i].gameObject.SetActive(false);
                }
            }
            else if (filterNumber == 1)
            {
                if (presetsUI[i].currentConfig.type == PresetConfiguration.presetType.tag)
                {
                    presetsUI[i].gameObject.SetActive(true);
                }
                else
                {
                    presetsUI[i].gameObject.SetActive(false);
                }
            }
            else if (filterNumber == 3)
            {
                if (presetsUI[i].currentConfig.type == PresetConfiguration.presetType.additional)
                {
                    presetsUI[i].gameObject.SetActive(true);
                }
                else
                {
                    presetsUI[i].gameObject.SetActive(false);
                }
            }
        }
        // Recolours visible rows by their position among visible rows only, so stripes alternate
        // without gaps. SetSiblingIndex sets the colour and does not move the row.
        int index = 0;
        for (int i = 0; i < presetsUI.Count; i++)
        {
            if (presetsUI[i].gameObject.activeInHierarchy)
            {
                presetsUI[i].SetSiblingIndex(index++);
            }
        }
    }
}
