/*
 * Kills row: moves its onKill subscription from the previous player to the new one around the base
 * SetPlayer and shows the player's round victim count.
 */
using UnityEngine;

public class PlayerLeadershipKillsUI : PlayerLeadershipUI
{
    public override void SetPlayer(Player player)
    {
        // Unsubscribes before the base class replaces currentPlayer, so the old player's kills
        // stop updating this row.
        if(currentPlayer != null)
        {
            currentPlayer.statistic.onKill -= UpdateValue;
        }

        base.SetPlayer(player);
        
        if(currentPlayer != null)
        {
            currentPlayer.statistic.onKill += UpdateValue;
        }
    }



    protected override void UpdateValue()
    {
        valueText.text = $"{currentPlayer.advancedStatistic.victimsRound.Count}";
    }

    /// <summary>
    /// Drops the subscription so the player's event no longer calls this destroyed row.
    /// </summary>
    private void OnDestroy()
    {
        if (currentPlayer != null)
        {
            currentPlayer.statistic.onKill -= UpdateValue;
        }
    }
}
