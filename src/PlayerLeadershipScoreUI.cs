/*
 * Score row: moves its onScoreUpdate subscription from the previous player to the new one around
 * the base SetPlayer and shows the player's round score.
 */
using UnityEngine;

public class PlayerLeadershipScoreUI : PlayerLeadershipUI
{
    public override void SetPlayer(Player player)
    {
        // Must run before the base class replaces currentPlayer, otherwise the old player's
        // subscription would remain.
        if (currentPlayer != null)
        {
            currentPlayer.statistic.onScoreUpdate -= UpdateValue;
        }

        base.SetPlayer(player);

        if (currentPlayer != null)
        {
            currentPlayer.statistic.onScoreUpdate += UpdateValue;
        }
    }



    protected override void UpdateValue()
    {
        valueText.text = $"{currentPlayer.advancedStatistic.scoreForRound}";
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
