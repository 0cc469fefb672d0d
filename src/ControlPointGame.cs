/*
 * Tracks progress for four team slots on one control point, under a scenario read from the linked
 * ControlPoint. Init subscribes to the point's updates and sizes valuesMax from its hold times or
 * hit counts. Tick, SetValue and Sync then change values, and each change fires that team's
 * onValueChanged entry when one is set. Activate clears progress, while the parameterless
 * UpdateValues keeps it and only refreshes the maxima.
 */
using System;
using UnityEngine;

public class ControlPointGame {
    public ControlPoint controlPoint;
    public enum scenarioType {
        Holding = 1,
        Capture = 2,
        Base = 3,
        Seesaw = 4,
    }
    public Action[] onValueChanged = new Action[4];
    public int[] values = new int[4];
    /// <summary>
    /// In Holding, valuesMax is in seconds (minutes*60+seconds); in the other scenarios it is that
    /// team's hit count.
    /// </summary>
    public int[] valuesMax = new int[4];

    int m_completedTeam = -1;
    public int completedTeam {
        get {
            return m_completedTeam;
        }
        private set {
            m_completedTeam = value;
        }
    }

    public int activateTeam = -1;

    public ControlPointGame.scenarioType scenario;

    public bool isActive {
        get; private set;
    }

    public void ActivateHolding(int team) {
        activateTeam = team;
    }

    public void Activate() {
        UpdateValues(true);
    }
    public void Deactivate() {
        activateTeam = -1;
    }

    /// <summary>
    /// With no active team (-1), IncrementValue returns without changing anything.
    /// </summary>
    public void Tick() {
        if (scenario == scenarioType.Holding) {
            IncrementValue(activateTeam);
        }
    }

    public void Complete(int team) {
        values[team] = valuesMax[team];
        completedTeam = team;
        onValueChanged[team]?.Invoke();
    }

    public void Sync(int value_1, int value_2, byte scenario, int team, byte isActive) {
        // The scenario byte is written to the ControlPoint first because UpdateValues reads it
        // back from there; maxima are recomputed but values are not cleared.
        if (this.scenario != (scenarioType)scenario) {
            controlPoint.scenario = scenario;
            UpdateValues();
        }
        CheckValues(value_1, value_2, (scenarioType)scenario, team, isActive);
    }
    private void CheckValues(int value_1, int value_2, ControlPointGame.scenarioType scenario, int team, byte isActive = 0) {
        // Team 4 gets its own handling in each branch below; 5 or more is ignored.
        if (team >= 5) {
            return;
        }
        if (scenario == scenarioType.Holding) {
            if(isActive == 1) {
                activateTeam = team;
            } else {
                if(activateTeam == team) {
                    activateTeam = -1;
                }
            }
            if (team == 4) {
                return;
            }
            // Example: value_1=1 and value_2=30 give 90 remaining; with max 120 and values 20,
            // diff is 100 and |90-100|=10>3, so values becomes 30. A drift of 3 or less is left to
            // local Tick counting.
            int timeValue = value_1 * 60 + value_2;
            int diff = valuesMax[team] - values[team];
            if (Math.Abs(timeValue - diff) > 3) {
                values[team] = valuesMax[team] - timeValue;
            }
            // A remaining time equal to the full maximum forces values to exactly 0, even when the
            // drift check above left it within 3.
            if(timeValue == valuesMax[team]) {
                values[team] = 0;
            }
        } else if (scenario == scenarioType.Capture) {
            if(team == 4) {
                activateTeam = -1;
                return;
            }
            // value_1 is the remaining count; for example, max 10 and value_1 3 give 7.
            values[team] = valuesMax[team] - value_1;
        } else if (scenario == scenarioType.Base) {
            
            if (team == 4) {
                return;
            }
            values[team] = value_1;
        } else if (scenario == scenarioType.Seesaw) {
            if (team == 4) {
                // Team 4 in Seesaw zeroes every non-zero team and fires listeners only for the
                // teams that changed.
                for (int i = 0; i < 4; i++) {
                    if (values[i] != 0) {
                        values[i] = 0;
                        onValueChanged[i]?.Invoke();
                    }
                }
                return;
            }
            // Setting 1 for one team first zeroes every other non-zero team and fires their
            // listeners.
            if (value_1 == 1) {
                for (int i = 0; i < 4; i++) {
                    if (i != team) {
                        if (values[i] != 0) {
                            values[i] = 0;
                            onValueChanged[i]?.Invoke();
                        }
                    }
                }
            }
            values[team] = value_1;
        }
        // Fires even when the value did not change; only the early returns above skip it.
        onValueChanged[team]?.Invoke();
    }

