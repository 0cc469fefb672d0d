/*
 * Allows a game to start only when every player's statistics are empty. Start subscribes to
 * Gameplay's player-added event so each new player gets a statistics check through
 * HeadbandHandler. StartGame starts the GameCycle only if every player reports an empty packet,
 * and otherwise shows the warning container. From the warning, ClearAndStart resets statistics and
 * retries, checking the reset flags instead, while StartWithoudClearing starts regardless.
 */
using UnityEngine;
using LowLevel;
using static LowLevel.Translator;
public class StatisticChecker : MonoBehaviour
{
    [SerializeField]
    private GameCycle gameCycle;
    [SerializeField]
    private GameObject container;

    private void Start()
    {
        ShowWarning(false);
        Gameplay.instance.onPlayerAdd += OnPlayerAdd;
    }

    void OnPlayerAdd(Player player)
    {
        HeadbandHandler.instance.CheckForStatistic(player, null);
    }

    /// <summary>
    /// Returns true for an empty player list. The first player whose lastEmptyPacket is false is
    /// logged and makes the result false.
    /// </summary>
    public bool CheckForStatistic()
    {
        foreach (var player in Gameplay.playersList)
        {
            if (!player.statsCheck.lastEmptyPacket)
            {
                Debug.Log($"player {player.profile.id} not empty packet");
                return false;
            }
        }
        return true;
    }

    public bool CheckForStatisticAfterClear()
    {
        foreach (var player in Gameplay.playersList)
        {
            if (!player.statsCheck.isStatisticReset)
            {
                Debug.Log($"player {player.profile.id} not empty packet");
                return false;
            }
        }
        return true;
    }

    public void StartGame()
    {
        StartGame(false);
    }
    public void StartGame(bool again = false)
    {
        Debug.Log($"Start Game Method");
        if (!again)
        {
            if (CheckForStatistic())
                gameCycle.StartGame();
            else
                ShowWarning(true);
        }
        else
        {
            if (CheckForStatisticAfterClear())
                gameCycle.StartGame();
            else
                ShowWarning(true);
        }
    }

    void ShowWarning(bool flag)
    {
        container.SetActive(flag);
    }

    public void ClearAndStart()
    {
        ShowWarning(false);
        ClearPlayerPackets(() =>
        {
            StartGame(true);
        });
    }

    public void StartWithoudClearing()
    {
        ShowWarning(false);
        gameCycle.StartGame();
    }

    public void ClearPlayersPackets()
    {
        ClearPlayerPackets(null);
    }

    public void ClearPlayerPackets(System.Action callback)
    {
        var players = Gameplay.playersList;

        // With no players the method returns before any command is sent or the loading panel
        // shows, so the callback never runs and ClearAndStart does not start the game.
        if (players.Count == 0) return;

        LoadingPanelManager.instance.Toggle(true);
        int playersCount = 0;
        // Control points get Statistic_Reset without a reply callback, so the completion count
        // below waits only for players.
        foreach (var point in Gameplay.additionallist)
        {
            if (point is ControlPoint cPoint)
            {
                AdditionalHandler.instance.SendCommand(cPoint, CommandToControlPoint.Statistic_Reset);
            }
        }
        bool wasCallback = false;
        foreach (var player in players)
        {
            // The flag is cleared before sending, so a player whose reply is an error still counts
            // as not reset in CheckForStatisticAfterClear.
            player.statsCheck.isStatisticReset = false;
            Handler.instance.SendSome(player,
            CommandToHeadband.ClearStatistic,
            (msg) =>
            {
                // Success and error replies both count. With three players, the third reply,
                // whatever its result, invokes the callback once and hides the loading panel.
                playersCount++;
                if (msg == Base.OK)
                {
                    player.headband.parityBit = false;
                    player.statsCheck.shouldClearStatistic = false;
                    player.statsCheck.lastEmptyPacket = true;
                    player.statsCheck.isStatisticReset = true;
                }
                else
                {
                    NotificationManager.CreateNotification(
                    NotificationsUI.NotificationType.error,
                    $"Ошибка {msg}",
                    NotificationManager.NotificationTranslation.GetTranslation(1, player.profile.id));
                }
                if (playersCount >= players.Count)
                {
                    if (playersCount == players.Count && !wasCallback)
                    {
                        wasCallback = true;
                        Debug.Log("Callback after clear statistic");
                        callback?.Invoke();
                    }
                    LoadingPanelManager.instance.Toggle(false);
                }
            },
            Priority.Hight);
        }
    }

}
