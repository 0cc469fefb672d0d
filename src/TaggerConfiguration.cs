/*
 * Drives the tagger settings panel: it keeps the list of selected taggers, copies a tagger's
 * cached values into the panel controls, and turns each control change into a command sent to
 * every selected tagger through the first selected headband. With one tagger selected, the panel
 * shows its values in full and can re-read them from the device. Each further tagger only greys
 * out (SetActive(false)) the controls whose current value differs from its own. Start must run
 * AddEvents once so that control edits and preset picks are forwarded. Choosing a preset writes a
 * full config to each selected tagger, then rebuilds the selection so the panel shows the new
 * values.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;


public class TaggerConfiguration : MonoBehaviour
{
    /// <summary>
    /// The last instance to run Awake; other scripts reach the panel through it.
    /// </summary>
    public static TaggerConfiguration instance;

    /// <summary>
    /// The taggers the panel edits; every control handler sends to all of them, and AddEventTagger
    /// adds event subscriptions for each entry.
    /// </summary>
    [Space] public List<Tagger> selectedTaggers = new List<Tagger>();
    
    
    /// <summary>
    /// Each control shows one tagger setting; its Value is compared with and assigned from the
    /// matching Tagger field in AddTaggerSelected and InitTaggerConfiguration.
    /// </summary>
    [SerializeField] private Parameters.DropdownParameter   damage;
    [SerializeField] private Parameters.InputFieldStepper   shotPower;
    [SerializeField] private Parameters.LocalizedStringStepper      shotColor;
    [SerializeField] private Parameters.LocalizedStringStepper     smartLighting;
    [SerializeField] private Parameters.LocalizedStringStepper     overHeat;
    [SerializeField] private Parameters.InputFieldIntParameter     maxTemperature;
    [SerializeField] private Parameters.InputFieldIntParameter     minTemperature;
    [SerializeField] private Parameters.InputFieldIntParameter     brightLighting;
    /// <summary>
    /// A three-way value built from two tagger fields: 0 when hitSensor and breakdownTime are both
    /// 0, 1 when only breakdownTime is nonzero, 2 when hitSensor is positive.
    /// </summary>
    [SerializeField] private Parameters.LocalizedStringStepper      hitSensor;
    [SerializeField] private Parameters.InputFieldIntParameter     delayCrashed;
    [SerializeField] private Parameters.InputFieldIntParameter     delayDisconnect;
    [SerializeField] private Parameters.InputFieldIntParameter     fireRate;
    
    [Space]
    [SerializeField] private Parameters.DropdownParameter   weaponType;
    /// <summary>
    /// Shows 10 minus the tagger's stored volume, so control values 0..9 map to stored values
    /// 10..1.
    /// </summary>
    [SerializeField] private Parameters.InputFieldIntParameter     volume;
    [SerializeField] private Parameters.InputFieldIntParameter     ammoCount;
    [SerializeField] private Parameters.InputFieldIntParameter     bulletCount;
    [SerializeField] private Parameters.LocalizedStringStepper      vibro;
    [SerializeField] private Parameters.LocalizedStringStepper      friendlyHit;
    [SerializeField] private Parameters.LocalizedStringStepper      secondHand;
    [SerializeField] private Parameters.LocalizedStringStepper      semi_auto_realistic;
    /// <summary>
    /// Values 0 and 1 are sent directly as the semi shot count; 2 means the count is taken from
    /// semi_shots.
    /// </summary>
    [SerializeField] private Parameters.LocalizedStringStepper      semi_auto;
    [SerializeField] private Parameters.InputFieldIntParameter     semi_shots;
    [Space]
    [SerializeField] private Parameters.LocalizedStringStepper      startReload;
    [SerializeField] private Parameters.LocalizedStringStepper      autoReload;
    [SerializeField] private Parameters.LocalizedStringStepper      realisticReload;
    [SerializeField] private Parameters.InputFieldIntParameter     reloadTime;

    [Space]
    [Header("Update menu Tagger")] 
    [SerializeField] private UpdateMenuTagger updateMenuTagger;
    
    [Header("Preset Dropdown")]
    [SerializeField] private PresetDropdown presetDropdown;
    [SerializeField] private PresetConfigurationManager presetConfigurationManager;

    
    

    /// <summary>
    /// A second instance destroys the previous component and takes over the static reference, so
    /// the newest panel is the one used.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }
    
    private void Start()
    {
        // Subscriptions are made once here; the handlers read selectedTaggers at call time, so
        // later selection changes need no re-subscribing.
        AddEvents();
       
    }
    
    /// <summary>
    /// The first tagger goes through SelectTager and fills the panel; later ones leave the shown
    /// values alone and only grey the controls that differ, e.g. shown damage 5 and an added tagger
    /// with damage 3 greys damage.
    /// </summary>
    public void AddTaggerSelected(Tagger tag)
    {
        
        if (selectedTaggers.Count == 0)
        {
            SelectTager(tag);
            return;
        }


        // The update menu shows a single tagger, so it is cleared once several are selected.
        updateMenuTagger.UnSet();

        AddEventTagger(tag);
        selectedTaggers.Add(tag);

        if (selectedTaggers.Count > 1)
        {
            if (damage.Value     != tag.damage)
            {
                damage.SetActive(false);
            }
            if (shotPower.Value  != tag.shotPower)
            {
                shotPower.SetActive(false);
            }
            if (shotColor.Value  != tag.shotColor)
            {
                shotColor.SetActive(false);
            }
            
            if (smartLighting.Value      != tag.smartLed)
            {
                smartLighting.SetActive(false);
            }
            if (overHeat.Value           != tag.overHeat)
            {
                overHeat.SetActive(false);
            }
            if (maxTemperature.Value     != tag.maxTemperature)
            {
                maxTemperature.SetActive(false);
            } 
            if (minTemperature.Value     != tag.minTemperature)
            {
                minTemperature.SetActive(false);
            }
            if (brightLighting.Value     != tag.brightLed)
            {
                brightLighting.SetActive(false);
            }
            
             
            // Rebuilds the same three-way hitSensor value that InitTaggerConfiguration computes
            // before comparing; breakdownTime 4 with hitSensor 0 gives 1.
            if (tag.breakdownTime !=  0 && tag.hitSensor == 0)
            {
                if (hitSensor.Value != 1)
                {
                    hitSensor.SetActive(false);
                }
            }
            else if(tag.hitSensor > 0)
            {
                if (hitSensor.Value != 2)
                {
                    hitSensor.SetActive(false);
                }
            }
            else
            {
                if (hitSensor.Value != 0)
                {
                    hitSensor.SetActive(false);
                }
            }

            if (delayCrashed.Value != tag.breakdownTime)
            {
                delayCrashed.SetActive(false);
            }
            if (fireRate.Value   != tag.fireRate) 
            {
                fireRate.SetActive(false);
            }
            
            
            
            if (weaponType.Value    != WeaponSprites.GetIndexByType(tag.weaponType))
            {
                weaponType.SetActive(false);
            }
            // Compared in the control's inverted scale: tag.volume 3 matches control value 7.
            if (volume.Value          != 10 - tag.volume) 
            {
                volume.SetActive(false);
            }
            if (ammoCount.Value     != tag.clipsCount)
            {
                ammoCount.SetActive(false);
            } 
            if (bulletCount.Value   != tag.bulletCount)
            {
                bulletCount.SetActive(false);
            }
            if (vibro.Value             != tag.vibro) 
            {
                vibro.SetActive(false);
            }
            if (friendlyHit.Value         != tag.friendlyHit)
            {
                friendlyHit.SetActive(false);
            }
            
            if (secondHand.Value      != tag.secondHand)
            {
                secondHand.SetActive(false);
            }
            if (semi_auto_realistic.Value    != tag.semi_automatic)
            {
                semi_auto_realistic.SetActive(false);
            }


            // A tag matches if its count equals either semi_auto (0 or 1) or semi_shots (2 and
            // up), e.g. count 4 fails the first check but matches semi_shots 4; only when neither
            // matches are both greyed, otherwise both are re-enabled.
            if (semi_auto.Value != tag.countSemiShots)
            {
                if (semi_shots.Value != tag.countSemiShots)
                {
                    semi_auto.SetActive(false);
                    semi_shots.SetActive(false);
                }
                else
                {
                    semi_auto.SetActive(true);
                    semi_shots.SetActive(true);
                }
            }
            else
            {
                semi_auto.SetActive(true);
                semi_shots.SetActive(true);
            }

            if (delayDisconnect.Value != tag.disconnectTime)
            {
                delayDisconnect.SetActive(false);
            }
            
            if (startReload.Value    != tag.startReload)
            {
                startReload.SetActive(false);
            }
            if (autoReload.Value     != tag.autoReload)
            {
                autoReload.SetActive(false);
            }

            if (realisticReload.Value != tag.realisticReload)
            {
                realisticReload.SetActive(false);
            }
            if (reloadTime.Value       != tag.reloadTime)
            {
                reloadTime.SetActive(false);
            }
        }


    }
    
    /// <summary>
    /// Makes tag the only selection and fills the panel from its cached values.
    /// </summary>
    public void SelectTager(Tagger tag, bool shouldCheckConfig = true)
    {
       ClearSelectedTags();
       AddEventTagger(tag);
       selectedTaggers.Add(tag);
       InitTaggerConfiguration(tag);
       
       if (shouldCheckConfig)
       {
           // Also asks for the tagger's stored config through its current headband.
           Handler.instance.GetAndInitTaggerConf(tag.currentBand, tag);
       }
    }

    /// <summary>
    /// Unsubscribes and drops the tag, and hides the panel when the last one leaves; it is reached
    /// through the tagger's onDelete event and from ClearSelectedTags.
    /// </summary>
    public void DeleteSelected(Tagger tag)
    {
        DeleteEventTagger(tag);
        selectedTaggers.Remove(tag);

        if (selectedTaggers.Count == 0)
        {
            ConfigurationMenuSwitcher.instance.HideTaggerConfiguration();
        }
    }

    void AddEventTagger(Tagger tag)
    {
        // Deleting a tagger deselects it here, and a config update on it refreshes the panel when
        // it is the sole selection.
        tag.onDelete += () => { DeleteSelected(tag); };
        tag.updateConfigurator += UpdateConfiguratorParameters;
    }

    /// <summary>
    /// Ignored when several taggers are selected or when the sender is not the selected one.
    /// </summary>
    void UpdateConfiguratorParameters(Tagger tag)
    {
        if (selectedTaggers.Count == 1)
        {
            if (selectedTaggers[0] == tag)
            {
                InitTaggerConfiguration(tag);
            }
        }
    }
    
    void DeleteEventTagger(Tagger tag)
    {
        tag.onDelete -= () => { DeleteSelected(tag); };
        tag.updateConfigurator -= UpdateConfiguratorParameters;
    }

    public void ClearSelectedTags()
    {

        // There is no increment: each DeleteSelected removes the entry at index 0, so the loop
        // ends when the list is empty.
        for (int i = 0; i < selectedTaggers.Count; )
        {
            DeleteSelected(selectedTaggers[i]);
        }
        // TaggerAdder's selection flags are cleared as well so they match the empty list.
        TaggerAdder.instance.SetAllSelect(false);
    }

    /// <summary>
    /// Taggers without a headband are skipped. The first one added goes through SelectTager, which
    /// clears TaggerAdder's select flags, so SetAllSelect(true) has to come after the loop.
    /// </summary>
    public void SelectAllTagers()
    {
        selectedTaggers.Clear();
        foreach (var tag in TaggerAdder.instance.SelectedBandsTaggers)
        {
            if (tag.currentBand != null)
            {
                AddTaggerSelected(tag);
            }
        }
        TaggerAdder.instance.SetAllSelect(true);
        
    }

    /// <summary>
    /// Hides the panel and removes the tagger from TaggerAdder as well as from this selection.
    /// </summary>
    public void HideTagger(Tagger tag)
    {
        ConfigurationMenuSwitcher.instance.HideTaggerConfiguration();
        TaggerAdder.instance.DeleteTagger(tag);
        selectedTaggers.Remove(tag);
    }
    
    /// <summary>
    /// Copies the tagger's cached fields into the controls, converting where the scales differ,
    /// then binds the update menu and shows the panel.
    /// </summary>
    public void    InitTaggerConfiguration(Tagger tag)
     {
          damage   .Value   = tag.damage;
          shotPower   .Value   = tag.shotPower;
          shotColor   .Value   = tag.shotColor;
          
          
          smartLighting   .Value  = tag.smartLed;
          overHeat   .Value   = tag.overHeat;
          maxTemperature   .Value   = tag.maxTemperature;
          minTemperature   .Value   = tag.minTemperature;
          brightLighting   .Value  = tag.brightLed;

          // hitSensor takes precedence: hitSensor 1 with breakdownTime 5 gives 2; only a nonzero
          // breakdownTime with hitSensor 0 gives 1.
          if (tag.breakdownTime !=  0 && tag.hitSensor == 0)
          {
              hitSensor.Value = 1;
          }
          else if (tag.hitSensor > 0)
          {
              hitSensor.Value = 2;
          }
          else
          {
            hitSensor.Value = 0;
          }
          
          
          delayCrashed   .Value   = tag.breakdownTime;
          delayDisconnect   .Value   = tag.disconnectTime;
          fireRate   .Value   = tag.fireRate;
          
          weaponType   .Value     = WeaponSprites.GetIndexByType(tag.weaponType);
          // A stored volume of 3 shows as 7; the volume handler converts back with the same
          // 10-minus rule.
          volume   .Value     = 10 - tag.volume;
          ammoCount   .Value   = tag.clipsCount;
          bulletCount   .Value   = tag.bulletCount;
          vibro   .Value   = tag.vibro;
          friendlyHit   .Value     = tag.friendlyHit;
          secondHand   .Value      = tag.secondHand;
          semi_auto_realistic   .Value        = tag.semi_automatic;

          // Counts 0 and 1 are set on semi_auto directly, with semi_shots hidden and locked; a
          // count such as 4 puts 4 in semi_shots and selects option 2 on semi_auto.
          if (tag.countSemiShots < 2)
          {
              semi_shots.SetActive(false);
              semi_shots.SetInteractive(false);
              semi_auto   .Value      = tag.countSemiShots;
          }
          else
          {
              semi_shots.SetInteractive(true);
              
              semi_shots   .Value      = tag.countSemiShots;
              semi_auto.Value = 2;
          }
          startReload   .Value    = tag.startReload;
          autoReload   .Value   = tag.autoReload;
          realisticReload   .Value   = tag.realisticReload;
          reloadTime   .Value   = tag.reloadTime;
          
          // Bound here, so the update menu reflects the tagger last loaded into the panel.
          updateMenuTagger.Set(tag);
          
          ConfigurationMenuSwitcher.instance.ShowTaggerConfiguration();
     }
    

    
    /// <summary>
    /// Each handler range-checks the new value and, if it passes, sends it to all selected taggers
    /// through the first selected headband; out-of-range values are not sent. Every handler indexes
    /// selectedHeadbands[0], so at least one headband must be selected.
    /// </summary>
    void AddEvents()
    {
        AddListenerPresetDropdown();

        damage.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 15)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_DAMAGE, Convert.ToInt32(value));
            }
        };
        
        shotPower.onValueChanged += (value) =>
        {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,LowLevel.Translator.CommandToTagger.SET_FIREPOWER, Convert.ToInt32(value));
        };
        
        
        shotColor.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 1)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,
                    LowLevel.Translator.CommandToTagger.SET_SHOTCOLOR, Convert.ToInt32(value));
            }
        };

        smartLighting.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 3)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_SMARTLED, Convert.ToInt32(value));
            }
        };
        
        overHeat.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 1)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_OVERHIT, Convert.ToInt32(value));
            }
        };
        
        maxTemperature.onValueChanged += (value) =>
        {
            // Max must also be above the current min: with min 300, a max of 250 is not sent.
            // Temperatures use the 2-byte command because they go above 255.
            if (value >= 200 && value <= 500 && value > minTemperature.Value)
            {
                Handler.instance.SetValueToListTaggers2byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_MAX_TEMPERATURE, value);
            }
        };
        
        minTemperature.onValueChanged += (value) =>
        {
            // Mirrors the max check: min must stay below the current max.
            if (value >= 150 && value <= 450 && value < maxTemperature.Value)
            {
                Handler.instance.SetValueToListTaggers2byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_MIN_TEMPERATURE, value);
            }
        };
        
        brightLighting.onValueChanged += (value) =>
        {
            if (value >= 1 && value <= 10)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_BRIGHT_LED, value);
            }
        };

        // Mode 0 clears both the breakdown delay and the hit sensor; mode 1 turns the hit sensor
        // off and sends a breakdown delay; mode 2 only turns the hit sensor on.
        hitSensor.onValueChanged += (value) =>
        {
            
            
            if (value == 0)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_BREAKDOWN_DELAY, 0);
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,
                      LowLevel.Translator.CommandToTagger.SET_HIT_SENSOR, 0);
            }
            else if (value == 1)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,
                      LowLevel.Translator.CommandToTagger.SET_HIT_SENSOR, 0);

                int delay = 0;
                
                // Mode 1 needs a nonzero delay, because a stored breakdownTime of 0 would read
                // back as mode 0; a delayCrashed of 0 is therefore sent as 1.
                if (delayCrashed.Value == 0)
                {
                    delay = 1;
                }
                else
                {
                    delay = delayCrashed.Value;
                }
                
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_BREAKDOWN_DELAY, delay);
            }
            else
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,
                      LowLevel.Translator.CommandToTagger.SET_HIT_SENSOR, 1);
            }
            
        };

        delayCrashed.onValueChanged += (value) =>
        {
            if (value >= 0 && value <= 15)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_BREAKDOWN_DELAY, value);
            }
        };
        delayDisconnect.onValueChanged += (value) =>
        {
            if (value >= 1 && value <= 5)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_DISCONNECT_DELAY, value);
            }
        };
        fireRate.onValueChanged += (value) =>
        {
            // The value goes up to 1200, so it is sent as a 2-byte value.
            if (value >= 30 && value <= 1200)
            {
                Handler.instance.SetValueToListTaggers2byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_FIRE_RATE, value);
            }
        };
        
        weaponType.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 255)
            {
                // The dropdown index is translated to the weapon type code before sending; the
                // panel reverses this with GetIndexByType.
                int type = WeaponSprites.instance.weaponsTypes[value];
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,LowLevel.Translator.CommandToTagger.SET_WEAPON_TYPE, Convert.ToInt32(type));
            }
        };
        volume.onValueChanged += (value) =>
        {
            if (value >= 0 && value <= 9)
            {
                // Control 7 is sent as 3; the 0..9 range keeps the sent value between 10 and 1.
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,
                      LowLevel.Translator.CommandToTagger.SET_VOLUME, (10 - value));
            }
        };
        ammoCount.onValueChanged += (value) =>
        {
            if (value >= 0 && value <= 250)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_CLIPS_COUNT, Convert.ToInt32(value));
            }
        };
        bulletCount.onValueChanged += (value) =>
        {
            if (value >= 0 && value <= 250)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_BULLET_COUNT, Convert.ToInt32(value));
            }
        };
        vibro.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 2)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_VIBRO, Convert.ToInt32(value));
            }
        };
        friendlyHit.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 1)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,
                      LowLevel.Translator.CommandToTagger.SET_FRIENDLYFIRE, Convert.ToInt32(value));
            }
        };
        secondHand.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 1)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_SECOND_HAND, Convert.ToInt32(value));
            }
        };

        semi_auto_realistic.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 1)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_SEMI_AUTO, Convert.ToInt32(value));
            }
        };
        // Options 0 and 1 are sent as the count and lock semi_shots. Option 2 unlocks semi_shots
        // and sends its current value when that value is in 2..15; otherwise nothing is sent until
        // semi_shots changes.
        semi_auto.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) < 2)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_SEMI_SHOTS_COUNT, Convert.ToInt32(value));
                semi_shots.SetInteractive(false);
            }
            else if(Convert.ToInt32(value) == 2)
            {
                semi_shots.SetInteractive(true);
                if (Convert.ToInt32(semi_shots.Value) >= 2 && Convert.ToInt32(semi_shots.Value) <= 15)
                {
                    Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_SEMI_SHOTS_COUNT, Convert.ToInt32(semi_shots.Value));
                }
            }
        };
        semi_shots.onValueChanged += (value) =>
        {
            // Counts below 2 are sent by semi_auto, so only 2..15 is sent here.
            if (value >= 2 && value <= 15)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_SEMI_SHOTS_COUNT, value);
            }
        };
        startReload.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 1)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,
                      LowLevel.Translator.CommandToTagger.SET_START_RELOAD, Convert.ToInt32(value));
            }
        };
        autoReload.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 1)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_AUTO_RELOAD, Convert.ToInt32(value));
            }
        };
        realisticReload.onValueChanged += (value) =>
        {
            if (Convert.ToInt32(value) >= 0 && Convert.ToInt32(value) <= 1)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers, LowLevel.Translator.CommandToTagger.SET_REALISTIC_RELOAD, Convert.ToInt32(value));
            }
        };
        reloadTime.onValueChanged += (value) =>
        {
            if (value >= 0 && value <= 15)
            {
                Handler.instance.SetValueToListTaggers1byte(HeadBandConfiguration.instance.selectedHeadbands[0],selectedTaggers,
                      LowLevel.Translator.CommandToTagger.SET_RELOAD_DELAY, value);
            }
        };
        

    }

    /// <summary>
    /// Clears the handlers on every control; weaponType's handlers are removed from its Dropdown
    /// component directly.
    /// </summary>
    void DeleteEvents()
    {
        damage.RemoveEvents();
        shotPower.RemoveEvents();
        shotColor.RemoveEvents();
        smartLighting.RemoveEvents();
        overHeat.RemoveEvents();
        maxTemperature.RemoveEvents();
        minTemperature.RemoveEvents();
        brightLighting.RemoveEvents();
        delayCrashed.RemoveEvents();
        hitSensor.RemoveEvents();
        delayDisconnect.RemoveEvents();
        fireRate.RemoveEvents(); 
        weaponType.GetComponent<Dropdown>().onValueChanged.RemoveAllListeners();
        volume.RemoveEvents();
        ammoCount.RemoveEvents();
        bulletCount.RemoveEvents();
        vibro.RemoveEvents();
        friendlyHit.RemoveEvents();
        secondHand.RemoveEvents();
        semi_auto_realistic.RemoveEvents();
        semi_auto.RemoveEvents();
        semi_shots.RemoveEvents();
        startReload.RemoveEvents();
        autoReload.RemoveEvents();
        realisticReload.RemoveEvents();
        reloadTime.RemoveEvents(); 
    }
    
    public void AddListenerPresetDropdown()
    {
        // Preset choices arrive through onPeek and are applied by OnvalueChangedDropdown.
        presetDropdown.onPeek += OnvalueChangedDropdown;
    } 
    public void DeleteListenerPresetDropdown()
    {
        presetDropdown.onPeek -= OnvalueChangedDropdown;
    }
    
    /// <summary>
    /// Points the preset dropdown at the option whose text equals the tagger's preset name; a
    /// tagger without a preset selects option 0, and an unmatched name leaves the dropdown
    /// unchanged.
    /// </summary>
    public void SelectAnotherDropdown(Tagger tag)
    {
        if (tag.preset == null)
        {
            presetDropdown.Value = 0;
            return;
        }
        
        for (int i = 0; i < presetDropdown.DropdownParameter.Dropdown.options.Count; i++)
        {
            if (presetDropdown.DropdownParameter.Dropdown.options[i].text == tag.preset.name)
            {
                presetDropdown.Value = i;
                return;
            }
        }
        
        
    }


    /// <summary>
    /// Writes the full preset config to each selected tagger behind the loading panel and counts
    /// the callbacks; after the last one, the selection is rebuilt so the panel shows the new
    /// values.
    /// </summary>
    void OnvalueChangedDropdown(PresetConfiguration preset)
    {
        if (preset == null) {
            return; 
        }
        PresetConfiguration weaponPreset = preset;

        
        int lastCounter = 0;

        // A snapshot, so the callbacks index a fixed list even if the selection changes in the
        // meantime.
        List<Tagger> tags =  new List<Tagger>(selectedTaggers);

        
        // Shown before sending; hidden again after the last callback or when assigning a preset
        // throws.
        LoadingPanelManager.instance.Toggle(true);

        for (int i = 0; i < tags.Count; i++)
        {
            TaggerHandler.instance.SetConfig(
                LowLevel.Translator.TaggerConfigScenario.fullConfig,
                selectedTaggers[i].currentBand,
                selectedTaggers[i],
                weaponPreset,
                msg =>
                {
                    Debug.Log(msg);
                    if (msg == Base.OK)
                    {
                        try
                        {
                            // lastCounter counts answers, so the preset goes to the tagger at the
                            // answer's position, which relies on answers arriving in request
                            // order.
                            tags[lastCounter].preset =  weaponPreset;
                        }
                        catch
                        {
                            Debug.Log("Error Index out of range Taggers preset");
                            LoadingPanelManager.instance.Toggle(false);
                        }
                    }
                    else if (msg == Base.UndefinedCommand)
                    {
                        // The warning text is chosen using the first selected tagger's headband
                        // id.
                        NotificationManager.CreateNotification(NotificationsUI.NotificationType.warning, "Предупреждение", NotificationManager.NotificationTranslation.GetTranslation(1, selectedTaggers[0].currentBand.id));

                    }

                    // Counted for every answer, success or not, so the loading panel closes once
                    // all taggers have replied.
                    lastCounter++;
                    if (lastCounter == tags.Count)
                    {
                        ReinitializeTags();
                        
                        LoadingPanelManager.instance.Toggle(false);
                    }
                    
                },
                Priority.Hight
            );    
        }
        
        
    }

    /// <summary>
    /// Re-adding each tagger gives the first one full SelectTager handling, including a device
    /// config request, and greys the differing controls for the rest; selectConfig(true) is then
    /// invoked on each tagger.
    /// </summary>
    public void ReinitializeTags()
    {
        // Copied first because ClearSelectedTags empties the list.
        Tagger[] tagss =  selectedTaggers.ToArray();
        
        ClearSelectedTags();

        foreach (var tag  in tagss)
        {
            AddTaggerSelected(tag);
            tag.selectConfig?.Invoke(true);
        }
    }
}
