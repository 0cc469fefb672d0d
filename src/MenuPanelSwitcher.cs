/*
 * Switches the menu between full-screen CanvasGroup panels so that only one is visible and
 * clickable at a time. It records which one is showing in a static window value that raises
 * onWindowChanged on every assignment. Awake switches the main panels' GameObjects on, so their
 * visibility is then driven only by CanvasGroup alpha and raycast settings. Start hides
 * everything, shows the main menu and wires the buttons. Each button handler hides all panels
 * before showing its own, Escape and the exit button step back through Exit, and UpdateFirmware
 * parks the current window while an update runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// Класс включения панелей меню ВМСТЕ С ЛОГИКОЙ
public class MenuPanelSwitcher : MonoBehaviour
{
    public static MenuPanelSwitcher instance;

    [SerializeField] CanvasGroup mainMenu;
    [SerializeField] CanvasGroup configurator;
    [SerializeField] CanvasGroup adminMenu;
    [SerializeField] CanvasGroup gameMenu;
    [SerializeField] CanvasGroup scenarioMenu;

    [SerializeField] CanvasGroup mainSettingsMenu;

    [SerializeField] CanvasGroup adminSidePanels;
    [SerializeField] CanvasGroup finalStatistics;

    [SerializeField] CanvasGroup forumMenu;
    [SerializeField] CanvasGroup newsMenu;

    [SerializeField] Button adminStart;
    [SerializeField] Button adminResume;

    [SerializeField] Button mainConf;
    [SerializeField] Button newGame;
    [SerializeField] Button mainMenuButton;
    [SerializeField] Button scenarioConf;
    [SerializeField] Button mainSettings;
    [SerializeField] Button adminScenarioEditButton;

    [SerializeField] Button showGame;

    // For All
    [SerializeField] Button exitButton;

    [SerializeField] Button forumButton;

    [SerializeField] FinalStatisticMenu finalStatisticMenu;

    [SerializeField] GameMenuShower gameMenuShower;

    private WindowOpen _window;

    /// <summary>
    /// Both get and set go through instance, so they throw before any switcher has woken up. Every
    /// set fires onWindowChanged, even when the value is unchanged.
    /// </summary>
    public static WindowOpen window {
        get => instance._window;
        set {
            instance._window = value;
            onWindowChanged?.Invoke();
        }
    }

    public static Action onWindowChanged;

    [SerializeField]
    Button showLogErrorMenuButton;
    [SerializeField]
    Log_Error.LogErrorMenu logErrorMenu;

    [SerializeField] GameObject configArrow;

    /// <summary>
    /// Same steps as the newGame button, so other code can open the admin menu with its side panels
    /// without a click.
    /// </summary>
    public void ActivateAdminMenu()
    {
        HideAllCanvasGroups();
        adminMenu.AlphaAndRaycastAndInteractiveToggle(true);
        adminSidePanels.AlphaAndRaycastAndInteractiveToggle(true);
        window = WindowOpen.AdminMenu;
    }

    private void Awake()
    {
        // A newer switcher replaces an older one. Destroy here removes only the old component, not
        // its GameObject.
        if(instance != null)
        {
            Destroy(instance);
        }
        instance = this;

        // Panels start active so they can later be hidden by alpha and raycast settings rather
        // than by deactivation.
        mainMenu.gameObject.SetActive(true);
        configurator.gameObject.SetActive(true);
        adminMenu.gameObject.SetActive(true);
        scenarioMenu.gameObject.SetActive(true);
        mainSettingsMenu.gameObject.SetActive(true);
        gameMenu.gameObject.SetActive(true);
        adminSidePanels.gameObject.SetActive(true);
        finalStatistics.gameObject.SetActive(true);
    }

    private void Start()
    {
        showLogErrorMenuButton.gameObject.SetActive(false);
        
        // HideAllCanvasGroups resets window to NULL, so the MainMenu assignment has to come after
        // it.
        HideAllCanvasGroups();

        // By default mainMenu
        mainMenu.AlphaAndRaycastAndInteractiveToggle(true);
        window = WindowOpen.MainMenu;

        ButtonsListeners();
    }

    private void ButtonsListeners()
    {
        mainMenuButton.onClick.AddListener(() => {
            HideAllCanvasGroups();
            mainMenu.AlphaAndRaycastAndInteractiveToggle(true);
            window = WindowOpen.MainMenu;
        });

        mainConf.onClick.AddListener(() => {
            HideAllCanvasGroups();
            configurator.AlphaAndRaycastAndInteractiveToggle(true);
            // Only this handler turns the arrow on; HideAllCanvasGroups turns it off on every
            // switch.
            configArrow.SetActive(true);
            window = WindowOpen.Configurator;
        });

        newGame.onClick.AddListener(() => {
            HideAllCanvasGroups();
            adminMenu.AlphaAndRaycastAndInteractiveToggle(true);
            adminSidePanels.AlphaAndRaycastAndInteractiveToggle(true);

            window = WindowOpen.AdminMenu;
        });

        scenarioConf.onClick.AddListener(() => {
            HideAllCanvasGroups();
            scenarioMenu.AlphaAndRaycastAndInteractiveToggle(true);
            window = WindowOpen.Scenario;
        });

        // The forum, settings and scenario-edit handlers leave window at NULL after hiding
        // everything, so a later Exit from these panels falls through to reshowing the main menu.
        forumButton.onClick.AddListener(() => {
            HideAllCanvasGroups();
            forumMenu.AlphaAndRaycastAndInteractiveToggle(true);
        });

        mainSettings.onClick.AddListener(() => {
            HideAllCanvasGroups();
            mainSettingsMenu.AlphaAndRaycastAndInteractiveToggle(true);
        });

        adminScenarioEditButton.onClick.AddListener(() => {
            HideAllCanvasGroups();
            scenarioMenu.AlphaAndRaycastAndInteractiveToggle(true);
        });

        exitButton.onClick.AddListener(() => { 
            Exit(); 
        });
    }

    /// <summary>
    /// Exiting the game
    /// </summary>
    void Exit()
    {
        // Checks run in priority order. During an update Exit does nothing, and from the main menu
        // the app quits. From statistics only that overlay closes, and an open game menu is closed
        // unless a second screen is active. Anything else returns to the main menu.
        if (window == WindowOpen.Updating) {
            return;
        }
        
        // There is no return after Quit, so where Quit has no effect, such as in the editor,
        // execution goes on to the checks below and ends by reshowing the main menu.
        if (window == WindowOpen.MainMenu)
            Application.Quit();

        if(window == WindowOpen.FinalStatistic) {
            finalStatisticMenu.HideFinalStatistic();
            return;
        }
        if (gameMenuShower.isActive && !MonitorSettingsHandler.instance.userDisplaysSettings.activeSecondScreen ) {
            gameMenuShower.Toggle();
            return;
        }

        HideAllCanvasGroups();
        mainMenu.AlphaAndRaycastAndInteractiveToggle(true);
        window = WindowOpen.MainMenu;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Exit();
        }
    }

    /// <summary>
    /// Static so it holds across UpdateFirmware calls; it is NULL until the first update starts.
    /// </summary>
    static WindowOpen lastWindow_beforeUpdate = WindowOpen.NULL;

    /// <summary>
    /// Example: with Configurator open, UpdateFirmware(true) stores Configurator and sets Updating,
    /// and UpdateFirmware(false) sets window back to Configurator. Only window changes; no panel is
    /// shown or hidden here.
    /// </summary>
    public static void UpdateFirmware(bool flag) {
        if (flag) {
            lastWindow_beforeUpdate = MenuPanelSwitcher.window;
            window = WindowOpen.Updating;
        } 
        else {
            window = lastWindow_beforeUpdate;
        }
    }

    // hides all panels in menu
    public void HideAllCanvasGroups()
    {
        mainMenu.AlphaAndRaycastAndInteractiveToggle(false);
        configurator.AlphaAndRaycastAndInteractiveToggle(false);
        adminMenu.AlphaAndRaycastAndInteractiveToggle(false);
        scenarioMenu.AlphaAndRaycastAndInteractiveToggle(false);

        mainSettingsMenu.AlphaAndRaycastAndInteractiveToggle(false);

        adminSidePanels.AlphaAndRaycastAndInteractiveToggle(false);
        finalStatistics.AlphaAndRaycastAndInteractiveToggle(false);

        forumMenu.AlphaAndRaycastAndInteractiveToggle(false);

        configArrow.SetActive(false);

        window = WindowOpen.NULL;
    }
}
