/*
 * Runs an automatic supervision loop for a running game. While it is enabled and the admin menu is
 * open, each Update runs one step from a configurable sequence: polling statistics, correcting
 * player and extra-device statuses to match the global game state, enforcing special-scenario
 * rules, checking the radiobase link and checking vampire-mode timing. Most steps finish
 * asynchronously and report back by clearing alreadyPlay, which blocks the next step until then. A
 * 5-second timeout in its getter clears the flag if a step never reports. StartAutomaticGame
 * primes statuses before enabling the loop, and the end-statistic step or StopAutomaticGame
 * disables it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UpdaterUI.ScenarioBundle;

public class GameAutomatic : MonoBehaviour
{
    /// <summary>
    /// Step kinds. The order they run in comes from searchArray, not from this enum.
    /// </summary>
    private enum GameSearch
    {
        statistic,
        checkStatus,
        checkSpecial,
        checkForEndGame,
        rightTime,
        checkRadiobase,
        searchTaggers,
        checkStatusAdditional,
        checkForStop
    }

    [SerializeField] private PackageLoader packageLoader;
    [SerializeField] private PackageDistribution packageDistribution;
    [SerializeField] private GameSettings gameSettings;
    [SerializeField] private Handler handler;
    [SerializeField] private AdditionalHandler additionalHandler;

    /// <summary>
    /// Gates Update: while false, Play is never called from the frame loop.
    /// </summary>
    private bool automaticFlag;
    /// <summary>
    /// The step currently running or last run. It is only read by the timeout log message.
    /// </summary>
    private GameSearch now;
    /// <summary>
    /// Inspector-set sequence of steps, cycled in order by counter, one step per call of Play. A
    /// step listed several times runs more often.
    /// </summary>
    [SerializeField] private GameSearch[] searchArray;
    private bool m_alreadyPlay;

    /// <summary>
    /// Busy flag for the current step. Reading it has a side effect: if more than 5 seconds have
    /// passed since it was last set, it logs the step and the levelCrashed marker and clears
    /// itself. This keeps a step whose callback never arrives from stalling the loop; for example,
    /// a read 6 s after setting gives 6 &gt; 5, so the flag is cleared.
    /// </summary>
    private bool alreadyPlay
    {
        get
        {
            DateTime now = DateTime.Now;
            TimeSpan time = now.Subtract(lastAlreadyPlay_set);
            // Elapsed seconds are built from the span's seconds, minutes and hours parts; 1 min 7
            // s gives 67.
            if (time.Seconds + (time.Minutes * 60) + (time.Hours * 3600) > 5)
            {
                Debug.Log($"Automatic game crashed on {this.now} on level: {levelCrashed}");
                alreadyPlay = false;
            }

            return m_alreadyPlay;
        }
        set
        {
            // Every write restarts the timeout and resets levelCrashed. The marker a step sets
            // after alreadyPlay = true therefore names the call still pending when the timeout
            // fires.
            lastAlreadyPlay_set = DateTime.Now;
            m_alreadyPlay = value;
            levelCrashed = "None";
        }
    }

    private DateTime lastAlreadyPlay_set;
    /// <summary>
    /// Shared live lists from Gameplay. Their counts can change between steps, so each step
    /// re-checks its cursor against Count.
    /// </summary>
    private List<Player> players => Gameplay.playersList;
    private List<AdditionalDevice> additionalDevices => Gameplay.additionallist;
    /// <summary>
    /// Position in searchArray of the next step; Play wraps it to 0 once it passes the end.
    /// </summary>
    private int counter;
    /// <summary>
    /// Round-robin cursors, so that repeated runs of a step move through different players or
    /// devices instead of always starting at index 0.
    /// </summary>
    private int indexStatusPlayer;
    private int indexStatusAdditional;
    [SerializeField] private SpecialScenariosChecker specialScenariosChecker;

    private int indexSpecialScenario;

    private int indexTimeChecker;

    private int indexTaggerChecker;
    private void Update()
    {
        if (automaticFlag) Play();
    }

    public void Play()
    {
        // Re-entrancy guard: a step still waiting for its callback blocks new steps until it
        // finishes or the 5-second timeout clears the flag.
        if (alreadyPlay) { return; }
        // Steps only run while the admin menu window is open; anywhere else the busy flag is
        // cleared and nothing is done.
        if (MenuPanelSwitcher.window != WindowOpen.AdminMenu)
        {
            alreadyPlay = false;
            return; 
        }
        // Set before dispatch. Each step clears it when done, either synchronously or from its
        // callback, so after a synchronous step the very next Update already runs the following
        // one.
        alreadyPlay = true;
        try
        {
            // With an empty searchArray the index below throws; the catch logs it and clears the
            // busy flag.
            if (counter >= searchArray.Length) counter = 0;
            now = searchArray[counter];
            switch (now)
            {
                case GameSearch.statistic:
                    Statistic();
                    break;
                case GameSearch.checkStatus:
                    CheckStatusPlayers();
                    break;
                case GameSearch.checkStatusAdditional:
                    CheckStatusAdditional();
                    break;
                case GameSearch.checkSpecial:
                    CheckForSpecialScenario();
                    break;
                case GameSearch.checkForEndGame:
                    CheckForEndStatistic();
                    break;
                case GameSearch.checkRadiobase:
                    CheckRadiobaseConnection();
                    break;
                case GameSearch.rightTime:
                    CheckTime();
                    break;
                case GameSearch.checkForStop:
                    CheckForStopRoundScenario();
                    break;
                default:
                    Debug.LogError("Undefinced GameSearch");
                    break;
            }
        }
        catch(Exception ex)
        {
            Debug.LogError(ex);
            alreadyPlay = false;
        }
        // Advances even after an exception, so a failing step does not repeat forever.
        counter += 1;
    }

    private void Statistic()
    {
        levelCrashed = "GetMultiEvent";
        // The statistics fetch completes asynchronously, and its callback frees the loop.
        packageLoader.GetMultiEvent(() => { alreadyPlay = false; return; });
    }

    private void CheckStatusPlayers()
    {
        // Resets the cursor once it has run past the list; the loop below also wraps the index
        // back to 0.
        if (indexStatusPlayer > players.Count) indexStatusPlayer = 0;
        Player player = null;
        int count = 0;
        int index = indexStatusPlayer;
        // Scans at most Count players, starting at the cursor and wrapping to the start. For
        // example, with 4 players and cursor 3 it checks player 3 and then player 0; if player 0
        // is wrong, the cursor becomes 1 for the next run.
        for (; count < players.Count; count += 1)
        {
            if (index >= players.Count) index = 0;
            if (!players[index].statsCheck.rightGameStatus)
            {
                indexStatusPlayer = index;
                player = players[index];
                indexStatusPlayer += 1;
                break;
            }

            index += 1;
        }

        if (player != null)
        {
            Debug.Log($"У игрока {player.profile.id}, не верный статус - {player.status}");
            // Re-evaluates the player's cached status against the current game state, which may
            // have changed since the flag was last set.
            CheckStatusPlayer(player);
            // No command is sent to players whose status is CONNECTION_LOST or NULL. They stay
            // flagged and are revisited on later runs.
            if (!player.statsCheck.rightGameStatus && 
                player.status != Status.CONNECTION_LOST && 
                player.status != Status.NULL)
            {
                levelCrashed = "SetRightStatus";
                SetRightStatus(player, () => { alreadyPlay = false; return; });
            }
            else
            {
                alreadyPlay = false;
            }
        }
        else
        {
            Debug.Log("Игроков с неверным статусом нет");
            alreadyPlay = false;
        }
    }

    private void CheckStatusAdditional()
    {
        // Same round-robin search as CheckStatusPlayers, over the extra devices.
        if (indexStatusAdditional > additionalDevices.Count) indexStatusAdditional = 0;
        AdditionalDevice device = null;
        int count = 0;
        int index = indexStatusAdditional;
        for (; count < additionalDevices.Count; count += 1)
        {
            if (index >= additionalDevices.Count) index = 0;
            if (!additionalDevices[index].statsCheck.rightGameStatus)
            {
                indexStatusAdditional = index;
                device = additionalDevices[index];
                indexStatusAdditional += 1;
                break;
            }

            index += 1;
        }

        if (device != null)
        {
            CheckStatusAdditional(device);
            if (!device.statsCheck.rightGameStatus)
            {
                levelCrashed = "SetRightStatus";
                SetRightStatus(device, () => { alreadyPlay = false; return; });
            }
            else
            {
                alreadyPlay = false;
            }
        }
        else
        {
            alreadyPlay = false;
        }
    }

    private void SetRightStatus(Player player, Action callback)
    {
        // In zombie mode with mode 0, a player whose zombie configuration is not complete is left
        // alone and the step ends at once.
        if (gameSettings.currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.zombieMode &&
            gameSettings.currentScenario.specialScenarioOptions.zombieModeOptions.mode == 0 &&
            player.scenarioStatistic.zombie_mode_configComplete == false)
        {
            callback?.Invoke();
            return;
        }

        GameState gameState = GameCycle.gameState;
        // Seconds since the game started, sent along with the start command.
        uint currentTime = GameCycle.CurrentGame.info.currentTime;
        // In Play, the callback runs right after the request is issued, without waiting for the
        // reply. The reply only updates rightGameStatus later.
        if (gameState == GameState.Play)
        {
            Debug.Log("Отправляем ему старт");
            levelCrashed = "StartGame";
            // A paused player is resumed rather than started again.
            if (player.status == Status.Pause)
            {
                handler.UnPauseGame(player, (Base msg) =>
                {
                    if (msg == Base.OK)
                    {
                        Debug.Log("Пришел ОК");
                        player.statsCheck.rightGameStatus = true;
                    }
                    else
                    {
                        Debug.Log($"Пришел {msg}");
                        player.statsCheck.rightGameStatus = false;
                    }
                }, Priority.Hight);
            }
            else
            {
                handler.StartGame(player, currentTime, (Base msg) =>
                {
                    if (msg == Base.OK)
                    {
                        Debug.Log("Пришел ОК");
                        player.statsCheck.rightGameStatus = true;
                    }
                    else
                    {
                        Debug.Log($"Пришел {msg}");
                        player.statsCheck.rightGameStatus = false;
                    }
                }, Priority.Hight);
            }
            callback?.Invoke();
            return;
        }

        // Each remaining state maps to one handler method with the same signature. Unlike the Play
        // branch, this callback waits for the reply before freeing the loop.
        Action<Player, Action<Base>, Priority> action = null;
        if (gameState == GameState.Pause)
        {
            Debug.Log("Отправляем ему pause");
            action = handler.PauseGame;
        }
        else if (gameState == GameState.AfterRound)
        {
            Debug.Log("Отправляем ему stop");
            action = handler.StopRound;
        }
        else if (gameState == GameState.AfterGame || gameState == GameState.SettingsOut)
        {
            Debug.Log("Отправляем ему end");
            action = handler.EndGame;
        }
        levelCrashed = "DoAction";
        action?.Invoke(player, (Base msg) =>
        {
            if (msg == Base.OK)
            {
                Debug.Log("Пришел ok");
                player.statsCheck.rightGameStatus = true;
            }
            else
            {
                Debug.Log($"Пришел {msg}");
                player.statsCheck.rightGameStatus = false;
            }
            callback?.Invoke();
            return;
        }, Priority.Hight);
    }

    /// <summary>
    /// Mirrors the player overload without the zombie-mode exception and without an unpause path:
    /// in Play, devices always get StartGame.
    /// </summary>
    private void SetRightStatus(AdditionalDevice device, Action callback)
    {
        GameState gameState = GameCycle.gameState;
        uint currentTime = GameCycle.CurrentGame.info.currentTime;
        if (gameState == GameState.Play)
        {
            levelCrashed = "StartGame additional";
            additionalHandler.StartGame(device, currentTime, (Base msg) =>
            {
                if (msg == Base.OK)
                {
                    device.statsCheck.rightGameStatus = true;
                }
                else
                {
                    device.statsCheck.rightGameStatus = false;
                }
            }, Priority.Hight);
            callback?.Invoke();
            return;
        }

        Action<AdditionalDevice, Action<Base>, Priority> action = null;
        if (gameState == GameState.Pause)
        {
            action = additionalHandler.PauseGame;
        }
        else if (gameState == GameState.AfterRound)
        {
            action = additionalHandler.StopRound;
        }
        else if (gameState == GameState.AfterGame || gameState == GameState.SettingsOut)
        {
            action = additionalHandler.EndGame;
        }
        levelCrashed = "DoAction additional";
        action?.Invoke(device, (Base msg) =>
        {
            if (msg == Base.OK)
            {
                device.statsCheck.rightGameStatus = true;
            }
            else
            {
                device.statsCheck.rightGameStatus = false;
            }
            callback?.Invoke();
            return;
        }, Priority.Hight);
    }

    /// <summary>
    /// Queries fresh statuses for all players, then for all extra devices, re-evaluating each flag
    /// after its query returns. The callback runs after both queries.
    /// </summary>
    private void CheckStatuses(Action callback)
    {
        Handler.instance.GetStatus(players, () =>
        {
            for (int i = 0; i < players.Count; i++) CheckStatusPlayer(players[i]);
            additionalHandler.GetStatus(additionalDevices, () =>
            {
                for (int i = 0; i < additionalDevices.Count; i++) CheckStatusAdditional(additionalDevices[i]);
                callback?.Invoke();
            });
        });
    }

    /// <summary>
    /// Recomputes rightGameStatus from player.status and the global state. Play accepts Game, Dead
    /// or UnPause; Pause needs Pause; AfterRound needs Stop; AfterGame and SettingsOut accept End
    /// or NULL.
    /// </summary>
    private void CheckStatusPlayer(Player player)
    {
        // Cleared first, so any state or status matching none of the rules below counts as wrong.
        player.statsCheck.rightGameStatus = false;
        if (GameCycle.gameState == GameState.Play)
        {
            if (player.status == Status.Game || player.status == Status.Dead || player.status == Status.UnPause) 
                player.statsCheck.rightGameStatus = true;
        }
        else if (GameCycle.gameState == GameState.Pause)
        {
            if (player.status == Status.Pause) player.statsCheck.rightGameStatus = true;
        }
        else if (GameCycle.gameState == GameState.AfterRound)
        {
            if (player.status == Status.Stop) player.statsCheck.rightGameStatus = true;
        }
        else if (GameCycle.gameState == GameState.AfterGame || GameCycle.gameState == GameState.SettingsOut)
        {
            if (player.status == Status.End || player.status == Status.NULL) player.statsCheck.rightGameStatus = true;
        }

        if (!player.statsCheck.rightGameStatus)
        {
            Debug.Log($"У игрока {player.profile.id} НЕ верный статус {player.status}");
        }
        else
        {
            Debug.Log($"У игрока {player.profile.id} верный статус {player.status}");
        }
    }

    /// <summary>
    /// Same rules as CheckStatusPlayer, applied to extra devices and without logging.
    /// </summary>
    private void CheckStatusAdditional(AdditionalDevice device)
    {
        device.statsCheck.rightGameStatus = false;
        if (GameCycle.gameState == GameState.Play)
        {
            if (device.status == Status.Game ||
                device.status == Status.Dead ||
                device.status == Status.UnPause)
                device.statsCheck.rightGameStatus = true;
        }
        else if (GameCycle.gameState == GameState.Pause)
        {
            if (device.status == Status.Pause) device.statsCheck.rightGameStatus = true;
        }
        else if (GameCycle.gameState == GameState.AfterRound)
        {
            if (device.status == Status.Stop) device.statsCheck.rightGameStatus = true;
        }
        else if (GameCycle.gameState == GameState.AfterGame || GameCycle.gameState == GameState.SettingsOut)
        {
            if (device.status == Status.End || device.status == Status.NULL) device.statsCheck.rightGameStatus = true;
        }
    }

    /// <summary>
    /// Ends the automatic loop once the game is out of Play and every player has both sent an empty
    /// last statistics packet and has the right status. The first player failing either check ends
    /// this step without stopping the loop.
    /// </summary>
    private void CheckForEndStatistic()
    {
        if (GameCycle.gameState == GameState.Play)
        {
            alreadyPlay = false;
            return;
        }

        if (players != null)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (!players[i].statsCheck.lastEmptyPacket)
                {
                    alreadyPlay = false;
                    return;
                }

                if (!players[i].statsCheck.rightGameStatus)
                {
                    alreadyPlay = false;
                    return;
                }
            }
        }
        else
        {
            // With a null list, execution still falls through and stops the loop below.
            Debug.LogError("Players in null GameAutomatic.cs / 292");
        }

        Debug.Log("У всех игроков закончилась статистика");
        // This is the only step that disables the loop; Update stops calling Play until
        // StartAutomaticGame runs again.
        automaticFlag = false;
        alreadyPlay = false;
    }

    /// <summary>
    /// Checks one player per run, round-robin, and only in Play with a special scenario set.
    /// </summary>
    private void CheckForSpecialScenario()
    {
        if (GameCycle.gameState != GameState.Play)
        {
            alreadyPlay = false;
            return;
        }
        
        if (gameSettings.currentScenario == null || gameSettings.currentScenario.specialScenario == false)
        {
            alreadyPlay = false;
            return;
        }

        // The cursor is wrapped before the empty check. For example, with 3 players and the cursor
        // at 3, it becomes 0, player 0 is used, and the cursor moves to 1.
        if (indexSpecialScenario >= players.Count) indexSpecialScenario = 0;
        if (players.Count == 0)
        {
            alreadyPlay = false;
            return;
        }

        Player player = players[indexSpecialScenario++];
        // Empty players are skipped; the cursor has already moved past them.
        if (player.IsEmptyPlayer)
        {
            alreadyPlay = false;
            return;
        }

        levelCrashed = "CheckForSpecialScenarios";
        specialScenariosChecker.CheckForSpecialScenarios(player, () => { alreadyPlay = false; return; });
    }

    private string levelCrashed = "None";

    /// <summary>
    /// Pings the radiobase; OK and Busy count as connected. Any other reply pauses a running game
    /// and shows an error notification. The loop is freed in every case.
    /// </summary>
    private void CheckRadiobaseConnection()
    {
        levelCrashed = "CheckConnection";
        handler.commander.CheckConnection((Base msg) =>
        {
            switch (msg)
            {
                case Base.OK:
                case Base.Busy:
                    break;
                default:
                    if (GameCycle.gameState == GameState.Play)
                    {
                        GameCycle.instance.PauseGame();
                    }

                    NotificationManager.CreateNotification(NotificationsUI.NotificationType.error, "ошибка",
                        "Отключилась радиобаза");
                    break;
            }

            alreadyPlay = false;
        }, Priority.Hight);
    }

    private void CheckTime()
    {
        if (indexTimeChecker >= players.Count) indexTimeChecker = 0;
        if (players.Count == 0)
        {
            alreadyPlay = false;
            return;
        }

        Player player = players[indexTimeChecker++];
        if (player.status != Status.Game)
        {
            alreadyPlay = false;
            return;
        }

        if (!player.statsCheck.rightTime)
        {
            alreadyPlay = false;
            return;
        }

        alreadyPlay = false;
    }

    private void SearchTaggers()
    {
        if (indexTimeChecker >= players.Count) indexTimeChecker = 0;
        if (players.Count == 0)
        {
            alreadyPlay = false;
            return;
        }
    }

    /// <summary>
    /// In Play with at least one player, runs the vampire-mode timing check synchronously and then
    /// frees the loop.
    /// </summary>
    private void CheckForStopRoundScenario()
    {
        if (GameCycle.gameState != GameState.Play)
        {
            alreadyPlay = false;
            return;
        }
        
        if (players.Count == 0)
        {
            alreadyPlay = false;
            return;
        }

        packageDistribution.CheckForVampiresModeTime();
        alreadyPlay = false;
    }

    /// <summary>
    /// Disables the loop first so Update cannot run steps during the initial checks. The loop is
    /// re-enabled, with the busy flag cleared, only after all status queries have returned.
    /// </summary>
    public void StartAutomaticGame()
    {
        automaticFlag = false;
        RestartIndexes();

        if (GameCycle.gameState == GameState.Play)
        {
            // In Play, the special-scenario start-up checks for all players finish before the
            // status sweep begins.
            CheckForSpecialScenariosOnstart(() =>
            {
                CheckStatuses(() =>
                {
                    automaticFlag = true;
                    alreadyPlay = false;
                    return;
                });
            });
        }
        else
        {
            CheckStatuses(() =>
            {
                automaticFlag = true;
                alreadyPlay = false;
                return;
            });
        }
    }

    /// <summary>
    /// Starts one check per player at once and counts their callbacks. The given callback fires
    /// when the count reaches players.Count, for example on the third callback with 3 players. With
    /// no players, or a non-special scenario, it is called immediately.
    /// </summary>
    private void CheckForSpecialScenariosOnstart(Action callback)
    {
        Debug.Log("Проверка на специальные сценарии на старте");
        if (players.Count == 0)
        {
            Debug.Log("Игроков нет - выходим из проверки");
            callback?.Invoke();
            return;
        }

        if (gameSettings.currentScenario.specialScenario == false)
        {
            Debug.Log("Сценарий не специальный - выходим из проверки");
            callback?.Invoke();
            return;
        }

        int callbackCounter = 0;
        for (int i = 0; i < players.Count; i++)
        {
            levelCrashed = "SpecialScenariosHandler.instance.CheckForSpecialScenariosOnStart";
            SpecialScenariosHandler.instance.CheckForSpecialScenariosOnStart(players[i], 
                gameSettings.currentScenario, () =>
            {
                if (++callbackCounter == players.Count)
                {
                    callback?.Invoke();
                }
            });
        }
    }

    /// <summary>
    /// Only stops Update from calling Play. A step already waiting still clears the busy flag when
    /// its reply arrives.
    /// </summary>
    public void StopAutomaticGame()
    {
        automaticFlag = false;
    }

    /// <summary>
    /// Resets only the player status cursor; the other cursors keep their positions.
    /// </summary>
    private void RestartIndexes()
    {
        indexStatusPlayer = 0;
    }
}
