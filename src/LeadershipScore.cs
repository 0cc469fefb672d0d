/*
 * Score leaderboard: fills its rows with players ordered by round score and re-sorts when the
 * static UpdateLeadershipScore event reports a score. Init subscribes to that event and OnDestroy
 * unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeadershipScore : LeadershipContainer
{
    public static Action<int> UpdateLeadershipScore;

    public override void Init()
    {
        base.Init();
        UpdateLeadershipScore += CheckAfterScore;
        type = type_of_gameMenuElement.leadershipScore;
    }

    protected override void UpdateLeaders()
    {
        List<Player> sortedPlayers = new List<Player>(Gameplay.playersList);
        // Sorts by scoreForRound, highest first.
        sortedPlayers.Sort((a, b) => b.advancedStatistic.scoreForRound.CompareTo(a.advancedStatistic.scoreForRound));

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

    private void CheckAfterScore(int score)
    {
        foreach (var leadership in playerLeaderships)
        {
            // Re-sorts when the reported score reaches any shown player's score. Example: with
            // rows at 40 and 25, a report of 30 matches 25.
            if (leadership.currentPlayer != null && leadership.currentPlayer.advancedStatistic.scoreForRound <= score)
            {
                UpdateLeaders();
                return;
            }
        }
    }

    private void OnDestroy()
    {
        UpdateLeadershipScore -= CheckAfterScore;
    }
}
