/*
 * Edits the settings of one or more selected headbands through a panel of parameter controls and
 * sends each change to every selected band. Selecting a single band fills the controls from it and
 * requests its stored configuration. Adding more bands keeps the first band's values and switches
 * off, with SetActive(false), each control whose value differs. Handlers wired once in Start
 * range-check a new value and pass it with a command code to Handler.instance for the whole
 * selectedHeadbands list. A preset chosen in the dropdown is written to every selected band, after
 * which the selection is rebuilt so the controls show the new values.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections.Generic;
using UnityEngine;
using Parameters;
using LowLevel;
using System.Linq;
using static LowLevel.Translator;

public class HeadBandConfiguration : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static HaveInSelected and other classes reach the panel through it.
    /// </summary>
    public static HeadBandConfiguration instance;

    [SerializeField] private DropdownParameter team;
    [SerializeField] private DropdownParameter imageType;
    [SerializeField] private InputFieldIntParameter health;
    [SerializeField] private InputFieldIntParameter life;
    [SerializeField] private InputFieldIntParameter armor;
    [SerializeField] private InputFieldStepper armorChance;
    [SerializeField] private InputFieldIntParameter autoRespawnSec;
    [SerializeField] private InputFieldIntParameter autoRespawnMin;
    [SerializeField] private InputFieldIntParameter regenerationSec;
    [SerializeField] private InputFieldIntParameter regenerationMin;
    [SerializeField] private InputFieldIntParameter regenerationValue;
    [Space]
    [SerializeField] private InputFieldIntParameter bleedingSec;
    [Space]
    [SerializeField] private InputFieldIntParameter bleedingMin;
    [Space]
    [SerializeField] private InputFieldIntParameter bleedingValue;
    [SerializeField] private InputFieldIntParameter brightLED;
    [SerializeField] private InputFieldIntParameter warmupTime;
    [SerializeField] private InputFieldIntParameter backLight;
    [SerializeField] private LocalizedStringStepper disconnectAfterDeath;
    [SerializeField] private LocalizedStringStepper indicateInversion;
    [SerializeField] private LocalizedStringStepper friendlyFire;
    [SerializeField] private LocalizedStringStepper vibro;
    [SerializeField] private InputFieldIntParameter delayAfterPause;
    [SerializeField] private InputFieldIntParameter maxCountTaggers;
    [SerializeField] private InputFieldStepper immunity;
    [SerializeField] private InputFieldStepper shock;
    [SerializeField] private InputFieldIntParameter DelayBackLightAfterDeath;
    [SerializeField] private ToggleParameter lifeToggle;
    [SerializeField] private LocalizedStringStepper timerBackLightEnable;
    [SerializeField] private LocalizedStringStepper vibroZonality;
    [SerializeField] private InputFieldIntParameter admin_id;
    [SerializeField] private LocalizedStringStepper feedback;
    [SerializeField] private LocalizedStringStepper restoreClips; 

    [SerializeField] private HeaderHeadbandInfo headbandInfo;

    [Header("Update menu Headband")]
    [SerializeField] private UpdateMenuHeadband updateMenuHeadband;

    [Header("Preset Dropdown")]
    [SerializeField] PresetDropdown presetDropdown;
    [SerializeField] PresetConfigurationManager presetConfigurationManager;

    /// <summary>
    /// Bands every handler sends to; the first entry is the one whose values fill the controls.
    /// </summary>
    public List<HeadBand> selectedHeadbands = new List<HeadBand>();


    private void Awake()
    {
        // A newer instance destroys the previous component and takes over the static reference.
        if (instance != null)
        {
            Destroy(instance);
        }

        instance = this;
    }

    void Start()
    {
        // Handlers are subscribed once here; they read selectedHeadbands at the moment a value
        // changes, so they follow later selection changes.
        AddEvents();
    }

    public void ClearSelectedbands()
    {
        // DeleteSelected removes the band from the list, so i-- resets the index to 0 and each
        // pass takes the new first entry until the list is empty.
        for (int i = 0; i < selectedHeadbands.Count; i++)
        {
            DeleteSelected(selectedHeadbands[i]);
            i--;
        }
        // With nothing selected the info header is cleared, every band in the adder is shown
        // unselected and all configuration panels are hidden.
        headbandInfo.Fill(null);
        HeadbandsAdder.instance.SetAllSelect(false);
        ConfigurationMenuSwitcher.instance.HideAll();
    }


    public void SelectAllHeadbands()
    {
        // The list is emptied directly, without DeleteSelected, so no deselect callbacks fire for
        // the bands that were in it.
        selectedHeadbands.Clear();

        if (HeadbandsAdder.instance.allHeadBands.Count == 0)
        {
            return;
        }

        foreach (var band in HeadbandsAdder.instance.allHeadBands)
        {
            // Only bands with HaveConfiguration and type 1 are taken; the first of them goes
            // through SelectHeadband, the rest are compared against it in AddHeadBandSelected.
            if(band.HaveConfiguration && band.type == 1)
            {
                AddHeadBandSelected(band);
            }
        }
        // Fill(null) clears the info header, since it shows one band and several may now be
        // selected.
        headbandInfo.Fill(null);

        // SetAllSelect(true) runs last because the SelectHeadband call for the first band
        // deselects all of them through ClearSelectedbands.
        HeadbandsAdder.instance.SetAllSelect(true);

        // Selecting all headbands drops the tagger selection and refreshes the tagger list.
        TaggerConfiguration.instance.ClearSelectedTags();
        TaggerAdder.instance.UpdateTaggers();
    }

    /// <summary>
    /// Static check through the singleton; instance must already be set by Awake.
    /// </summary>
    public static bool HaveInSelected(HeadBand band)
    {
        return instance.selectedHeadbands.Contains(band);
    }

    /// <summary>
    /// Replaces the whole selection with one band. ClearSelectedbands hides the menus first, then
    /// InitHeadBandConfiguration shows them again with this band's values. With shouldCheckConfig
    /// true the band's configuration is also requested through
    /// Handler.instance.GetAndInitHeadBandConf.
    /// </summary>
    public void SelectHeadband(HeadBand band, bool shouldCheckConfig = true)
    {
        ClearSelectedbands();

        AddEventHeadband(band);
    
        selectedHeadbands.Add(band);
        band.selectConfig?.Invoke(true);

        instance.InitHeadBandConfiguration(band);

        if (shouldCheckConfig)
        {
            Handler.instance.GetAndInitHeadBandConf(band);
        }
    }

    /// <summary>
    /// Removes one band from the selection and invokes its selectConfig with false; when the last
    /// one goes the headband menus are hidden.
    /// </summary>
    public void DeleteSelected(HeadBand band)
    {
        DeleteEventHeadband(band);

        selectedHeadbands.Remove(band);
        band.selectConfig?.Invoke(false);

        if(selectedHeadbands.Count == 0)
        {
            ConfigurationMenuSwitcher.instance.HideHeadBandConfiguration();
        }
    }

    /// <summary>
    /// Adds a band to a multiple selection. The controls keep the values of the first band, and any
    /// control whose value differs from this band's is switched off with SetActive(false). For
    /// example, with the first band at health 100 and this one at 80, health is deactivated while
    /// matching fields stay as they are.
    /// </summary>
    public void AddHeadBandSelected(HeadBand band)
    {
        if (selectedHeadbands.Count == 0)
        {
           // An empty selection means this is the first band, so it is selected the full way,
           // filling all controls.
           SelectHeadband(band);
           return;
        }

        band.selectConfig?.Invoke(true);
        // The update menu is tied to a single band, so it is unset as soon as a second band joins.
        updateMenuHeadband.UnSet();
        AddEventHeadband(band);
        // A band already in the list returns here without being compared again.
        if (selectedHeadbands.Contains(band))
        {
            return;
        }
        
        selectedHeadbands.Add(band);
        headbandInfo.Fill(null); ;

        if (team.Value != band.team)
        {
            team.SetActive(false);
        }
        if (health.Value != band.health)
        {
            health.SetActive(false);
        }
        if (life.Value != band.life)
        {
            life.SetActive(false);
        }
        if (armor.Value != band.armor)
        {
            armor.SetActive(false);
        }
        if (armorChance.Value != band.armorChance)
        {
            armorChance.SetActive(false);
        }
        if (autoRespawnSec.Value != band.autoReliveSec)
        {
            autoRespawnSec.SetActive(false);
        }
        if (autoRespawnMin.Value != band.autoReliveMin)
        {
            autoRespawnMin.SetActive(false);
        }
        if (regenerationSec.Value != band.regenerationSec)
        {
            regenerationSec.SetActive(false);
        }
        if (regenerationMin.Value != band.regenerationMin)
        {
            regenerationMin.SetActive(false);
        }
        if (regenerationValue.Value != band.regenerationValue)
        {
            regenerationValue.SetActive(false);
        }
        if (bleedingSec.Value != band.bleedingSec)
        {
            bleedingSec.SetActive(false);
        }
        if (bleedingMin.Value != band.bleedingMin)
        {
            bleedingMin.SetActive(false);
        }
        if (bleedingValue.Value != band.bleedingValue)
        {
            bleedingValue.SetActive(false);
        }
        if (brightLED.Value != band.brighLed)
        {
            brightLED.SetActive(false);
        }
        if (warmupTime.Value != band.startDelay)
        {
            warmupTime.SetActive(false);
        }
        if (backLight.Value != band.backLight)
        {
            backLight.SetActive(false);
        }
        if (disconnectAfterDeath.Value != band.disconnectDevicesAfterDeath)
        {
            disconnectAfterDeath.SetActive(false);
        }
        if (indicateInversion.Value != band.indicateInvertion)
        {
            indicateInversion.SetActive(false);
        }
        if (friendlyFire.Value != band.friendlyHit)
        {
            friendlyFire.SetActive(false);
        }
        if (vibro.Value != band.vibro)
        {
            vibro.SetActive(false);
        }
        if (vibroZonality.Value != band.vibroZonality)
        {
            vibroZonality.SetActive(false);
        }
        if (delayAfterPause.Value != band.pauseDelay)
        {
            delayAfterPause.SetActive(false);
        }
        if (maxCountTaggers.Value != band.maxCountTaggers)
        {
            maxCountTaggers.SetActive(false);
        }
        if (immunity.Value != band.invulnerability)
        {
            immunity.SetActive(false);
        }
        if (shock.Value != band.shock)
        {
            shock.SetActive(false);
        }
        if (DelayBackLightAfterDeath.Value != band.timerLightingDeath)
        {
            DelayBackLightAfterDeath.SetActive(false);
        }

        // Clip restoring and feedback are compared only while the band supports them and
        // restoreClips is still interactive. Otherwise both are locked and deactivated, and since
        // restoreClips then stops being interactive, later bands also take the else branch.
        if (band.CanRestoreClips && restoreClips.IsInteractive)
        {
            if (restoreClips.Value != band.restoreClipsByKits)
            {
                restoreClips.SetActive(false);
            }

            if (feedback.Value != band.feedback)
            {
                feedback.SetActive(false);
            }
        }
        else
        {
            restoreClips.SetInteractable(false);
            restoreClips.SetActive(false);
            feedback.SetInteractable(false);
            feedback.SetActive(false);
        }


        // Image type is compared only for bands with HaveSlaveOptions; any band without them locks
        // the field for the whole selection.
        if (band.HaveSlaveOptions)
        {
            if (imageType.Value != band.imageType)
            {
                imageType.SetActive(false);
            }
        }
        else
        {
            imageType.SetInteractable(false);
            imageType.SetActive(false);
        }


        // The admin id is per band, so it is turned off once a second band is added; its handler
        // also sends only when exactly one band is selected.
        admin_id.SetActive(false);
        admin_id.SetInteractive(false);
       
    }


    /// <summary>
    /// Subscribes a handler so that deleting the band drops it from the selection.
    /// </summary>
    private void AddEventHeadband(HeadBand band)
    {
        band.onDelete += () => {
            DeleteSelected(band);
        };
    }


    /// <summary>
    /// Called from DeleteSelected before the band leaves the list.
    /// </summary>
    private void DeleteEventHeadband(HeadBand band)
    {
        band.onDelete -= () => {
            DeleteSelected(band);
        };
    }


    /// <summary>
    /// Shows the headband menus and copies every setting of the band into its control, setting
    /// interactivity for fields that depend on another value.
    /// </summary>
    public void InitHeadBandConfiguration(HeadBand band)
    {
        ConfigurationMenuSwitcher.instance.ShowHeadbandConfiguration();

        headbandInfo.Fill(band);

        team.Value = band.team;
        health.Value = band.health;
        // A life of 101 stands for the limit being off: the toggle shows off and the life field is
        // locked with its old text kept.
        if (band.life == 101)
        {
            life.SetInteractive(false);
            lifeToggle.ValueBool = false;
        }
        else
        {
            lifeToggle.ValueBool = true;
            life.SetInteractive(true);
            life.Value = band.life;
        }
        imageType.Value = band.imageType;
        if (band.HaveSlaveOptions)
        {
            imageType.SetInteractable(true);
        }
        else
        {
            imageType.SetInteractable(false);
        }
        armor.Value = band.armor;
        armorChance.Value = band.armorChance;
        autoRespawnSec.Value = band.autoReliveSec;
        autoRespawnMin.Value = band.autoReliveMin;
        regenerationMin.Value = band.regenerationMin;
        regenerationSec.Value = band.regenerationSec;
        regenerationValue.Value = band.regenerationValue;
        // The regeneration amount is editable only while there is a period, so sec 0 and min 0
        // lock it; the bleeding fields below follow the same rule.
        if (regenerationSec.Value == 0 && regenerationMin.Value == 0)
        {
            regenerationValue.SetInteractive(false);
        }
        else
        {
            regenerationValue.SetInteractive(true);
        }
        bleedingSec.Value = band.bleedingSec;
        bleedingMin.Value = band.bleedingMin;
        bleedingValue.Value = band.bleedingValue;
        if (bleedingSec.Value == 0 && bleedingMin.Value == 0)
        {
            bleedingValue.SetInteractive(false);
        }
        else
        {
            bleedingValue.SetInteractive(true);
        }
        brightLED.Value = band.brighLed;
        warmupTime.Value = band.startDelay;
        backLight.Value = band.backLight;
        disconnectAfterDeath.Value = band.disconnectDevicesAfterDeath;
        indicateInversion.Value = band.indicateInvertion;
        friendlyFire.Value = band.friendlyHit;
        vibro.Value = band.vibro;
        vibroZonality.Value = band.vibroZonality;
        delayAfterPause.Value = band.pauseDelay;
        maxCountTaggers.Value = band.maxCountTaggers;
        immunity.Value = band.invulnerability;
        shock.Value = band.shock;

        // 61 marks the backlight-off timer as disabled: the enable stepper shows 0 and the delay
        // field is locked; any other value is shown and editable.
        if(band.timerLightingDeath == 61)
        {
            DelayBackLightAfterDeath.SetInteractive(false);
            timerBackLightEnable.Value = 0;
        }
        else
        {
            timerBackLightEnable.Value = 1;
            DelayBackLightAfterDeath.SetInteractive(true);
            DelayBackLightAfterDeath.Value = band.timerLightingDeath;
        }

        // For bands with REVISION 1 and VERSION 2 or lower the field shows the band's id and can't
        // be edited; other bands show admin_id and allow changes.
        if (band.REVISION == 1 && band.VERSION <= 2)
        {
            admin_id.Value = band.id;
            admin_id.SetInteractive(false);
        }
        else
        {
            admin_id.Value = band.admin_id;
            admin_id.SetInteractive(true);
        }

        // Bands that can't restore clips show restoreClips 0 and feedback 1 and have both locked.
        if (band.CanRestoreClips)
        {
            restoreClips.Value = band.restoreClipsByKits;
            restoreClips.SetInteractable(true);
            feedback.Value = band.feedback;
            feedback.SetInteractable(true);
        }
        else
        {
            restoreClips.Value = 0;
            restoreClips.SetInteractable(false);
            feedback.Value = 1;
            feedback.SetInteractable(false);
        }

        // AddHeadBandSelected unsets this again when a second band is added.
        updateMenuHeadband.Set(band);



    }

    /// <summary>
    /// Each value handler follows one pattern: check the value's range, then send it with a command
    /// code to all of selectedHeadbands through Handler.instance. Values outside the range are
    /// dropped without a message and the field keeps them.
    /// </summary>
    private void AddEvents()
    {
        AddListenerPresetDropdown();

        team.onValueChanged += (int value) => {
            Handler.instance.SetValueListHeadbands(selectedHeadbands, CommandInfo.SET_Color, value);
        };

        imageType.onValueChanged += (int value) => {
            Handler.instance.SetValueListHeadbands(selectedHeadbands, CommandInfo.SET_Image_Type, value);
        };

        // Health is sent only from 0 to 999; 1000 or -1 are ignored.
        health.onValueChanged += (int value) => {
            if (value >= 0 && value <= 999)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_Health, value);
            }
        };

        life.onValueChanged += (int value) => {
            if (value >= 0 && value <= 100)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_Life, value);
            }
        };

        // The toggle switches the bands between the life field's value and the off marker 101.
        lifeToggle.onValueChanged += (int value) => {
            if (value == 1)
            {
                life.SetInteractive(true);
                int number = life.Value;
                // When the limit is turned back on with 0 or more than 100 in the field, 1 is sent
                // instead, so 101 (off) is never sent by mistake. The field itself keeps showing
                // the old number.
                if (number == 0 || number > 100)
                {
                    number = 1;
                }
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_Life, number);
            }
            else
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_Life, 101);
                life.SetInteractive(false);
            }
        };

        armor.onValueChanged += (int value) => {
            if (value >= 0 && value <= 999)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_Armor, value);
            }
        };

        armorChance.onValueChanged += (int value) =>
        {
            if (System.Convert.ToInt32(value)>= 0 && System.Convert.ToInt32(value) <= 100)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_ArmorHitChance, System.Convert.ToInt32(value));
            }
        };


        // Second fields accept 0 to 59 and minute fields 0 to 255, with each half of a time sent
        // as its own command.
        autoRespawnSec.onValueChanged += (int value) => {
            if (value >= 0 && value <= 59)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_AutoRespawnSec, value);
            }
        };

        autoRespawnMin.onValueChanged += (int value) => {
            if (value >= 0 && value <= 255)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_AutoRespawnMin, value);
            }
        };

        // After sending, the regeneration amount is unlocked if either part of the period is above
        // 0. When both are 0 and the amount is still set, 0 is sent for it and the field is reset
        // only after the band answers Base.OK. Example: sec set to 0 with min 0 and amount 20
        // sends AutoRegenerationValue 0.
        regenerationSec.onValueChanged += (int value) => {
            if (value >= 0 && value <= 59)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_AutoRegenerationSec, value);
            }

            if (value > 0 || regenerationMin.Value > 0)
            {
                regenerationValue.SetInteractive(true);
            }
            else
            {
                regenerationValue.SetInteractive(false);
                if (regenerationValue.Value > 0)
                {
                    Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_AutoRegenerationValue, 0, (msg) => {
                        if (msg == Base.OK)
                        {
                            regenerationValue.Value = 0;
                        }
                        regenerationValue.SetInteractive(false);
                    });
                }            
            }           
        };

        // Same as regenerationSec, with the minute range 0 to 255 and the seconds field as the
        // other half of the period.
        regenerationMin.onValueChanged += (int value) => {
            if (value >= 0 && value <= 255)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_AutoRegenerationMin, value);
            }

            if (value > 0 || regenerationSec.Value > 0)
            {
                regenerationValue.SetInteractive(true);
            }
            else
            {
                regenerationValue.SetInteractive(false);
                if (regenerationValue.Value > 0)
                {
                    Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_AutoRegenerationValue, 0, (msg) => {
                        if (msg == Base.OK)
                        {
                            regenerationValue.Value = 0;
                        }
                        regenerationValue.SetInteractive(false);
                    });
                }
            }
        };

        regenerationValue.onValueChanged += (int value) => {
            if (value >= 0 && value <= 100)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_AutoRegenerationValue, System.Convert.ToInt32(value));
            }
        };

        // Bleeding uses the same rule as regeneration: with no period the bleeding amount is
        // locked and cleared to 0 on the bands.
        bleedingSec.onValueChanged += (int value) => {
            if (value >= 0 && value <= 59)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_BleedingSec, value);
            }

            if (value > 0 || bleedingMin.Value > 0)
            {
                bleedingValue.SetInteractive(true);
            }
            else
            {
                bleedingValue.SetInteractive(false);
                if (bleedingValue.Value > 0)
                {
                    Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_BleedingValue, 0, (msg) => {
                        if (msg == Base.OK)
                        {
                            bleedingValue.Value = 0;
                        }
                        bleedingValue.SetInteractive(false);
                    });
                }
            }
        };

        bleedingMin.onValueChanged += (int value) => {
            if (value >= 0 && value <= 255)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_BleedingMin, value);
            }

            if (value > 0 || bleedingSec.Value > 0)
            {
                bleedingValue.SetInteractive(true);
            }
            else
            {
                bleedingValue.SetInteractive(false);
                if (bleedingValue.Value > 0)
                {
                    Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_BleedingValue, 0, (msg) => {
                        if (msg == Base.OK)
                        {
                            bleedingValue.Value = 0;
                        }
                        bleedingValue.SetInteractive(false);
                    });
                }
            }
        };

        bleedingValue.onValueChanged += (int value) => {
            if (System.Convert.ToInt32(value) >= 0 && System.Convert.ToInt32(value) <= 100)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_BleedingValue, value);
            }
        };

        brightLED.onValueChanged += (int value) => {
            if (value >= 0 && value <= 255)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_BrightnessLEDsHeadband, value);
            }
        };

        warmupTime.onValueChanged += (int value) => {
            if (value >= 0 && value <= 60)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_DelayBeforeTaggerActivation, value);
            }
        };

        backLight.onValueChanged += (int value) => {
            if (value >= 0 && value <= 255)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_BackgroundGlow, value);
            }
        };

        disconnectAfterDeath.onValueChanged += (int value) => {
            Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_UnlinkAllDevicesAfterDeath, System.Convert.ToInt32(value));
        };

        indicateInversion.onValueChanged += (int value) => {
            Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_DisplayInversion, System.Convert.ToInt32(value));
        };

        friendlyFire.onValueChanged += (int value) => {
            Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_DefeatFromTheir, System.Convert.ToInt32(value));
        };

        vibro.onValueChanged += (int value) => {
            Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_Vibro, System.Convert.ToInt32(value));
        };
        vibroZonality.onValueChanged += (int value) => {
            Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_Vibro_Zonality, System.Convert.ToInt32(value));
        };

        delayAfterPause.onValueChanged += (int value) => {
            if (value >= 0 && value <= 59)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_DelayTimeAfterPause, value);
            }
        };

        // Only 1 to 5 taggers can be set.
        maxCountTaggers.onValueChanged += (int value) => {
            if (value >= 1 && value <= 5)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.Set_MaxTaggersCount, value);
            }
        };

        // The stepper gives text; after CheckErrorDecimal accepts it, values from 0 to 10 are sent
        // in tenths, so 2.5 becomes 25 and 10 becomes 100.
        immunity.OnValueStringStepperChanged += (string value) => {
            if (ConfigurationGeneral.CheckErrorDecimal(value))
            {
                if (System.Convert.ToDecimal(value) >= 0 && System.Convert.ToDecimal(value) <= 10)
                {
                   Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_Invulnerability, (int)(System.Convert.ToDecimal(value) * 10));
                }
            }
        };

        // Same conversion as immunity: 0.7 is sent as 7.
        shock.OnValueStringStepperChanged += (string value) =>
        {
            if (ConfigurationGeneral.CheckErrorDecimal(value))
            {
                if (System.Convert.ToDecimal(value) >= 0 && System.Convert.ToDecimal(value) <= 10)
                {
                    Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_Shock, (int)(System.Convert.ToDecimal(value) * 10));
                }
            }
        };

        DelayBackLightAfterDeath.onValueChanged += (int value) =>
        {
            if(value >= 0 && value <= 60)
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_DeathSignalOffTime, value);
            }
        };

        // Enabling the timer sends the delay field's current value; disabling sends 61, the off
        // marker InitHeadBandConfiguration reads back.
        timerBackLightEnable.onValueChanged += (int value) => {
            if(value == 1)
            {
                DelayBackLightAfterDeath.SetInteractive(true);
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_DeathSignalOffTime, System.Convert.ToInt32(DelayBackLightAfterDeath.Value));
            }
            else
            {
                Handler.instance.SetValueListHeadbands(selectedHeadbands, LowLevel.Translator.CommandInfo.SET_DeathSignalOffTime, 61);
                DelayBackLightAfterDeath.SetInteractive(false);
            }
        };

        // Ids from 1 to 254 are sent only when exactly one band is selected, as a two-value list
        // starting with 4 through the one-byte command.
        admin_id.onValueChanged += (int value) =>
        {
            if (value >= 1 && value <= 254)
            {
                if (selectedHeadbands.Count == 1)
                {
                    List<int> numbers = new List<int>();
                    numbers.Add(4);
                    numbers.Add(value);

                    Handler.instance.SetValueToListHeadBands1byte(selectedHeadbands, CommandInfo.SET_IdentificationNumber, numbers);
                }
            }
        };

        restoreClips.onValueChanged += (int value) => {
            Handler.instance.SetValueListHeadbands(selectedHeadbands, CommandInfo.SET_Restore_Clips, value);
        };

        // Feedback goes through the same one-byte command as the admin id, as a list starting with
        // 6; the second value is 0xA3 for 0 and 0x4C for any other value.
        feedback.onValueChanged += (int value) => {
            List<int> numbers = new List<int>();
            numbers.Add(6);
            if (value == 0)
            {
                numbers.Add(0xA3);
            }
            else
            {
                numbers.Add(0x4C);
            }

            Handler.instance.SetValueToListHeadBands1byte(selectedHeadbands, CommandInfo.SET_IdentificationNumber, numbers);
        };

    }

    /// <summary>
    /// Counterpart to AddEvents for the parameter controls; the preset dropdown listener is removed
    /// separately by DeleteListenerPresetDropdown.
    /// </summary>
    private void DeleteEvents()
    {
        team.RemoveEvents();
        health.RemoveEvents();
        life.RemoveEvents();
        lifeToggle.RemoveEvents();
        armor.RemoveEvents();
        armorChance.RemoveEvents();
        autoRespawnSec.RemoveEvents();
        autoRespawnMin.RemoveEvents();
        regenerationSec.RemoveEvents();
        regenerationMin.RemoveEvents();
        regenerationValue.RemoveEvents();
        bleedingSec.RemoveEvents();
        bleedingMin.RemoveEvents();
        bleedingValue.RemoveEvents();
        brightLED.RemoveEvents();
        backLight.RemoveEvents();
        warmupTime.RemoveEvents();
        disconnectAfterDeath.RemoveEvents();
        indicateInversion.RemoveEvents();
        friendlyFire.RemoveEvents();
        vibro.RemoveEvents();
        vibroZonality.RemoveEvents();
        delayAfterPause.RemoveEvents();
        maxCountTaggers.RemoveEvents();
        immunity.RemoveEvents();
        shock.RemoveEvents();
        DelayBackLightAfterDeath.RemoveEvents();
        timerBackLightEnable.RemoveEvents();
        admin_id.RemoveEvents();
        restoreClips.RemoveEvents();
    }


    /// <summary>
    /// Subscribed from AddEvents, so a preset picked in the dropdown calls OnPresetPeek.
    /// </summary>
    public void AddListenerPresetDropdown()
    {
        presetDropdown.onPeek += OnPresetPeek;
    }

    public void DeleteListenerPresetDropdown()
    {
        presetDropdown.onPeek -= OnPresetPeek;
    }

    /// <summary>
    /// Writes the preset as a full configuration to every selected band. The list is copied first
    /// because ReinitializeBands rebuilds selectedHeadbands. The loading panel stays up until one
    /// callback per band has arrived; lastCounter counts them, and when it reaches bands.Count the
    /// selection is rebuilt and the panel hidden. On an OK answer the preset is stored on the band
    /// at index lastCounter.
    /// </summary>
    public void OnPresetPeek(PresetConfiguration preset)
    {
        if (preset == null)
        {
            return;
        }
        int lastCounter = 0;
        List<HeadBand> bands = new List<HeadBand>(selectedHeadbands);
        LoadingPanelManager.instance.Toggle(true);
        for (int i = 0; i < bands.Count; i++)
        {
            HeadbandHandler.instance.SetConfig(bands[i], preset, (msg) =>
            {
                if (msg == Base.OK)
                {
                    try
                    {
                        bands[lastCounter].preset = preset;
                    }
                    catch
                    {
                        Debug.Log("Error Index out of range");
                        LoadingPanelManager.instance.Toggle(false);
                    }
                }

                lastCounter++;

                if(lastCounter == bands.Count)
                {
                    ReinitializeBands();
                    LoadingPanelManager.instance.Toggle(false);
                }
            }, LowLevel.Translator.TaggerConfigScenario.fullConfig);
        }
    }

    /// <summary>
    /// Shows a band's preset in the dropdown by matching option text with the preset's name; a band
    /// without a preset shows option 0, and a name with no matching option leaves the dropdown as
    /// it is.
    /// </summary>
    public void SelectAnotherDropDown(HeadBand band)
    {
        if (band.preset == null)
        {
            presetDropdown.Value = 0;
            return;
        }
        for (int i = 0; i < presetDropdown.DropdownParameter.Dropdown.options.Count; i++)
        {
            if (presetDropdown.DropdownParameter.Dropdown.options[i].text == band.preset.name)
            {
                presetDropdown.Value = i;
                return;
            }
        }
    }

    /// <summary>
    /// Copies the selection to an array because ClearSelectedbands empties the list, then adds each
    /// band back so the controls are refilled from the first band and compared with the rest.
    /// </summary>
    private void ReinitializeBands()
    {
        var list = selectedHeadbands.ToArray();
        ClearSelectedbands();
        foreach (var band in list)
        {
            AddHeadBandSelected(band);
            // Each re-added band is marked selected again through its selectConfig callback.
            band?.selectConfig(true);
        }
    }



}
