using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Club player list: keeps the players and one card per player under the container; clicking a
/// card picks the player.
/// </summary>
public class PlayerDRADELORSpawner : MonoBehaviour
{
    [SerializeField]
    private Button playerCardPrefab;
    [SerializeField]
    private Transform container;

    private List<PlayerDRADELOR> players = new List<PlayerDRADELOR>();
    private List<Button> cards = new List<Button>();

    public void AddPlayerDRADELOR(PlayerDRADELOR player)
    {
        Button card = Instantiate(playerCardPrefab, container);
        card.onClick.AddListener(() => ForumClub.PickPlayer(player));
        players.Add(player);
        cards.Add(card);
        SetName(card, player.name);
    }

    public void DeletePlayerDRADELOR(PlayerDRADELOR player)
    {
        int index = players.IndexOf(player);
        if (index < 0)
            return;
        Destroy(cards[index].gameObject);
        players.RemoveAt(index);
        cards.RemoveAt(index);
    }

    public void ClearPlayers()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            Destroy(cards[i].gameObject);
        }
        players.Clear();
        cards.Clear();
    }

    private void Update()
    {
        // An edited name is changed on the player itself, so the cards follow it here.
        for (int i = 0; i < cards.Count; i++)
        {
            SetName(cards[i], players[i].name);
        }
    }

    /// <summary>
    /// The card's label, and its object name, show the player name.
    /// </summary>
    private static void SetName(Button card, string name)
    {
        if (name == null || card.gameObject.name == name)
            return;
        card.gameObject.name = name;
        Text label = card.GetComponentInChildren<Text>();
        if (label != null)
        {
            label.text = name;
        }
    }
}
