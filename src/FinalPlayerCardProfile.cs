/*
 * Fills the profile part of a player card with the avatar, the name (typed out or shown at once),
 * the id, the team color and the favourite weapon with that weapon's share of hits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalPlayerCardProfile : MonoBehaviour
{
    [SerializeField] private Image avatarFrame;
    [SerializeField] private List<Image> imageToRecolor;

    [SerializeField] private RawImage avatarImage;
    [SerializeField] private Text playerName;

    [SerializeField] private TW_MultiStrings_All playerName_matrix;

    [SerializeField] private ConstantValueParameter playerID;
    [SerializeField] private ConstantValueParameter weaponType;
    [SerializeField] private ConstantValueParameter weaponHitPercent;

    [SerializeField] private Image weaponImage;

    public void Fill(Player player, bool fastShow = false)
    {
        // When the player has no avatar the previous texture is kept, so the image from the last
        // player shown stays in place.
        if (player.profile.avatar != null)
        {            
            avatarImage.texture = player.profile.avatar;
        }

        if (!fastShow)
        {
            playerName_matrix.enabled = true;
            playerName_matrix.ORIGINAL_TEXT = player.profile.name;
            playerName_matrix.StartTypewriter();
        }
        else
        {
            playerName_matrix.enabled = false;
            playerName.text = player.profile.name;
        }
        playerID.SetValue(player.profile.id);

        // The team index selects the color. The recolored panels get that color at alpha 50 out of
        // 255, while the frame keeps the table entry's own alpha.
        Color32 color = SpawnerSettings.TEAM_COLORS_STATIC[player.team];

        foreach (Image item in imageToRecolor)
        {
            item.color = new Color32(color.r, color.g, color.b, 50);
        }

        avatarFrame.color = color;

        int weapon = player.GetFavoriteWeapon();

        weaponType.SetValue(weapon);

        if (player.statistic.hits != 0)
        {
            // The ratio of favourite-weapon kills to hits is scaled to a percent and truncated to an
            // int.
            // Example: 3 kills over 10 hits shows "30%".
            weaponHitPercent.SetValue(((int)((float)player.weaponTypeKills[weapon] * 100 / player.statistic.hits)).ToString() + "%");
        }
        else
        {
            // With no hits there is no ratio to compute, so 0% is shown instead of dividing by
            // zero.
            weaponHitPercent.SetValue("0%");
        }

    }
}
