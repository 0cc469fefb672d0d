using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The admin menu's card of one player in a team list: name, id and team colour, with the player's
/// context menu on a right click.
/// </summary>
public class PlayerUIAdmin : MonoBehaviour, IPointerClickHandler
{
    public Color32 teamColor;

    [SerializeField] private Image background;
    [SerializeField] private Text nameText;
    [SerializeField] private Text idText;
    [SerializeField] private GameObject info;

    private Player player;

    /// <summary>
    /// The player the card shows; a team's list moves this player when the card is dropped on it.
    /// </summary>
    public Player Player => player;

    public void Initialize(Color32 color, ref Player player)
    {
        teamColor = color;
        this.player = player;
        player.OnPlayerInfoUpdate += () => ShowInfo(info.activeSelf);
        player.profile.updateProfile += () => ShowInfo(info.activeSelf);
        player.onTeamUpdate += () => teamColor = SpawnerSettings.TEAM_COLORS_STATIC[this.player.team];
    }

    public void ShowInfo(bool show)
    {
        info.SetActive(show);
        background.color = teamColor;
        nameText.text = player.profile.name;
        idText.text = player.profile.id.ToString();
    }

    public void HideInfo()
    {
        info.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            ContextMenuContainer.Show(player);
        }
    }
}
