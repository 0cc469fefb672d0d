/*
 * Context menu actions for one selected Player. Show stores the player, and each action either
 * sends a command through the serialized Handler or edits the player's profile, then hides the
 * shared menu through ContextMenuContainer. Start, pause, stop and end set the player's status
 * only when the reply is Base.OK, while unpause, respawn and indicate ignore the reply. Only
 * UnLinkPlayer and MakeVip check for a null selection.
 */
using System.Collections.Generic;
using LowLevel;
using UnityEngine;
using UnityEngine.UI;
using static LowLevel.Translator;

public class PlayerContextMenu : MonoBehaviour
{
    private Player selectedPlayer;

    [SerializeField]
    private Button start, stop, pause, unPause, end,
        respawn;
    [SerializeField]
    private Handler handler;

    private void Awake()
    {
        // Every button, respawn included, is made visible when the menu first wakes.
        start.gameObject.SetActive(true);
        stop.gameObject.SetActive(true);
        pause.gameObject.SetActive(true);
        unPause.gameObject.SetActive(true);
        end.gameObject.SetActive(true);
        respawn.gameObject.SetActive(true);
    }

    public void Show(Player player)
    {
        selectedPlayer = player;
    }

    private void HideAllButtons()
    {
        start.gameObject.SetActive(false);
        stop.gameObject.SetActive(false);
        pause.gameObject.SetActive(false);
        unPause.gameObject.SetActive(false);
        end.gameObject.SetActive(false);
    }

    public void StartPlayer()
    {
        // The local copy keeps the callback tied to this player even if another player is selected
        // before the reply arrives.
        Player player = selectedPlayer;
        handler.StartGame(player, 0, (msg) =>
        {
            if (msg == Base.OK)
            {
                player.status = Status.Game;
            }
        });
        ContextMenuContainer.Hide();
    }

    public void PausePlayer()
    {
        Player player = selectedPlayer;
        handler.PauseGame(player, (msg) =>
        {
            if (msg == Base.OK)
            {
                player.status = Status.Pause;
            }
        }, Priority.Hight);
        ContextMenuContainer.Hide();
    }

    public void UnLinkPlayer()
    {
        if (selectedPlayer != null)
            selectedPlayer.profile.UnLinkPlayerDRADELOR();

        ContextMenuContainer.Hide();
    }

    public void MakeVip()
    {
        if (selectedPlayer != null)
            selectedPlayer.profile.VIP = !selectedPlayer.profile.VIP;

        ContextMenuContainer.Hide();
    }

    public void UnPausePlayer()
    {
        handler.UnPauseGame(selectedPlayer, (msg) =>
        {
        });
        ContextMenuContainer.Hide();
    }

    public void StopPlayer()
    {
        Player player = selectedPlayer;
        handler.StopRound(player, (msg) =>
        {
            if (msg == Base.OK)
            {
                player.status = Status.Stop;
            }
        });
        ContextMenuContainer.Hide();
    }

    public void EndPlayer()
    {
        Player player = selectedPlayer;
        handler.EndGame(player, (msg) =>
        {
            if (msg == Base.OK)
            {
                player.status = Status.End;
            }
        });
        ContextMenuContainer.Hide();
    }
    public void Respawn()
    {
        List<int> value = new List<int>();
        // Headbands with VERSION 5 or higher get the single value 0x3E in the respawn payload, and
        // older ones get an empty list.
        if (selectedPlayer.headband.VERSION >= 5)
        {
            value.Add(0x3E);
        }
        handler.SendSome(selectedPlayer, CommandToHeadband.GamePlay_Respawn, value, 1, (msg) =>
        {
        });
        ContextMenuContainer.Hide();
    }
    public void Indicate()
    {
        List<int> value = new List<int>();
        handler.SendSome(selectedPlayer, CommandToHeadband.Indicate, value, 1, (msg) =>
        {

        });

        ContextMenuContainer.Hide();
    }

    public void DeletePlayer()
    {
        // With a nonzero headband connection, the headband is switched off with Off(null, true).
        // Only with connection 0 is the player removed from the game directly through Gameplay.
        if(selectedPlayer.headband.connection != 0)
        {
            selectedPlayer.headband.Off(null, true);
        }
        else
        {
            Gameplay.instance.DeletePlayerFromGame(selectedPlayer);
        }
        ContextMenuContainer.Hide();
    }

}