    public void SetValue(int team, int value) {
        values[team] = value;
        onValueChanged[team]?.Invoke();
    }
    public void SetValueSeeSaw(int team, int value, int teamShot) {
        if (value == 1) {
            for (int i = 0; i < 4; i++) {
                if (i != team) {
                    if (values[i] != 0) {
                        values[i] = 0;
                        onValueChanged[i]?.Invoke();
                    }
                }
            }
        }
        values[team] = value; 
        onValueChanged[team]?.Invoke();
        // The extra event fires only when value 1 is set for the team equal to teamShot.
        if (team == teamShot && value == 1) { 
            onChangeClockwise?.Invoke();
        }
    }

    public float GetValue(int index) {
        // Uses float division, so a zero maximum yields Infinity or NaN instead of an exception;
        // for example, 30 of 120 gives 0.25.
        return (float)((float)values[index] / valuesMax[index]);
    }

    public void Init(ControlPoint point) {
        controlPoint = point;
        controlPoint.onUpdate += UpdateValues;
        UpdateValues(true);
    }

    public void IncrementValue(int index) {
        if(index > 3 || index < 0) {
            return;
        }
        values[index]++;
        onValueChanged[index]?.Invoke();
    }

    /// <summary>
    /// Full reset: clears activateTeam and completedTeam, zeroes values when nullValues is true,
    /// recomputes maxima and raises onUpdate. A scenario outside 1-4 leaves valuesMax as it was.
    /// </summary>
    public void UpdateValues(bool nullValues = false) {
        scenario = (scenarioType)controlPoint.scenario;
        
        activateTeam = -1;
        if (nullValues) {
            for (int i = 0; i < 4; i++) {
                values[i] = 0;
            }
        }
        completedTeam = -1;
        if (scenario == scenarioType.Holding) {
            for (int i = 0; i < 4; i++) {
                valuesMax[i] = controlPoint.hold_time_min[i] * 60 + controlPoint.hold_time_sec[i];
            }
        } else if (scenario == scenarioType.Capture) {
            for (int i = 0; i < 4; i++) {
                valuesMax[i] = controlPoint.hits[i];
            }
        } else if (scenario == scenarioType.Base) {
            for (int i = 0; i < 4; i++) {
                valuesMax[i] = controlPoint.hits[i];
            }
        }else if (scenario == scenarioType.Seesaw) {
            for (int i = 0; i < 4; i++) {
                valuesMax[i] = controlPoint.hits[i];
            }
        }
        onUpdate?.Invoke();
    }

    /// <summary>
    /// A call with no arguments binds to this overload, which leaves values and activateTeam
    /// untouched and only refreshes the scenario, maxima and completedTeam.
    /// </summary>
    public void UpdateValues() {
        scenario = (scenarioType)controlPoint.scenario;

        if (scenario == scenarioType.Holding) {
            for (int i = 0; i < 4; i++) {
                valuesMax[i] = controlPoint.hold_time_min[i] * 60 + controlPoint.hold_time_sec[i];
            }
        } else if (scenario == scenarioType.Capture) {
            for (int i = 0; i < 4; i++) {
                valuesMax[i] = controlPoint.hits[i];
            }
        } else if (scenario == scenarioType.Base) {
            for (int i = 0; i < 4; i++) {
                valuesMax[i] = controlPoint.hits[i];
            }
        } else if (scenario == scenarioType.Seesaw) {
            for (int i = 0; i < 4; i++) {
                valuesMax[i] = controlPoint.hits[i];
            }
        }
        completedTeam = -1;
        onUpdate?.Invoke();
    }

    public Action onChangeClockwise;

    public Action onUpdate;
}
