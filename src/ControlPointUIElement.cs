/*
 * Shows one team's progress on a control point: current and maximum value text, a radial fill, and
 * a filled or empty dot. Visibility is toggled through a CanvasGroup and a LayoutElement. Init
 * colours the element for its team, subscribes SetValue to that team's value event and to the
 * point's general update, then shows the element and refreshes it. Show and Hide notify the parent
 * ControlPointUI so its layout follows the number of visible elements.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ControlPointUIElement : MonoBehaviour
{
    [SerializeField]
    private Image fillEllipse;
    [SerializeField]
    private Image emptyDot;
    [SerializeField]
    private Image FillDot;
    [SerializeField]
    private Text currentValueText;
    [SerializeField]
    private Text maxValueText;
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private LayoutElement layoutElement;
    /// <summary>
    /// Set in the inspector; it indexes the point's values, valuesMax and onValueChanged arrays and
    /// the team colour table.
    /// </summary>
    [SerializeField]
    private int team;

    public bool isHide { get; private set; }
    private bool currentClockWise;
    public Action hide;


    private ControlPointGame currentPoint;
    private ControlPointUI controlPointUI;

    public void SetValue()
    {
        currentValueText.text = $"{currentPoint.values[team]}";
        // The displayed value is clamped to the maximum. Example: a value of 12 with a maximum of
        // 10 shows "10".
        if (currentPoint.values[team] > currentPoint.valuesMax[team])
        {
            currentValueText.text = $"{currentPoint.valuesMax[team]}";
        }
        maxValueText.text = $"{currentPoint.valuesMax[team]}";

        float value = currentPoint.GetValue(team);
        fillEllipse.fillAmount = value;
        // A fill of exactly zero shows the empty dot; any other value shows the filled dot.
        if (value == 0)
        {
            FillDot.gameObject.SetActive(false);
            emptyDot.gameObject.SetActive(true);
        }
        else
        {
            FillDot.gameObject.SetActive(true);
            emptyDot.gameObject.SetActive(false);
        }

        // Seesaw shows the element only when the raw value is at least 1, and Base shows it only
        // for the owning team. In other scenarios this method can show the element when the fill
        // is non-zero but never hides it.
        if (currentPoint.scenario == ControlPointGame.scenarioType.Seesaw)
        {
            if (currentPoint.values[team] < 1)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
        else if (currentPoint.scenario == ControlPointGame.scenarioType.Base)
        {
            if (currentPoint.controlPoint.team != team)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
        else
        {
            if (value != 0)
            {
                if (isHide)
                {
                    Show();
                }
            }
        }
    }

    /// <summary>
    /// Toggles the fill direction in response to the point's onChangeClockwise. The overload below
    /// sets the direction explicitly for ControlPointUI's reset.
    /// </summary>
    public void ChangeClockWise()
    {
        currentClockWise = !currentClockWise;
        fillEllipse.fillClockwise = currentClockWise;
    }

    public void ChangeClockWise(bool value)
    {
        currentClockWise = value;
        fillEllipse.fillClockwise = currentClockWise;
    }

    private void Recolor()
    {
        // Both dots are enabled so that both receive the colour; SetValue then deactivates one of
        // them.
        FillDot.gameObject.SetActive(true);
        emptyDot.gameObject.SetActive(true);
        Color32 color = SpawnerSettings.TEAM_COLORS_STATIC[team];
        fillEllipse.color = color;
        FillDot.color = color;
        emptyDot.color = color;

    }



    public void Init(ControlPointGame point, ControlPointUI controlPointUI)
    {
        currentPoint = point;
        this.controlPointUI = controlPointUI;
        Recolor();
        currentPoint.onValueChanged[team] += SetValue;
        currentPoint.onUpdate += SetValue;
        // Shown before SetValue runs, because outside Seesaw and Base, SetValue never hides the
        // element, so the element starts visible.
        Show();
        SetValue();
        hide += Hide;
    }



    public void Show()
    {
        isHide = false;
        canvasGroup.AlphaAndRaycastAndInteractiveToggle(true);
        layoutElement.ignoreLayout = false;
        controlPointUI.UpdateSizesByValue();
    }


    public void Hide()
    {
        isHide = true;
        canvasGroup.AlphaAndRaycastAndInteractiveToggle(false);
        layoutElement.ignoreLayout = true;
        controlPointUI.UpdateSizesByValue();
    }

}
