/*
 * Drives the preset editing screen. When the spawner reports a selected preset UID, it loads that
 * preset's type, name, comment, creation date and complect flag into shared controls. It then
 * shows one of three settings panels (band, tag or additional) plus the header, and hands the
 * preset to the matching sub-manager. Edits to the dropdown, name, comment and toggle go back to
 * the preset looked up by selectedID and are saved at once. Assigning -1 to selectedID hides every
 * panel, which is how start-up, deselection, deletion and failed lookups end, while type, name and
 * deletion changes are relayed through onChangeType and the static onUpdateDropdowns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresetConfigurationManager : MonoBehaviour {
    
    //Singleton
    public static PresetConfigurationManager instance;

    //Canvases
    [SerializeField] private CanvasGroup headbandConfigCanvas;
    [SerializeField] private CanvasGroup taggerConfigCanvas;
    [SerializeField] private CanvasGroup additionalConfigCanvas;
    [SerializeField] private CanvasGroup headerCanvas;

    //Managers
    [SerializeField] private PresetConfigurationManagerHeadband bandConfiguration;
    [SerializeField] private PresetConfigurationManagerTager tagConfiguration;
    [SerializeField] private PresetConfigurationManagerAdditional additionalConfiguration;
    [SerializeField] private PresetConfigurationSpawner presetSpawner;

    //Type Dropdown
    [SerializeField] private Dropdown      typeDropdown;
    /// <summary>
    /// AddListeners chains UpdateDropdowns onto this, so each raise after a type change, name
    /// change or deletion also fires onUpdateDropdowns.
    /// </summary>
    public                   Action        onChangeType;

    //Name and Comment Preset
    [SerializeField] private InputField nameFieldPreset;
    [SerializeField] private InputField commentFieldPreset;
    
    //other element
    [SerializeField] private ConstantValueParameter presetCreationDate;    
    [SerializeField] private Toggle                 complectPresetToggle;
    [SerializeField] private Button                 deletePresetButton;
                    
    //Type
    [SerializeField] private HeadBandConfiguration headBandConfiguration;
    [SerializeField] private TaggerConfiguration   taggerConfiguration;
    
    //BackEnd
    public List<PresetConfiguration> bandPresets = new List<PresetConfiguration>();
    public List<PresetConfiguration> tagPresets  = new List<PresetConfiguration>();

    /// <summary>
    /// -1 means no selection; the setter hides all panels on every assignment of -1, even when it
    /// was already -1.
    /// </summary>
    private long m_selectedID = -1;
    public long selectedID {
        get {
            return m_selectedID;
        }
        private set {
            m_selectedID = value;
            if (value == -1) {
                HideAllPresetMenues();
            }
        }
    }
    /// <summary>
    /// Static relay raised when presets are added or deleted, the type or name changes, or I2's
    /// OnLocalizeEvent fires, so subscribers can rebuild their dropdowns.
    /// </summary>
    public static Action onUpdateDropdowns;

    private void Awake() {
        if (instance != null) {
            Destroy(instance);
        }
        instance = this;
    }

    /// <summary>
    /// Goes through the setter, so every panel starts hidden before anything is selected.
    /// </summary>
    private void Start() {
        selectedID = -1;
        AddListeners();
    }

    private void AddListeners() {
        // Plain assignment, so this replaces any handler already on the spawner's onSelect instead
        // of adding to it.
        presetSpawner.onSelect = SelectPresetConfig;
        AddListenerDropDown();
        AddListenerFields();
        deletePresetButton.onClick.AddListener(DeletePreset);
        presetSpawner.onAddOrDelete += UpdateDropdowns;
        onChangeType += UpdateDropdowns;
        I2.Loc.LocalizationManager.OnLocalizeEvent += UpdateDropdowns;
    }

    private void DeletePreset() {
        // The preset is looked up before selectedID is reset; resetting afterwards hides the
        // panels of the deleted preset.
        PresetConfiguration target = PresetConfigurationSpawner.GetPresetByUID(selectedID);
        presetSpawner.DeletePreset(target);
        selectedID = -1;
        onChangeType?.Invoke();
    }
    #region Dropdown Type
    private void AddListenerDropDown() {
        // The dropdown index is cast straight to presetType, so the dropdown's option order must
        // match the enum order; SelectPresetConfig uses the same mapping in reverse.
        typeDropdown.onValueChanged.AddListener((int msg) => { ChangeDropdown((PresetConfiguration.presetType)msg);});
    }
    
    private void DeleteListenerDropdown() {
        typeDropdown.onValueChanged.RemoveAllListeners();
    }
    
    /// <summary>
    /// Panels are hidden first, so a failed lookup leaves the screen empty. Default presets keep
    /// their stored type, but the panel for the chosen option is still shown, and any option other
    /// than band or tag opens the additional panel.
    /// </summary>
    private void ChangeDropdown(PresetConfiguration.presetType option) {
        HideAllPresetMenues();
        PresetConfiguration config = PresetConfigurationSpawner.GetPresetByUID(selectedID);
        if (config == null) {
            Debug.LogError("Preset is NULL in 'ChangeDropdown'");
            return;
        }
        if (!config.defaultPreset) {
            config.type  = option;
            config.SaveConfig();
        }
        config.onInfoChange?.Invoke();
        if (option == PresetConfiguration.presetType.band) {
            headbandConfigCanvas.AlphaAndRaycastAndInteractiveToggle(true);
            headerCanvas.AlphaAndRaycastAndInteractiveToggle(true);
            bandConfiguration.SelectPreset(config);
        } else if (option == PresetConfiguration.presetType.tag) {
            taggerConfigCanvas.AlphaAndRaycastAndInteractiveToggle(true);
            headerCanvas.AlphaAndRaycastAndInteractiveToggle(true);
            tagConfiguration.SelectPreset(config);
        }
        else {
            additionalConfigCanvas.AlphaAndRaycastAndInteractiveToggle(true);
            headerCanvas.AlphaAndRaycastAndInteractiveToggle(true);
            additionalConfiguration.SelectPreset(config);
        }
        onChangeType?.Invoke();
    }
    #endregion
    
    #region Name and Comment Preset
    private void AddListenerFields() {
        nameFieldPreset.onEndEdit.AddListener(ChangenameField);
        commentFieldPreset.onEndEdit.AddListener(ChangeCommentField);
        complectPresetToggle.onValueChanged.AddListener(ChangeToggleComplectPreset);
    }

    /// <summary>
    /// Only a name change also raises onChangeType, so preset lists refresh; comment and complect
    /// edits are saved without notifying.
    /// </summary>
    private void ChangenameField(string name) {
        PresetConfiguration config = PresetConfigurationSpawner.GetPresetByUID(selectedID);
        if (config != null) {
            config.name = name;
            config.SaveConfig();
            config.onInfoChange?.Invoke();
            onChangeType?.Invoke();
        }
    }
    private void ChangeCommentField(string comment) {
        PresetConfiguration config = PresetConfigurationSpawner.GetPresetByUID(selectedID);
        if (config != null) {
            config.comment = comment;
            config.SaveConfig();
        }
    }
    private void ChangeToggleComplectPreset(bool value) {
        PresetConfiguration config = PresetConfigurationSpawner.GetPresetByUID(selectedID);
        if (config != null) {
            config.complectPreset = value;
            config.SaveConfig();
        }
    }
    
    private void DeleteListenersFields() {
        nameFieldPreset.onEndEdit.RemoveAllListeners();
        commentFieldPreset.onEndEdit.RemoveAllListeners();
        complectPresetToggle.onValueChanged.RemoveAllListeners();
    }
    #endregion
    
    public void HideAllPresetMenues() {
        headbandConfigCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        taggerConfigCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        additionalConfigCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        headerCanvas.AlphaAndRaycastAndInteractiveToggle(false);
    }

    /// <summary>
    /// A UID that cannot be found resets the selection to -1, hiding everything, and logs an error.
    /// </summary>
    private void SelectPresetConfig(long uid) {
        if (uid  == -1) {
            Deselect();
            return;
        }
        PresetConfiguration config = PresetConfigurationSpawner.GetPresetByUID(uid);
        
        if (config != null) {
            selectedID = uid;
            // Listeners are removed while the controls are filled so that setting the dropdown
            // value and the toggle does not run ChangeDropdown or save back into the preset; they
            // are re-added once the controls show the preset.
            DeleteListenerDropdown();
            DeleteListenersFields();
            typeDropdown.value                  = (int)config.type;
            nameFieldPreset.text                = config.Name;
            commentFieldPreset.text             = config.comment;
            presetCreationDate.SetValue(config.createDate);
            complectPresetToggle.isOn = config.complectPreset;
            AddListenerDropDown();
            AddListenerFields();
            // Each case hides every panel before showing its own panel and the header.
            switch (config.type) {
                
                case PresetConfiguration.presetType.band:
                    HideAllPresetMenues();
                    headbandConfigCanvas.AlphaAndRaycastAndInteractiveToggle(true);
                    headerCanvas.AlphaAndRaycastAndInteractiveToggle(true);
                    bandConfiguration.SelectPreset(config);
                    break;

                case PresetConfiguration.presetType.tag:
                    HideAllPresetMenues();
                    taggerConfigCanvas.AlphaAndRaycastAndInteractiveToggle(true);
                    headerCanvas.AlphaAndRaycastAndInteractiveToggle(true);
                    tagConfiguration.SelectPreset(config);
                    break;
                
                case PresetConfiguration.presetType.additional:
                    HideAllPresetMenues();
                    additionalConfigCanvas.AlphaAndRaycastAndInteractiveToggle(true);
                    headerCanvas.AlphaAndRaycastAndInteractiveToggle(true);
                    additionalConfiguration.SelectPreset(config);
                    break;
            }
            return;
        }
        selectedID = -1;
        
        Debug.LogError("Preset is null");
    }

    private void Deselect() {
        HideAllPresetMenues();
        selectedID = -1;
    }

    private void UpdateDropdowns() {
        onUpdateDropdowns?.Invoke();
    }
}
