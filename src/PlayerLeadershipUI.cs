/*
 * Base leaderboard row: SetPlayer stores the player, hides the row for null, or shows it and fills
 * the avatar, the team-coloured frame, the id and the name. It then calls the subclass's
 * UpdateValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLeadershipUI : MonoBehaviour
{
    [SerializeField]
    protected CanvasGroup canvasGroup;
    [SerializeField]
    protected RawImage avatar;
    [SerializeField]
    protected Image avatarFrame;
    [SerializeField]
    protected Text valueText;
    [SerializeField]
    protected Text idText;
    [SerializeField]
    protected Text nameText;

    /// <summary>
    /// Null means the row is empty. Subclasses read this value to move their event subscriptions.
    /// </summary>
    public Player currentPlayer;



    public virtual void SetPlayer(Player player)
    {
        currentPlayer = player;
        if (currentPlayer == null)
        {
            // Only the alpha changes; the row stays in place and keeps its old texts.
            canvasGroup.alpha = 0;
            return;
        }
        canvasGroup.alpha = 1;
        UpdateUI();
    }


    protected void UpdateUI()
    {
        avatar.texture = currentPlayer.profile.avatar;
        avatarFrame.color = currentPlayer.teamColor;
        idText.text = $"{currentPlayer.profile.id}";
        nameText.text = $"{currentPlayer.profile.name}";
        UpdateValue();
    }


    /// <summary>
    /// Empty by default; subclasses write their statistic into valueText.
    /// </summary>
    protected virtual void UpdateValue()
    {
      
    }
}
