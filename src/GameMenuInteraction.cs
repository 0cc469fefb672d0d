/*
 * Links the admin menu to the in-game menu display. A frame after Start begins, it subscribes to
 * the admin menu's time and scenario events. Time changes go to the timer; a scenario change shows
 * the scenario name and rebuilds the additional menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UpdaterUI.ScenarioBundle;

public class GameMenuInteraction : MonoBehaviour { 
    [SerializeField] private GameMenuTimer gameMenuTimer;
    [SerializeField] private GameMenuLogSpawner gameMenuLogSpawner;
    [SerializeField] private AdminMenuManager adminMenu;
    [SerializeField] private Text scenarioNameText;
    [SerializeField] private AdditionalGameMenu additionalGameMenu;
    

    #region CONSTRUCT
    private IEnumerator Start() {
        // The subscriptions are attached one frame later, not during Start's first frame.
        yield return null;
        adminMenu.onTimeChange += this.OnTimeAdminChange;
        adminMenu.onScenarioChange += OnScenarioChange;
    }
    #endregion
    #region ADMIN
    private void OnTimeAdminChange(int value) {
        SetTime(value);
    }
    #endregion
    #region TIMERS
    public void SetTime(int value) {
        gameMenuTimer.SetGameTime(value);
    }
    #endregion
    #region SCENARIO
    public void OnScenarioChange() {
        // The scenario is read from the admin menu when the event fires rather than passed as an
        // argument, so the display follows the menu's current selection.
        Scenario currectScenario = adminMenu.currentScenario;
        scenarioNameText.text = currectScenario.generalSettings.scenarioName;
        additionalGameMenu.CreateByScenario(currectScenario);
    }
    #endregion
    #region LOGS
    public void SpawnLog(GameLog log) {

    }
    #endregion
    private void OnDestroy() {
        adminMenu.onTimeChange -= this.OnTimeAdminChange;
    }
}
