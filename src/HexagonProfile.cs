/*
 * Shows a player's profile name and avatar, coloring the name and the avatar frame with the
 * player's team color.
 */
using UnityEngine;
using UnityEngine.UI;

public class HexagonProfile : MonoBehaviour
{
    [SerializeField] RawImage avatar;
    [SerializeField] Image avatarFrame;
    [SerializeField] Text nameText;

    public void Fill(Player player)
    {
        nameText.text = player.profile.name;
        nameText.color = player.teamColor;
        avatarFrame.color = player.teamColor;
        avatar.texture = player.profile.avatar;
    }
}
