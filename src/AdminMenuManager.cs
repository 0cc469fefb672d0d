/*
 * Drives the admin game menu: it fills the scenario dropdown, and picking a scenario copies its
 * round time, start delay and friendly-fire value into the menu widgets and sets team names and
 * panel visibility. It then either applies special-mode and preset settings to players at once or,
 * when the scenario applies on warmup, only lengthens the start delay to leave time for that work.
 * ApplyScenarioSettings and ApplyStartSettings both read currentScenario, so PickScenario must run
 * before them. The other public methods act on every player in Gameplay.playersList, sending
 * commands through Handler or reassigning teams.
 */
using LowLevel;
using Parameters;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UpdaterUI.ScenarioBundle;


public class AdminMenuManager : MonoBehaviour
{
    /// <summary>
    /// Зорба в слое менеджмента
    /// </summary>
    [SerializeField]
    private TimerUI bigTimer;
    /// <summary>
    /// Время в меню (слой: разогрев)
    /// </summary>
    [SerializeField]
    private CustomTimeAdminMenu roundTimeUI;
    /// <summary>
    /// Время в меню (слой: начало игры)
    /// </summary>
    [SerializeField]
    private CustomTimeAdminMenu startDelayUI;
    [SerializeField]
    private GameSettings gameSettings;
    [SerializeField]
    private StyleGameMenuManager styleGameMenuManager;

    /// <summary>
    /// Raised by PickScenario right after currentScenario changes, before the menu widgets are
    /// synced.
    /// </summary>
    public Action onScenarioChange;

    private int _currentTime;
    /// <summary>
    /// Текущее время
    /// </summary>
    public int currentTime
    {
        get
        {
            return _currentTime;
        }
        set
        {
            // Each assignment pushes the value to the big timer display and notifies onTimeChange
            // subscribers.
            _currentTime = value;
            bigTimer.Value = _currentTime;
            onTimeChange?.Invoke(_currentTime);
        }
    }
    /// <summary>
    /// Время раунда
    /// </summary>
    public int roundTime
    {
        get
        {
            return (int)roundTimeUI.Value;
        }
    }
    /// <summary>
    /// Задержка перед началом раунда
    /// </summary>
    public int startDelay { get { return (int)startDelayUI.Value; } }

    /// <summary>
    /// Выбор сценария
    /// </summary>
    [SerializeField]
    private Dropdown scenarioDropDown;

    public Action<int> onTimeChange;

    /// <summary>
    /// Саблист сценариев (для синхронизации со списком сценариев)
    /// </summary>
    private Scenario[] scenariosIDs;

    [HideInInspector]
    public Scenario currentScenario;

    [SerializeField]
    private LocalizedStringStepper friendlyFireStepper;

    /// <summary>
    /// Seconds of start delay reserved per player for each apply step (preset, friendly fire,
    /// weapon race); SyncAdminScenario adds them up.
    /// </summary>
    private const float TIME_PRESET_APPLY = 0.5f;
    private const float TIME_FF_APPLY = 0.5f;
    private const float TIME_WEAPON_RACE_APPLY = 0.5f;

    [SerializeField]
    private StatisticChecker statisticChecker;

    private void Start()
    {
        // Dropdown picks go through OnScenarioChange, and stepper changes send the friendly-fire
        // value to players immediately; the dropdown is locked while a round runs.
        scenarioDropDown.onValueChanged.AddListener(OnScenarioChange);
        friendlyFireStepper.onValueChanged += (msg) => { ApplyFriendlyFire((byte)friendlyFireStepper.Value); };
        GameCycle.onStartRound += OnStartRound;
        GameCycle.onStopRound += OnRoundStop;
        // Whenever AdditionalAdder reports an update, the scenario-dependent view is refreshed
        // again.
        AdditionalAdder.instance.onUpdate += SyncViewScenario;
    }

    private void OnStartRound()
    {
        scenarioDropDown.interactable = false;
    }

