/*
 * Binds a settings panel to one selected control point. InitConfiguration fills each widget from
 * the point's fields and subscribes to the point's update and delete events. Each widget's change
 * handler sends one command for that point through AdditionalHandler.instance. When the point
 * reports a config update, the panel reloads from it; when the point is deleted, the panel hides.
 * Start builds the per-scenario group lists and attaches all handlers, so it must run before
 * widget changes or scenario layouts are used.
 */
using System.Collections.Generic;
using UnityEngine;
using Parameters;
using System;
using static LowLevel.Translator;

public class ControlPointConfiguration : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; whichever instance wakes last is the one reachable here.
    /// </summary>
    public static ControlPointConfiguration instance;

    [Header("Parameters UI")]
    [SerializeField]
    private DropdownParameter team;
    [SerializeField]
    private LocalizedStringStepper scenarioType;
    [SerializeField]
    private List<InputFieldIntParameter> holdTimeSec;
    [SerializeField]
    private List<InputFieldIntParameter> holdTimeMin;
    [SerializeField]
    private InputFieldIntParameter radiationSec;
    [SerializeField]
    private InputFieldIntParameter radiationMin;
    [SerializeField]
    private StringStepperParameter radiationValue;
    [SerializeField]
    private List<InputFieldIntParameter> hits;
    [SerializeField]
    private LocalizedStringStepper friendlyFire;
    [SerializeField]
    private LocalizedStringStepper hitMode;
    [SerializeField]
    private InputFieldStepper immunity;
    [SerializeField]
    private InputFieldIntParameter brightLED;
    [SerializeField]
    private InputFieldStepper power;

    [Header("Canvas to show")]
    [SerializeField]
    private CanvasGroup canvas;

    [Header("Group Of Parameters")]
    [SerializeField]
    private List<CanvasGroup> parametersCanvas;
    /// <summary>
    /// Filled in Start from the four lists below, so index 0 holds the groups shown for scenario 1.
    /// </summary>
    [SerializeField] private List<List<CanvasGroup>> showForScenario = new List<List<CanvasGroup>>();
    [SerializeField] private List<CanvasGroup> showForScenario_1;
    [SerializeField] private List<CanvasGroup> showForScenario_2;
    [SerializeField] private List<CanvasGroup> showForScenario_3;
    [SerializeField] private List<CanvasGroup> showForScenario_4;


    /// <summary>
    /// Point every change handler sends commands to; InitConfiguration replaces it.
    /// </summary>
    private ControlPoint selectedPoint;

    [Header("Preset Dropdown")]
    [SerializeField] private PresetDropdown presetDropdown;

    [SerializeField] private UpdateMenuAdditional updateMenuAdditional;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Add order fixes the mapping: index i must correspond to scenario i + 1.
        showForScenario.Add(showForScenario_1);
        showForScenario.Add(showForScenario_2);
        showForScenario.Add(showForScenario_3);
        showForScenario.Add(showForScenario_4);
        AddListeners();
    }

    /// <summary>
    /// Reloads all widgets from the same point. InitConfiguration first unsubscribes, then
    /// resubscribes, so repeated updates do not pile up handlers.
    /// </summary>
    private void OnUpdateConfig()
    {
        InitConfiguration(selectedPoint);
        Debug.Log("Update config");
    }

    public void InitConfiguration(ControlPoint point)
    {
        // Detach from the previous point first, so its later updates or deletion no longer drive
        // this panel.
        if (selectedPoint != null)
        {
            DeleteEventPoint(selectedPoint);
        }

        Show();

        selectedPoint = point;
        AddEventPoint(selectedPoint);

        team.Value = point.team;
        // The point stores the scenario one-based and the stepper is zero-based, so scenario 2
        // shows as index 1.
        scenarioType.Value = point.scenario - 1;
        
        // Must run after selectedPoint is assigned, because it reads the scenario from that point.
        CheckActiveParameters();

        // Exactly four entries are read from each list. The serialized lists and the point's
        // arrays therefore need at least four items each.
        for (int i = 0; i < 4; i++)
        {
            holdTimeSec[i].Value = point.hold_time_sec[i];
            holdTimeMin[i].Value = point.hold_time_min[i];
            hits[i].Value = point.hits[i];
        }
        
        radiationSec.Value = point.period_radiation_sec;
        radiationMin.Value = point.period_radiation_min;
        radiationValue.Value = point.period_radiation_val;

        friendlyFire.Value = point.f_friendly_fire;
        immunity.Value = point.immunity;
        brightLED.Value = point.bright_led;
        power.Value = point.powershot;
        // For devices without a hit mode, the stepper shows 0 and is locked.
        if(point.HaveHitMode)
        {
            hitMode.SetInteractable(true);
            hitMode.Value = point.hitMode;
        }
        else
        {
            hitMode.Value = 0;
            hitMode.SetInteractable(false);
        }

        updateMenuAdditional.Set(point);
    }

    /// <summary>
    /// Dims every parameter group to alpha 0.2 and blocks interaction, then fully enables only the
    /// groups listed for the point's scenario. A scenario outside 1 to 4 gives an index outside
    /// showForScenario.
    /// </summary>
    void CheckActiveParameters()
    {
        int id = selectedPoint.scenario - 1;
        scenarioType.Value = id;

        foreach (var value in parametersCanvas)
        {
            value.AlphaInteractive(0.2f, false);
        }
        foreach (var value in showForScenario[id])
        {
            value.AlphaAndRaycastAndInteractiveToggle(true);
        }
    }

    /// <summary>
    /// Passed as the callback with the scenario command. It reads the scenario from selectedPoint
    /// again rather than from the stepper.
    /// </summary>
    void AfterChangeScenario(Base msg)
    {
        CheckActiveParameters();
    }

    /// <summary>
    /// Each handler reads selectedPoint when it fires, so commands go to whichever point is
    /// selected at that moment.
    /// </summary>
    private void AddListeners()
    {
        scenarioType.onValueChanged += (int value) =>
        {
            // Converts the zero-based stepper index back to the one-based scenario number.
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_ScenarioType, new List<int> { value + 1 }, AfterChangeScenario);
        };

        team.onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_Team, new List<int> { value });
        };

        //hold_time
        holdTimeSec[0].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HoldTimeSec_A, new List<int> { value });
        };
        holdTimeSec[1].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HoldTimeSec_B, new List<int> { value });
        };
        holdTimeSec[2].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HoldTimeSec_C, new List<int> { value });
        };
        holdTimeSec[3].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HoldTimeSec_D, new List<int> { value });
        };
        holdTimeMin[0].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HoldTimeMin_A, new List<int> { value });
        };
        holdTimeMin[1].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HoldTimeMin_B, new List<int> { value });
        };
        holdTimeMin[2].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HoldTimeMin_C, new List<int> { value });
        };
        holdTimeMin[3].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HoldTimeMin_D, new List<int> { value });
        };


        //hit
        hits[0].onValueChanged += (int value) =>
        {
            // Sends the hit count as two items, value >> 8 followed by value unmasked; for
            // example, 300 gives {1, 300}.
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HitMsg_A, new List<int> { value >> 8, value });
        };
        hits[1].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HitMsg_B, new List<int> { value >> 8, value });
        };
        hits[2].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HitMsg_C, new List<int> { value >> 8, value });
        };
        hits[3].onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HitMsg_D, new List<int> { value >> 8, value });
        };


        // Radiation

        radiationSec.onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_PeriodRadiation_sec, new List<int> { value });
        };

        radiationMin.onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_PeriodRadiation_min, new List<int> { value });
        };

        radiationValue.onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_PeriodRadiation_val, new List<int> { value });
        };

        friendlyFire.onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_FriendlyFire, new List<int> { value });
        };

        immunity.OnValueStringStepperChanged += (string value) =>
        {
            // The stepper reports a decimal string, which is scaled by ten and truncated, so "1.5"
            // becomes 15. Convert.ToDecimal parses with the current culture.
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_Immunity, new List<int> { (int)(Convert.ToDecimal(value) * 10) });
        };

        brightLED.onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_BrightLED, new List<int> { value });
        };

        //Power
        power.onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_PowerShot, new List<int> { value });
        };

        hitMode.onValueChanged += (int value) =>
        {
            AdditionalHandler.instance.SetValue(selectedPoint, CommandToControlPoint.C_HitMode, new List<int> { value});
        };

        // Picking a preset applies it to the selected point.
        presetDropdown.onPeek += OnPresetPeek;
    }

    public void Show()
    {
        canvas.AlphaAndRaycastAndInteractiveToggle(true);
    }

    public void Hide()
    {
        canvas.AlphaAndRaycastAndInteractiveToggle(false);
    }

    /// <summary>
    /// When called from InitConfiguration, selectedPoint and point are the same object, because
    /// selectedPoint is set first.
    /// </summary>
    void AddEventPoint(ControlPoint point)
    {
        selectedPoint.onConfigUpdate += OnUpdateConfig;
        point.onDelete += HideAfterDelete;
    }

    void DeleteEventPoint(ControlPoint point)
    {
        // Called with the old selectedPoint before it is replaced, so both lines detach from the
        // same point.
        selectedPoint.onConfigUpdate -= OnUpdateConfig;
        point.onDelete -= HideAfterDelete;
    }

    void HideAfterDelete()
    {
        Hide();
    }

    #region Preset Dropdown
    public void OnPresetPeek(PresetConfiguration preset)
    {
        if (preset == null) return;

        // The local copy keeps the reply bound to the point the preset was sent to, even if
        // another point is selected before the reply arrives.
        ControlPoint device = selectedPoint;

        // The loading panel stays up until the callback runs. On OK, the point's UpdateConfig is
        // called.
        LoadingPanelManager.instance.Toggle(true);

        AdditionalHandler.instance.SetConfig(device, preset, (msg) =>
        {
            if (msg == Base.OK)
                device.UpdateConfig();
            LoadingPanelManager.instance.Toggle(false);
        });
    }
    #endregion
}
