/*
 * Binds a settings panel of dropdowns, steppers, checkboxes and input fields to one Scenario at a
 * time. ScenarioSpawner selects a row and calls InitSettings. InitSettings remembers that scenario
 * as currentScenario, pushes its general, score and game-ending values into the controls, and
 * locks the panel for admin scenarios. From then on, the handlers wired once in Start write each
 * edited control straight back into currentScenario and save it with SaveConfig, so InitSettings
 * must run before the first edit. InitScenario goes the other way: it copies the control values
 * into a given scenario, then raises that scenario's onUpdate and then onScenarioInit.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Parameters;
using I2.Loc;
using DG.Tweening;
using UpdaterUI.ScenarioBundle;

public class ScenarioConfiguration : MonoBehaviour
{

    #region Dropdowns

    /// <summary>
    /// Game mode as an int index, cast to and from GeneralSettingsScenario.GameMode whenever it is
    /// read or written.
    /// </summary>
    [SerializeField] private DropdownParameter gameMode;

    /// <summary>
    /// Player preset chooser. The scenario stores the preset's UID while the control works with a
    /// list index, so GetPresetIndexByUID and GetUIDByIndex translate between them.
    /// </summary>
    [SerializeField] private PresetDropdown playersPreset;

    /// <summary>
    /// Team count; InitSettings clamps it to 1..4 to match the four team name fields.
    /// </summary>
    [SerializeField] private MultyTypeIntParameter teamAmount;

    /// <summary>
    /// Friendly fire value, stored in the scenario as a byte and held here as an int.
    /// </summary>
    [SerializeField] private MultyTypeIntParameter friendlyFire;

    #endregion

    #region Checkboxes

    /// <summary>
    /// Score awarded per event; these integers go into scoreSettings unchanged, in both directions.
    /// </summary>
    [SerializeField] private MultyTypeIntParameter hit;

    [SerializeField] private MultyTypeIntParameter kill;

    [SerializeField] private MultyTypeIntParameter hitTeammate;

    [SerializeField] private MultyTypeIntParameter killTeammate;

    [SerializeField] private MultyTypeIntParameter injure;

    [SerializeField] private MultyTypeIntParameter death;

    [SerializeField] private MultyTypeIntParameter ressurection;

    [SerializeField] private MultyTypeIntParameter controlPointHit;

    [SerializeField] private MultyTypeIntParameter controlPointHold;

    [SerializeField] private MultyTypeIntParameter bombPlanted;

    [SerializeField] private MultyTypeIntParameter bombDefused;

    /// <summary>
    /// Maps to scoreSettings.multiKill.
    /// </summary>
    [SerializeField] private MultyTypeIntParameter killDifferentEnemies;

    [SerializeField] private MultyTypeIntParameter hitDifferentEnemies;

    [SerializeField] private MultyTypeIntParameter dontDieInFirstMinutes;


    [SerializeField] private MultyTypeIntParameter dontInjureInFirstMinutes;

    #endregion

    #region Ending Game

    /// <summary>
    /// Game-ending conditions. Most are booleans on endingGame carried as 0 or 1 in the control,
    /// while score and kills are plain integer thresholds.
    /// </summary>
    [SerializeField] private MultyTypeIntParameter time;

    [SerializeField] private MultyTypeIntParameter controlPointCapture;

    [SerializeField] private MultyTypeIntParameter bombExplode;

    [SerializeField] private MultyTypeIntParameter bombDefuse;

    [SerializeField] private MultyTypeIntParameter killedAllEnemies;

    [SerializeField] private MultyTypeIntParameter baseDestroyed;

    [SerializeField] private MultyTypeIntParameter vipKilled;

    [SerializeField] private MultyTypeIntParameter kills;

    [SerializeField] private MultyTypeIntParameter score;
    /// <summary>
    /// Maps to generalSettings.applyOnWarmup, held as 0 or 1.
    /// </summary>
    [SerializeField] private MultyTypeIntParameter applySettingsWarmup;

    #endregion

    #region Input fields
    /// <summary>
    /// Round length split into hours, minutes and seconds; the scenario stores one total in seconds
    /// in roundTime.
    /// </summary>
    [SerializeField] private InputFieldUIntParameter timeRoundH;
    [SerializeField] private InputFieldUIntParameter timeRoundM;
    [SerializeField] private InputFieldUIntParameter timeRoundS;

    /// <summary>
    /// Start delay shown as minutes and seconds of startDelay, which is stored in seconds.
    /// </summary>
    [SerializeField] private InputFieldUIntParameter timeToStartM;
    [SerializeField] private InputFieldUIntParameter timeToStartS;
    #endregion

    /// <summary>
    /// Scenario name and the four team names; an edit to ValueName also refreshes the row label and
    /// raises onNameChanged.
    /// </summary>
    [SerializeField] private StringInputField ValueName, teamFirst, teamSecond, teamThird, teamFourth;

    /// <summary>
    /// Scenario being edited; set by InitSettings and read by every handler in AddListeners.
    /// </summary>
    private Scenario currentScenario;


    [Header("Special Scenario")]
    [SerializeField] private SpecialScenarioConfigurator specialScenarioConfigurator;
    /// <summary>
    /// Stepper selecting the special scenario type; a change re-runs
    /// SpecialScenarioConfigurator.InitSpecialScenario so its options follow the new type.
    /// </summary>
    [SerializeField] private MultyTypeIntParameter specialScenarioStepper;

    private void Start()
    {
        // Handlers are attached once for the component's lifetime and always act on whatever
        // currentScenario holds at the moment of the edit.
        AddListeners();
    }

    /// <summary>
    /// Raised at the end of InitScenario, after the scenario's own onUpdate.
    /// </summary>
    public Action onScenarioInit;

    // вызываем при выборе сценария в UI
    public void InitSettings(ScenarioUI scenarioObject)
    {
        var scenario = scenarioObject.currentScenario;
        // currentScenario is set before any control is touched, so every later edit lands on this
        // scenario.
        currentScenario = scenario;
        specialScenarioConfigurator.InitSpecialScenario(scenario);
        // The stored preset UID is looked up in the preset list and turned into a list index for
        // the dropdown.
        playersPreset.Value = playersPreset.GetPresetIndexByUID(scenario.generalSettings.presetUID);
        ValueName.Value = scenario.generalSettings.scenarioName;
        // Clamps only what is shown: a stored 0 shows as 1 and a stored 6 as 4, while the stored
        // count itself is left as it is.
        teamAmount.Value = Mathf.Clamp(scenario.generalSettings.teamCount, 1, 4);
        // Reads indices 0 to 3, so teamNames must hold at least four entries.
        teamFirst.Value = scenario.generalSettings.teamNames[0];
        teamSecond.Value = scenario.generalSettings.teamNames[1];
        teamThird.Value = scenario.generalSettings.teamNames[2];
        teamFourth.Value = scenario.generalSettings.teamNames[3];
        // Convert.ToInt32 widens the stored byte to the control's int.
        friendlyFire.Value = Convert.ToInt32(scenario.generalSettings.friendlyFire);
        gameMode.Value = ((int)scenario.generalSettings.gameMode);
        // The stored boolean becomes 1 for true and 0 for false.
        applySettingsWarmup.Value = Convert.ToInt32(scenario.generalSettings.applyOnWarmup);

        // score settings
        hit.Value = scenario.scoreSettings.hit;
        kill.Value = scenario.scoreSettings.kill;
        hitTeammate.Value = scenario.scoreSettings.hitMate;
        killTeammate.Value = scenario.scoreSettings.killMate;
        injure.Value = scenario.scoreSettings.injury;
        death.Value = scenario.scoreSettings.death;
        ressurection.Value = scenario.scoreSettings.revive;
        controlPointHit.Value = scenario.scoreSettings.hitCP;
        controlPointHold.Value = scenario.scoreSettings.holdCP;
        bombPlanted.Value = scenario.scoreSettings.bombPlant;
        bombDefused.Value = scenario.scoreSettings.bombDefuse;
        killDifferentEnemies.Value = scenario.scoreSettings.multiKill;

        // ending game

        time.Value = Convert.ToInt32(scenario.endingGame.time);
        // Boolean end conditions become 0 or 1 through Convert.ToInt32; score and kills are
        // integers copied as they are.
        controlPointCapture.Value = Convert.ToInt32(scenario.endingGame.CP);
        bombExplode.Value = Convert.ToInt32(scenario.endingGame.bomb);
        bombDefuse.Value = Convert.ToInt32(scenario.endingGame.bombDefused);
        killedAllEnemies.Value = Convert.ToInt32(scenario.endingGame.allEnemesKilled);
        score.Value = scenario.endingGame.score;
        baseDestroyed.Value = Convert.ToInt32(scenario.endingGame.baseDestroy);
        vipKilled.Value = Convert.ToInt32(scenario.endingGame.vipKill);
        kills.Value = scenario.endingGame.kills;

        // Splits roundTime in seconds. For example, 3725 gives 1 h (3725 / 3600), 2 min (125 / 60)
        // and 5 s (3725 % 60).
        timeRoundH.Value = scenario.generalSettings.roundTime / 3600;
        timeRoundM.Value = (scenario.generalSettings.roundTime % 3600) / 60;
        timeRoundS.Value = scenario.generalSettings.roundTime % 60;

        // Only minutes within the hour are shown: a startDelay of 125 gives 2 min and 5 s, and any
        // whole hours are dropped by the % 3600.
        timeToStartM.Value = (scenario.generalSettings.startDelay % 3600) / 60;
        timeToStartS.Value = scenario.generalSettings.startDelay % 60;

        // Admin scenarios are shown read-only and half transparent; user scenarios stay editable.
        SetInteractible(!scenario.isAdminScenario);
        // The stepper is set last, after InitSpecialScenario has already prepared the special
        // options for this scenario.
        specialScenarioStepper.Value = scenario.specialScenarioID;
    }

    // вызываем, когда новый сценарий создается как копия - он иниициализируется данными сценария, выбранного в списке
    public void InitScenario(ScenarioUI scenarioObject)
    {
        // Writes the current control values into the given scenario, the reverse direction of
        // InitSettings.
        var scenario = scenarioObject.currentScenario;

        // Special scenario options are copied over first, before the general fields.
        specialScenarioConfigurator.SetToScenarioSpecial(scenario);

        // The dropdown index is mapped back to the preset's UID.
        scenario.generalSettings.presetUID = playersPreset.GetUIDByIndex(playersPreset.Value);
        scenario.generalSettings.scenarioName = ValueName.Value;
        scenario.generalSettings.teamCount = teamAmount.Value;
        scenario.generalSettings.teamNames[0] = teamFirst.Value;
        scenario.generalSettings.teamNames[1] = teamSecond.Value;
        scenario.generalSettings.teamNames[2] = teamThird.Value;
        scenario.generalSettings.teamNames[3] = teamFourth.Value;
        // The cast narrows the control's int to the byte field.
        scenario.generalSettings.friendlyFire = (byte)friendlyFire.Value;
        scenario.generalSettings.gameMode = ((GeneralSettingsScenario.GameMode)gameMode.Value);

        // Any nonzero control value becomes true.
        scenario.generalSettings.applyOnWarmup = Convert.ToBoolean(applySettingsWarmup.Value);

        // score settings
        scenario.scoreSettings.hit = hit.Value;
        scenario.scoreSettings.kill = kill.Value;
        scenario.scoreSettings.hitMate = hitTeammate.Value;
        scenario.scoreSettings.killMate = killTeammate.Value;
        scenario.scoreSettings.injury = injure.Value;
        scenario.scoreSettings.death = death.Value;
        scenario.scoreSettings.revive = ressurection.Value;
        scenario.scoreSettings.hitCP = controlPointHit.Value;
        scenario.scoreSettings.holdCP = controlPointHold.Value;
        scenario.scoreSettings.bombPlant = bombPlanted.Value;
        scenario.scoreSettings.bombDefuse = bombDefused.Value;
        scenario.scoreSettings.multiKill = killDifferentEnemies.Value;

        // Checkbox values turn into booleans: 0 is false, anything else is true.
        scenario.endingGame.time = Convert.ToBoolean(time.Value);
        scenario.endingGame.CP = Convert.ToBoolean(controlPointCapture.Value);
        scenario.endingGame.bomb = Convert.ToBoolean(bombExplode.Value);
        scenario.endingGame.allEnemesKilled = Convert.ToBoolean(killedAllEnemies.Value);
        scenario.endingGame.score = score.Value;
        scenario.endingGame.baseDestroy = Convert.ToBoolean(baseDestroyed.Value);
        scenario.endingGame.bombDefused = Convert.ToBoolean(bombDefuse.Value);
        scenario.endingGame.vipKill = Convert.ToBoolean(vipKilled.Value);
        scenario.endingGame.kills = kills.Value;

        // Recombines the three fields into seconds: 1 h 2 min 5 s gives 3600 + 120 + 5 = 3725.
        scenario.generalSettings.roundTime = 3600 * timeRoundH.Value + 60 * timeRoundM.Value + timeRoundS.Value;
        // Start delay is minutes times 60 plus seconds: 2 min 5 s gives 125.
        scenario.generalSettings.startDelay = 60 * timeToStartM.Value + timeToStartS.Value;

        // The stepper index is cast to SpecialScenarioType, so the stepper's range must match the
        // enum's values.
        scenario.specialScenarioOptions.scenarioType = (SpecialScenarioOptions.SpecialScenarioType)specialScenarioStepper.Value;

        // onUpdate lets bound ScenarioUI rows redraw before listeners of onScenarioInit run.
        scenario.onUpdate?.Invoke();
        onScenarioInit?.Invoke();
    }

    /// <summary>
    /// Raised after a name edit is saved; ScenarioSpawner uses it to resend the scenario list to
    /// the admin menu.
    /// </summary>
    public Action onNameChanged;

    /// <summary>
    /// Wires each control to its field in currentScenario. Every handler assigns the field and then
    /// calls SaveConfig, so each single edit is persisted at once. The handlers dereference
    /// currentScenario, so a control changing before InitSettings has run would have no scenario to
    /// write to.
    /// </summary>
    private void AddListeners()
    {

        playersPreset.onPeek += (value) =>
        {
            // A null pick clears the preset by storing -1.
            if (value == null)
            {
                currentScenario.generalSettings.presetUID = -1;
            }
            else
            {
                currentScenario.generalSettings.presetUID = value.UID;
            }
            currentScenario.SaveConfig();
        };

        // A name change also raises onUpdate so the row label redraws, then onNameChanged so the
        // admin menu list is resent.
        ValueName.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.scenarioName = value;
            currentScenario.SaveConfig();
            currentScenario.onUpdate?.Invoke();
            onNameChanged?.Invoke();
        };

        teamAmount.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.teamCount = value;
            currentScenario.SaveConfig();
        };

        teamFirst.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.teamNames[0] = value;
            currentScenario.SaveConfig();
        };

        teamSecond.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.teamNames[1] = value;
            currentScenario.SaveConfig();
        };

        teamThird.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.teamNames[2] = value;
            currentScenario.SaveConfig();
        };

        friendlyFire.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.friendlyFire = value;
            currentScenario.SaveConfig();
        };

        teamFourth.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.teamNames[3] = value;
            currentScenario.SaveConfig();
        };

        gameMode.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.gameMode = ((GeneralSettingsScenario.GameMode)value);
            currentScenario.SaveConfig();
        };

        applySettingsWarmup.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.applyOnWarmup = Convert.ToBoolean(value);
            currentScenario.SaveConfig();
        };

        // The type is stored before InitSpecialScenario runs, so the configurator rebuilds its
        // options for the new type.
        specialScenarioStepper.onValueChanged += (value) =>
        {
            currentScenario.specialScenarioOptions.scenarioType = (SpecialScenarioOptions.SpecialScenarioType)value;
            specialScenarioConfigurator.InitSpecialScenario(currentScenario);
            currentScenario.SaveConfig();
        };

        // Each of the three round time fields recomputes the whole total from all three current
        // values, so changing only the minutes keeps the hours and seconds.
        timeRoundH.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.roundTime = 3600 * timeRoundH.Value + 60 * timeRoundM.Value + timeRoundS.Value;
            currentScenario.SaveConfig();
        };

        timeRoundM.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.roundTime = 3600 * timeRoundH.Value + 60 * timeRoundM.Value + timeRoundS.Value;
            currentScenario.SaveConfig();
        };

        timeRoundS.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.roundTime = 3600 * timeRoundH.Value + 60 * timeRoundM.Value + timeRoundS.Value;
            currentScenario.SaveConfig();
        };

        // The start delay is recomputed the same way from both of its fields.
        timeToStartM.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.startDelay = 60 * timeToStartM.Value + timeToStartS.Value;
            currentScenario.SaveConfig();
        };

        timeToStartS.onValueChanged += (value) =>
        {
            currentScenario.generalSettings.startDelay = 60 * timeToStartM.Value + timeToStartS.Value;
            currentScenario.SaveConfig();
        };

        // Score handlers copy the integer unchanged.
        hit.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.hit = value;
            currentScenario.SaveConfig();
        };

        kill.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.kill = value;
            currentScenario.SaveConfig();
        };

        hitTeammate.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.hitMate = value;
            currentScenario.SaveConfig();
        };

        killTeammate.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.killMate = value;
            currentScenario.SaveConfig();
        };

        injure.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.injury = value;
            currentScenario.SaveConfig();
        };

        death.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.death = value;
            currentScenario.SaveConfig();
        };

        ressurection.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.revive = value;
            currentScenario.SaveConfig();
        };

        controlPointHit.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.hitCP = value;
            currentScenario.SaveConfig();
        };

        controlPointHold.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.holdCP = value;
            currentScenario.SaveConfig();
        };

        bombPlanted.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.bombPlant = value;
            currentScenario.SaveConfig();
        };

        bombDefused.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.bombDefuse = value;
            currentScenario.SaveConfig();
        };

        killDifferentEnemies.onValueChanged += (value) =>
        {
            currentScenario.scoreSettings.multiKill = value;
            currentScenario.SaveConfig();
        };

        // End-condition handlers convert 0 to false and any other value to true.
        time.onValueChanged += (value) =>
        {
            currentScenario.endingGame.time = Convert.ToBoolean(value);
            currentScenario.SaveConfig();
        };

        controlPointCapture.onValueChanged += (value) =>
        {
            currentScenario.endingGame.CP = Convert.ToBoolean(value);
            currentScenario.SaveConfig();
        };

        bombExplode.onValueChanged += (value) =>
        {
            currentScenario.endingGame.bomb = Convert.ToBoolean(value);
            currentScenario.SaveConfig();
        };

        killedAllEnemies.onValueChanged += (value) =>
        {
            currentScenario.endingGame.allEnemesKilled = Convert.ToBoolean(value);
            currentScenario.SaveConfig();
        };

        // score and kills stay integers, unlike the boolean conditions.
        score.onValueChanged += (value) =>
        {
            currentScenario.endingGame.score = value;
            currentScenario.SaveConfig();
        };

        baseDestroyed.onValueChanged += (value) =>
        {
            currentScenario.endingGame.baseDestroy = Convert.ToBoolean(value);
            currentScenario.SaveConfig();
        };

        bombDefuse.onValueChanged += (value) =>
        {
            currentScenario.endingGame.bombDefused = Convert.ToBoolean(value);
            currentScenario.SaveConfig();
        };

        vipKilled.onValueChanged += (value) =>
        {
            currentScenario.endingGame.vipKill = Convert.ToBoolean(value);
            currentScenario.SaveConfig();
        };

        kills.onValueChanged += (value) =>
        {
            currentScenario.endingGame.kills = value;
            currentScenario.SaveConfig();
        };

    }

    
    /// <summary>
    /// Canvas groups of the settings tabs, driven together by ShowConfigurator and SetInteractible.
    /// </summary>
    [Header("Menu vision")]
    [SerializeField] private List<CanvasGroup> SettingsTabs;

    

    /// <summary>
    /// Shows or hides all settings tabs together; ScenarioSpawner hides them when no row is
    /// selected.
    /// </summary>
    public void ShowConfigurator(bool flag)
    {
        foreach (var item in SettingsTabs)
        {
            item.AlphaAndRaycastAndInteractiveToggle(flag);
        }
    }

    /// <summary>
    /// Locks or unlocks every tab. Locked tabs block no raycasts and sit at half alpha, so their
    /// controls can't be clicked.
    /// </summary>
    private void SetInteractible(bool flag)
    {
        foreach (var item in SettingsTabs)
        {
            item.interactable = flag;
            item.blocksRaycasts = flag;
            item.alpha = flag?1:.5f;
        }
    }


}