    private void OnRoundStop()
    {
        scenarioDropDown.interactable = true;
    }

    public void SyncScenarios(List<Scenario> scenarios)
    {
        // The array is rebuilt in the same order as the dropdown options, so dropdown index i maps
        // to scenariosIDs[i]; OnScenarioChange relies on that.
        scenariosIDs = new Scenario[scenarios.Count];
        scenarioDropDown.options.Clear();

        for (int i = 0; i < scenarios.Count; i++)
        {
            scenarioDropDown.options.Add(new Dropdown.OptionData(scenarios[i].generalSettings.scenarioName));
            scenariosIDs[i] = scenarios[i];
        }
    }

    private void OnScenarioChange(int value)
    {
        // A user pick passes false, so the dropdown is not set again from code.
        PickScenario(scenariosIDs[value], false);
    }

    public void PickScenario(Scenario scenario, bool changeDropDownValue = false)
    {
        currentScenario = scenario;
        onScenarioChange?.Invoke();

        if (changeDropDownValue)
        {
            bool scenarioFinded = false;

            // Matches by scenario ID rather than by reference, and the loop does not stop at a
            // match, so with repeated IDs the last one wins. Assigning Dropdown.value raises
            // onValueChanged when the index changes, which runs OnScenarioChange and picks the
            // same scenario again without touching the dropdown.
            for (int i = 0; i < scenariosIDs.Length; i++)
            {
                if (scenariosIDs[i].generalSettings.scenarioID == scenario.generalSettings.scenarioID)
                {
                    scenarioFinded = true;

                    scenarioDropDown.RefreshShownValue();
                    scenarioDropDown.value = i;
                }
            }

            if (!scenarioFinded)
            {
                // Only logged: the scenario stays picked and the sync below still runs.
                Debug.LogError("Dropdown is not synchronized");
            }
        }

        SyncAdminScenario();
        SyncViewScenario();
    }

    private void SyncViewScenario()
    {
        styleGameMenuManager.SyncViewByScenario();
    }

    public void SyncAdminScenario()
    {
        // With applyOnWarmup the widgets are filled but nothing is sent to players here, and the
        // start delay is raised to cover the per-player work; otherwise ApplyScenarioSettings runs
        // at once.
        if (currentScenario.generalSettings.applyOnWarmup)
        {
            roundTimeUI.Value = currentScenario.generalSettings.roundTime;

            friendlyFireStepper.Value = currentScenario.generalSettings.friendlyFire;
            float apply_start_delay = 0f;

            int countOfPlayers = Gameplay.playersList.Count;

            if (currentScenario.generalSettings.friendlyFire != 0)
            {
                apply_start_delay += countOfPlayers * TIME_FF_APPLY;
            }

            if (currentScenario.generalSettings.presetUID != -1)
            {
                apply_start_delay += countOfPlayers * TIME_PRESET_APPLY;
            }

            // The weapon-race time counts only when the scenario is marked special.
            if (currentScenario.specialScenario && currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.weapon_race)
            {
                apply_start_delay += countOfPlayers * TIME_WEAPON_RACE_APPLY;
            }

            // The larger of the scenario delay and the computed one wins. With 8 players, friendly
            // fire on and a preset set, the sum is 8*0.5 + 8*0.5 = 8, so a scenario delay of 5
            // becomes 8. The uint cast drops fractions: 3 players with friendly fire only give
            // 1.5, stored as 1.
            if (currentScenario.generalSettings.startDelay < apply_start_delay)
            {
                startDelayUI.Value = (uint)apply_start_delay;
            }
            else
            {
                startDelayUI.Value = currentScenario.generalSettings.startDelay;
            }
        }
        else
        {
            roundTimeUI.Value = currentScenario.generalSettings.roundTime;
            startDelayUI.Value = currentScenario.generalSettings.startDelay;
            friendlyFireStepper.Value = currentScenario.generalSettings.friendlyFire;
            ApplyScenarioSettings();
        }

        // Resets the big timer to the full round time in seconds.
        currentTime = (int)currentScenario.generalSettings.roundTime;

        foreach (var team in Gameplay.teams)
        {
            // Team names come from the scenario by team index. Panels of teams with players are
            // shown and the others are asked to hide, which TeamAdminHidder reflects in its
            // add-team button.
            team.name = currentScenario.generalSettings.teamNames[team.Index];

            if (team.havePlayers)
            {
                TeamAdminHidder.ShowTeam(team.Index);
            }
            else
            {
                TeamAdminHidder.HideTeam(team.Index);
            }
        }
    }

