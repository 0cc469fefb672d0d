/*
 * Keeps one team's panel in the game view in step with the team's events. InitializeTeam must run
 * first: it stores the team and subscribes the handlers that rename the panel and add, destroy or
 * move player cards.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game view's panel of one team: its name and a game card for each of its players.
/// </summary>
public class GameTeamMenuUI : MonoBehaviour
{
    [SerializeField] private Text nameText;
    [SerializeField] private Transform playerContainer;
    [SerializeField] private PlayerUI playerUIPrefab;

    private Team team;

    public RectTransform rectTransform => (RectTransform)transform;

    public void InitializeTeam(Team team)
    {
        this.team = team;
        team.onNameUpdate += OnNameChanged;
        team.onPlayerAdd += OnAddPlayer;
        team.onPlayerDelete += OnPlayerDeleted;
        team.onPlayerSwitchedTo += OnPlayerSwitchedTo;
        OnNameChanged();
    }

    private void OnNameChanged()
    {
        nameText.text = team.name;
    }

    private void OnAddPlayer(Player player)
    {
        PlayerUI card = Instantiate(playerUIPrefab, playerContainer);
        card.Init(player);
        // Storing the card on the player lets the delete and switch handlers, which get only the
        // player, find it later.
        player.playerUI = card;
    }

    private void OnPlayerDeleted(Player player)
    {
        if (player.playerUI != null)
        {
            Destroy(player.playerUI.gameObject);
        }
    }

    private void OnPlayerSwitchedTo(Player player)
    {
        // A player without a card is skipped; an existing card moves here from its old team's
        // container.
        if (player.playerUI != null)
        {
            player.playerUI.transform.SetParent(playerContainer);
        }
    }
}
