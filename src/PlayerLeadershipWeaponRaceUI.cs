/*
 * Weapon race row: SetPlayer moves an onScoreUpdate subscription from the previous player to the
 * new one, hides the row for null, and otherwise fills the avatar, the team-coloured frame, the id
 * and the name. UpdateValue shows the player's weapon race number and the sprite for the weapon
 * type of the player's first tagger. It stands alone rather than extending PlayerLeadershipUI, but
 * follows the same pattern.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLeadershipWeaponRaceUI : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private RawImage avatar;
    [SerializeField]
    private Image avatarFrame;
    [SerializeField]
    private Image weaponImage;
    [SerializeField]
    private Text valueText;
    [SerializeField]
    private Text idText;
    [SerializeField]
    private Text nameText;

    public Player currentPlayer;



    public void SetPlayer(Player player)
    {
        // Unsubscribes before currentPlayer changes, so only the current player's score updates
        // refresh this row.
        if (currentPlayer != null)
        {
            currentPlayer.statistic.onScoreUpdate -= UpdateValue;
        }
        currentPlayer = player;
        if (currentPlayer == null)
        {
            canvasGroup.alpha = 0;
            return;
        }
        canvasGroup.alpha = 1;
        UpdateUI();

        // Subscribes after the first UpdateUI and only for a non-null player.
        currentPlayer.statistic.onScoreUpdate += UpdateValue;
    }


    private void UpdateUI()
    {
        avatar.texture = currentPlayer.profile.avatar;
        avatarFrame.color = currentPlayer.teamColor;
        idText.text = $"{currentPlayer.profile.id}";
        nameText.text = $"{currentPlayer.profile.name}";
        UpdateValue();
    }


    private void UpdateValue()
    {
        valueText.text = $"{currentPlayer.scenarioStatistic.weapon_race_weaponNum}";
        // The sprite is changed only when the player has at least one tagger; otherwise the
        // previous sprite stays.
        if (currentPlayer != null && currentPlayer.taggers.Count > 0)
        {
            weaponImage.sprite = WeaponSprites.GetSprite(currentPlayer.taggers[0].weaponType);
        }
    }

    /// <summary>
    /// Drops the subscription so the player's event no longer calls this destroyed row.
    /// </summary>
    private void OnDestroy()
    {
        if (currentPlayer != null)
        {
            currentPlayer.statistic.onScoreUpdate -= UpdateValue;
        }
    }
}
