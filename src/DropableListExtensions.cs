using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The list of player cards in one team's column of the admin menu; cards leave it and join
/// another team's list when their player changes team. A card dropped on the list asks for that
/// change.
/// </summary>
public class DropableListExtensions : MonoBehaviour, IDropHandler
{
    public List<PlayerUIAdmin> players = new List<PlayerUIAdmin>();

    /// <summary>
    /// Readies the list: cards that no longer exist are dropped, the others are kept.
    /// </summary>
    public void Initialize()
    {
        players.RemoveAll(player => player == null);
    }

    /// <summary>
    /// Adds the card at the end of the list; a card already in it or a missing card is ignored.
    /// </summary>
    public void AddPlayer(PlayerUIAdmin player)
    {
        if (player == null || players.Contains(player))
        {
            return;
        }
        players.Add(player);
    }

    public void DeletePlayer(PlayerUIAdmin player)
    {
        players.Remove(player);
    }

    /// <summary>
    /// Shows the info of the last card still in the list, if there is one.
    /// </summary>
    public void ShowLastPlayerInfo()
    {
        for (int i = players.Count - 1; i >= 0; i--)
        {
            if (players[i] != null)
            {
                players[i].ShowInfo(true);
                return;
            }
        }
    }

    /// <summary>
    /// A player card dropped here moves its player to this column's team on the headband; the card
    /// joins this list when the headband takes the team and stays in its own list otherwise.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.pointerDrag.TryGetComponent(out PlayerUIAdmin card))
        {
            Team.ChangeTeam(card.Player, GetComponentInParent<TeamAdminUI>().teamID);
        }
    }
}
