/*
 * Lays out one control point's per-team progress elements. Grid and RectTransform layouts are
 * captured in the editor with Push or Push2Team and stored per scenario, with one set for more
 * than two teams and one for two or fewer. Init stores the point, initializes each element and
 * subscribes to point updates, clockwise changes and team count changes. UpdateScenarioUI applies
 * a layout and chooses which team elements are visible for the scenario. Elements call
 * UpdateSizesByValue from Show and Hide, and it chooses the layout by the number of visible
 * elements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlPointUI : MonoBehaviour
{
    /// <summary>
    /// Index i holds the layout for scenario enum value i + 1. Push appends entries, so they must
    /// be captured in scenario order.
    /// </summary>
    public List<GridLayotGroupData> scenariosView = new List<GridLayotGroupData>();
    public List<RectTransformData> scenariosViewRT = new List<RectTransformData>();
    /// <summary>
    /// These layouts are used when two or fewer teams, or two or fewer visible elements, apply.
    /// </summary>
    public List<GridLayotGroupData> scenariosView2Team = new List<GridLayotGroupData>();
    public List<RectTransformData> scenariosViewRT2Team = new List<RectTransformData>();
    public ControlPointGame currentPoint { get; private set; }
    [SerializeField]
    private GridLayoutGroup grid;
    [SerializeField]
    private RectTransform rt;
    [SerializeField]
    private List<ControlPointUIElement> values;

    public void Init(ControlPointGame controlPoint)
    {
        // Must be set before the elements are initialized: each element's Init calls Show, which
        // calls back UpdateSizesByValue, and that reads currentPoint.scenario.
        currentPoint = controlPoint;
        for (int i = 0; i < values.Count; i++)
        {
            values[i].Init(currentPoint, this);
        }
        AddListeners();
        UpdateScenarioUI();
    }

    private void AddListeners()
    {
        currentPoint.onUpdate += UpdateScenarioUI;
        currentPoint.onChangeClockwise += ChangeClockWiseElements;
        Team.onTeamCountChanged += UpdateScenarioUI;
    }

    private void RemoveListeners()
    {
        currentPoint.onUpdate -= UpdateScenarioUI;
        currentPoint.onChangeClockwise -= ChangeClockWiseElements;
        Team.onTeamCountChanged -= UpdateScenarioUI;
    }

    private void ChangeClockWiseElements()
    {
        for (int i = 0; i < values.Count; i++)
        {
            values[i].ChangeClockWise();
        }
    }

    public void UpdateSizesByValue()
    {
        try 
        {
            // Counts elements that are not hidden. Example: 3 visible elements select the
            // multi-team layout, while 2 select the two-team layout.
            int HaveEnable = 0;
            foreach(var j in values)
            {
                if(j.isHide == false)
                {
                    HaveEnable++;
                }
            }
            if(HaveEnable > 2)
            {
                // Scenario value 1 maps to index 0. A value with no captured entry throws, and the
                // catch only logs it.
                scenariosView[(int)currentPoint.scenario - 1].PushTo(grid);
                scenariosViewRT[(int)currentPoint.scenario - 1].PushToTransform(rt);
            }
            else
            {
                scenariosView2Team[(int)currentPoint.scenario - 1].PushTo(grid);
                scenariosViewRT2Team[(int)currentPoint.scenario - 1].PushToTransform(rt);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Error ControlPointUI " + ex.Message);
            return;
        }
    }


    public void UpdateScenarioUI()
    {
        try
        {
            // This choice is made by team count, but the Show and Hide calls below re-apply the
            // layout through UpdateSizesByValue, which uses the visible-element count.
            if(Team.GetTeamsCount() > 2)
            {
                scenariosView[(int)currentPoint.scenario - 1].PushTo(grid);
                scenariosViewRT[(int)currentPoint.scenario - 1].PushToTransform(rt);
            }
            else
            {
                scenariosView2Team[(int)currentPoint.scenario - 1].PushTo(grid);
                scenariosViewRT2Team[(int)currentPoint.scenario - 1].PushToTransform(rt);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Error ControlPointUI " + ex.Message);
        }


        // Resets every fill to counter-clockwise on each update; onChangeClockwise later toggles
        // the direction.
        for (int i = 0; i < values.Count; i++)
        {
            values[i].ChangeClockWise(false);
        }

        // Holding and Capture show only teams that have players, and Base shows only the owning
        // team. Seesaw hides all elements here and leaves each element's SetValue to show teams
        // with a value of at least 1.
        if (currentPoint.scenario == ControlPointGame.scenarioType.Holding)
        {
            ShowOnlyHavePlayersElements();
        }
        else if (currentPoint.scenario == ControlPointGame.scenarioType.Capture)
        {
            ShowOnlyHavePlayersElements();
        }
        else if (currentPoint.scenario == ControlPointGame.scenarioType.Base)
        {
            ShowAllElements(false);
            values[currentPoint.controlPoint.team].Show();
        }
        else if (currentPoint.scenario == ControlPointGame.scenarioType.Seesaw)
        {
            ShowAllElements(false);
        }
    }


    private void ShowAllElements(bool value)
    {
        for (int i = 0; i < values.Count; i++)
        {
            if (value)
            {
                values[i].Show();
            }
            else
            {
                values[i].Hide();
            }

        }
    }

    private void ShowOnlyHavePlayersElements()
    {
        foreach(var t in Gameplay.teams)
        {
            if (t.havePlayers)
                values[t.Index].Show();
            else
                values[t.Index].Hide();
        }
    }



    /// <summary>
    /// Editor helper: captures the current grid and RectTransform as the next scenario's layout for
    /// more than two teams.
    /// </summary>
    [ContextMenu("PUSH")]
    public void Push()
    {
        GridLayotGroupData gridData = new GridLayotGroupData();
        gridData.PullFrom(grid);
        scenariosView.Add(gridData);
        RectTransformData data = new RectTransformData();
        data.PullFromTransform(rt);
        scenariosViewRT.Add(data);
    }

    /// <summary>
    /// Editor helper: captures the next scenario's layout for two or fewer teams.
    /// </summary>
    [ContextMenu("PUSH 2 team")]
    public void Push2Team()
    {
        GridLayotGroupData gridData = new GridLayotGroupData();
        gridData.PullFrom(grid);
        scenariosView2Team.Add(gridData);
        RectTransformData data = new RectTransformData();
        data.PullFromTransform(rt);
        scenariosViewRT2Team.Add(data);
    }

    /// <summary>
    /// The unsubscribe covers the static Team.onTeamCountChanged, which would otherwise keep
    /// calling into this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        RemoveListeners();
    }
}
