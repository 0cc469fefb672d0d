/*
 * Kills leaderboard: fills its rows with players ordered by round victim count and re-sorts when
 * the static UpdateLeadershipKills event reports a kill count. Init subscribes to that event and
 * OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeadershipKills : LeadershipContainer
{
    public static Action<int> UpdateLeadershipKills;

    public override void Init()
    {
        base.Init();
        UpdateLeadershipKills += CheckAfterKill;
        type = type_of_gameMenuElement.leadershipKills;
    }

    protected override void UpdateLeaders()
    {
        List<Player> sortedPlayers = new List<Player>(Gameplay.playersList);
        // Comparing b to a sorts in descending order. List.Sort is not stable, so players with
        // equal counts can appear in any order.
        sortedPlayers.Sort((a, b) => b.advancedStatistic.victimsRound.Count.CompareTo(a.advancedStatistic.victimsRound.Count));

        // Clears every row first, so rows beyond the number of players stay at alpha 0.
        foreach (var leadership in playerLeaderships)
        {
            leadership.SetPlayer(null);
        }
        int shown = Mathf.Min(playerLeaderships.Count, sortedPlayers.Count);
        for (int i = 0; i < shown; i++)
        {
            playerLeaderships[i].SetPlayer(sortedPlayers[i]);
        }
    }

    private void CheckAfterKill(int kills)
    {
        foreach (var leadership in playerLeaderships)
        {
            // Rebuilds when any shown player's count is at or below the reported value. Example:
            // with rows showing 5 and 3, a report of 4 matches 3 and triggers a re-sort.
            if (leadership.currentPlayer != null && leadership.currentPlayer.advancedStatistic.victimsRound.Count <= kills)
            {
                UpdateLeaders();
                return;
            }
        }
    }

    private void OnDestroy()
    {
        UpdateLeadershipKills -= CheckAfterKill;
    }
}