    /// <summary>
    /// Применить примененяемые пресеты и мод зомби сразу
    /// </summary>
    public void ApplyScenarioSettings()
    {
        ApplyPresetOnStart();
        ApplyVampiresModeFlags();
        ApplyVampiresModeStart();
        ApplyZombieModeStart();
        ApplyFriendlyFire(friendlyFireStepper.Value);
    }
    /// <summary>
    /// Применить сценарные настройки необходимые к применению при старте
    /// (разморозка игроков, применение некоторых режимов)
    /// </summary>
    public void ApplyStartSettings()
    {
        // Stamps the per-player zombie-mode fields and refreshes the vampire-mode fields; both
        // methods only write player state and send nothing.
        ApplyZombieMode();
        ApplyVampiresModeFlags();
    }
    /// <summary>
    /// Отправить данные для установки значения дружественного огня
    /// </summary>
    private void ApplyFriendlyFire(int value)
    {
        // Stepper value 0 sends nothing; any other value v is sent as v - 1, so stepper value 2
        // goes out as 1.
        if(value == 0)
        {
            return;
        }

        List<int> lstU = new List<int>();
        lstU.Add(value - 1);

        foreach (var player in Gameplay.playersList)
        {
            Handler.instance.SendSome(player, CommandList.SendFriendlyFireSetting, lstU, 3, null);
        }
    }
    /// <summary>
    /// Назначить менеджер зомби режима перед стартом раунда
    /// </summary>
    private void ApplyZombieMode()
    {
        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.zombieMode)
        {
            // Share of players infected at start, rounded with Math.Round's default
            // round-half-to-even: infectedOnStart 25 with 10 players gives 2.5, which rounds to 2.
            int inf = (int)Math.Round(currentScenario.specialScenarioOptions.zombieModeOptions.infectedOnStart / 100d * Gameplay.playersList.Count);
            // A copy, so drawn players can be removed from it without touching
            // Gameplay.playersList.
            List<Player> players = new List<Player>(Gameplay.playersList);

            int infectionType = currentScenario.specialScenarioOptions.zombieModeOptions.infectionType + 1;

            for (int i = 0; i < players.Count; i++)
            {
                // Every player's zombie flags are cleared first, so values left from a previous
                // scenario do not carry over.
                players[i].scenarioStatistic.zombie_mode_isSurvival = false;
                players[i].scenarioStatistic.zombie_mode_isZombie = false;
                players[i].scenarioStatistic.zombie_mode_shouldBeZombie = false;
                players[i].scenarioStatistic.zombie_mode_configComplete = false;
                players[i].scenarioStatistic.zombie_mode_infectionType_shouldBe = infectionType;

                // Players on team 3 are flagged to become zombies only when no random infections
                // are drawn; players on other teams record their team as their survival team.
                if (players[i].team == 3)
                {
                    if (inf == 0)
                    {
                        players[i].scenarioStatistic.zombie_mode_shouldBeZombie = true;
                    }
                }
                else
                {
                    players[i].scenarioStatistic.zombie_mode_survivalTeam = players[i].team;
                }
            }
            // Each draw removes the chosen player from the copy, so no player is picked twice.
            for (int i = 0; i < inf; i++)
            {
                int ran = UnityEngine.Random.RandomRange(0, players.Count);
                players[ran].scenarioStatistic.zombie_mode_shouldBeZombie = true;
                if (ran < players.Count)
                {
                    players.RemoveAt(ran);
                }
            }
        }
        else
        {
            // Outside zombie mode every player is marked as already configured for it.
            for (int i = 0; i < Gameplay.playersList.Count; i++)
            {
                Gameplay.playersList[i].scenarioStatistic.zombie_mode_configComplete = true;
            }
        }
    }

    private void ApplyVampiresModeFlags()
    {
        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.vampiresMode)
        {
            byte smallestInfType = 0; // 4 - вампиров нельзя и здоровье 0, 2 - носитель не может, 5 - носитель может и повышенов здоровье, 3 - носитель может, 1 - VIP навсегда носитель
            // Picks one code from whether infectionType is zero and whether health is zero; VIP
            // players get 1 instead, whatever these settings are.
            if (currentScenario.specialScenarioOptions.vampiresModeOptions.infectionType == 0)
            {
                if (currentScenario.specialScenarioOptions.vampiresModeOptions.health == 0)
                {
                    smallestInfType = 4;
                }
                else
                {
                    smallestInfType = 2;
                }
            }
            else
            {
                if (currentScenario.specialScenarioOptions.vampiresModeOptions.health == 0)
                {
                    smallestInfType = 5;
                }
                else
                {
                    smallestInfType = 3;
                }
            }

            List<Player> players = new List<Player>(Gameplay.playersList);

            for (int i = 0; i < players.Count; i++)
            {
                // Both the start team and the team the player should end on are set to the
                // player's current team.
                players[i].scenarioStatistic.vampires_mode_teamShouldBe = players[i].team;
                players[i].scenarioStatistic.vampires_mode_startTeam = players[i].team;
                if (players[i].profile.VIP)
                {
                    players[i].scenarioStatistic.vampires_mode_infectionType_shouldBe = 1;
                }
                else
                {
                    players[i].scenarioStatistic.vampires_mode_infectionType_shouldBe = smallestInfType;
                }
            }
        }
    }

    private void ApplyVampiresModeStart()
    {
        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.vampiresMode)
        {
            List<Player> players = new List<Player>(Gameplay.playersList);

            for (int i = 0; i < players.Count; i++)
            {
                SpecialScenariosHandler.instance.SetVampireMode(players[i], -1, null);
                SpecialScenariosHandler.instance.SetVampirePreset(players[i], currentScenario, null);
            }
        }
    }

    private void ApplyZombieModeStart()
    {
        // Only zombie scenarios whose mode option is 1 are pushed to players here; other zombie
        // modes get no SetZombieMode call.
        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.zombieMode && currentScenario.specialScenarioOptions.zombieModeOptions.mode == 1)
        {
            List<Player> players = new List<Player>(Gameplay.playersList);

            for (int i = 0; i < players.Count; i++)
            {
                SpecialScenariosHandler.instance.SetZombieMode(players[i], -1, null);
            }
        }

    }

    private void ApplyPresetOnStart()
    {
        // Zombie and vampire scenarios, and scenarios with presetUID -1, leave presets untouched.
        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.zombieMode)
        {
            return;
        }
        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.vampiresMode)
        {
            return;
        }

        if (currentScenario.generalSettings.presetUID == -1)
        {
            return;
        }

        List<Player> players = new List<Player>(Gameplay.playersList);

        for (int i = 0; i < players.Count; i++)
        {
            // Every player records the start preset UID, including players without a headband.
            players[i].statsCheck.presetUID_onStart = currentScenario.generalSettings.presetUID;
        }

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].headband != null)
            {
                // A headband is reconfigured only when it has no preset or a different one, so
                // players already on the preset get no config sent.
                if (players[i].headband.preset == null || players[i].headband.preset.UID != players[i].statsCheck.presetUID_onStart)
                {
                    PresetConfiguration presetConfiguration = PresetConfigurationSpawner.GetPresetByUID(players[i].statsCheck.presetUID_onStart);
                    HeadbandHandler.instance.SetConfig(players[i].headband, presetConfiguration, null, Translator.TaggerConfigScenario.fullConfig);
                }
            }
        }
    }

    /// <summary>
    /// Lets other code lock or unlock the scenario dropdown, the same switch that round start and
    /// stop flip.
    /// </summary>
    public void InteractiveDuringTheGame(bool f)
    {
        scenarioDropDown.interactable = f;
    }
    /// <summary>
    /// Когда отправляется группа COmandsThreeTimes + CommandConfiremed3times[addPlay],
    /// которая в AdminPanel, кнопка которая вызывает триктонную группу комманд
    /// привязана к этой функции 
    /// </summary>
    public void ClearStatisticAndPackets()
    {
        // Statistics are reset and each player's statUpdate callback runs before statisticChecker
        // clears its per-player packets.
        ClearPlayerStatistic();
        statisticChecker.ClearPlayersPackets();
    }
    /// <summary>
    /// Обнуление статистики игроков
    /// </summary>
    public void ClearPlayerStatistic()
    {
        foreach (var item in Gameplay.playersList)
        {
            item.statistic.StatisticReset();
            item.statUpdate?.Invoke();
        }
    }
    /// <summary>
    /// Не реализовано
    /// </summary>
    public void KillAllPlayers()
    {
    }
    /// <summary>
    /// Воскрешение всех игроков
    /// </summary>
    public void ReliveAllPlayers()
    {
        foreach (var item in Gameplay.playersList)
        {
            if (item.headband == null)
            {
                continue;
            }
            // Headbands reporting VERSION 5 or higher get GameStatus with a single payload value;
            // older ones get GameStatus with no payload at high priority.
            if (item.headband.VERSION >= 5)
            {
                List<int> lstU = new List<int>();
                lstU.Add(62); 
                Handler.instance.SendSome(item, CommandList.GameStatus, lstU, 1, null);
            }
            else
            {
                Handler.instance.SendSome(item, CommandList.GameStatus, null, Priority.Hight);
            }
        }

    }
    /// <summary>
    /// Присвоить случайную команду для всех игроков
    /// </summary>
    public void RandomTeamPlayers()
    {
        // Repeatedly takes a random remaining player and alternates teams 0 and 1, so team sizes
        // differ by at most one: 5 players split 3 and 2, with random membership.
        List<Player> testPL = new List<Player>();
        testPL.AddRange(Gameplay.playersList);

        int index = 0;

        while (testPL.Count != 0)
        {
            var item = testPL[UnityEngine.Random.Range(0, testPL.Count)];
            Team.ChangeTeam(item, index % 2);
            testPL.Remove(item);
            index++;
        }

    }
    /// <summary>
    /// Присвоитть случайную команду 3-м командам
    /// </summary>
    public void Random3TeamPlayers()
    {
        RandomTeamPlayer(3);
    }
    /// <summary>
    /// Присвоить случайную команду 4-м командам
    /// </summary>
    public void Random4TeamPlayers()
    {
        RandomTeamPlayer(4);
    }

    /// <summary>
    /// The k-th drawn player goes to team k % countTeams, so 7 players over 3 teams split 3, 2, 2.
    /// </summary>
    public void RandomTeamPlayer(int countTeams)
    {
        List<Player> testPL = new List<Player>();
        testPL.AddRange(Gameplay.playersList);

        int index = 0;

        while (testPL.Count != 0)
        {
            var item = testPL[UnityEngine.Random.Range(0, testPL.Count)];
            Team.ChangeTeam(item, index % countTeams);

            testPL.Remove(item);
            index++;
        }
    }
    /// <summary>
    /// Отвязать всех от сторонних устройств
    /// </summary>
    public void UnLinkAllPlayers()
    {
        foreach (var item in Gameplay.playersList)
        {
            // Only players whose profile holds an ID other than -1 are unlinked.
            if (item.profile.welteVelID != -1)
            {
                item.profile.UnLinkPlayerDRADELOR();
            }
        }
    }
}
