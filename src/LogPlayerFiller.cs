/*
 * Fills a player's avatar, team-coloured frame and name into a log row; a null player leaves the
 * widgets untouched.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LogPlayerFiller : MonoBehaviour
{
    [SerializeField]
    private RawImage avatar;
    [SerializeField]
    private Image frame;
    [SerializeField]
    private Text _name;

    public void Fill(Player player)
    {
        if (player == null)
            return;
        // A null avatar keeps the texture the RawImage already had.
        if(player.profile.avatar != null)
        {
            avatar.texture = player.profile.avatar;
        }
        // player.team indexes TEAM_COLORS_STATIC directly, so it must be within that array's
        // range.
        frame.color = SpawnerSettings.TEAM_COLORS_STATIC[player.team];
        if(player.profile.name == "Unknown")
        {
            // An unnamed player's UID is shown as eight uppercase hex digits; for example, 255
            // becomes 000000FF.
            _name.text = player.UID.ToString("X8");
        }
        else
        {
            _name.text = player.profile.name;
        }
    }
}
