/*
 * Fills each place widget with the player's rank in the whole game and within the team, one pair
 * for each statistic. The team subset is built first by matching team numbers. Each rank call then
 * sorts its array in place by one statistic in ascending order and reads the player's position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FinalPlayerCardPlaces : MonoBehaviour
{
    [SerializeField] private FPCplayerPlace frags;
    [SerializeField] private FPCplayerPlace deaths;
    [SerializeField] private FPCplayerPlace hits;
    [SerializeField] private FPCplayerPlace injureds;
    [SerializeField] private FPCplayerPlace accuracy;
    [SerializeField] private FPCplayerPlace countShots;
    [SerializeField] private FPCplayerPlace CP;
    [SerializeField] private FPCplayerPlace Effect;
    [SerializeField] private FPCplayerPlace Score;

    /// <summary>
    /// Every game-wide call sorts players in place, so after Fill the array is ordered by the last
    /// comparison used, which is score.
    /// </summary>
    public void Fill(Player player, Player[] players)
    {
        // The subset includes the player themselves whenever the player is in players, so the
        // player's team rank can always be found.
        List<Player> teamPlayers = new List<Player>();

        foreach (Player item in players)
        {
            if (item.team == player.team)
            {
                teamPlayers.Add(item);
            }
        }

        Player[] playersInTeam = teamPlayers.ToArray();

        // For this and the other FindPlaceInList statistics, the highest value gets place 1; for
        // example, with kills of 3, 7 and 5, the player with 7 ranks first and the one with 3
        // ranks third.
        frags.valueGame = FPCplayerPlace.FindPlaceInList(player, players, (Player a, Player b) =>
        {
            return a.statistic.kills.CompareTo(b.statistic.kills);
        });

        frags.valueTeam = FPCplayerPlace.FindPlaceInList(player, playersInTeam, (Player a, Player b) =>
        {
            return a.statistic.kills.CompareTo(b.statistic.kills);
        });


        // Deaths use the reverse lookup, so the player with the fewest deaths gets place 1.
        deaths.valueGame = FPCplayerPlace.FindPlaceInListReverse(player, players, (Player a, Player b) =>
        {
            return a.statistic.deaths.CompareTo(b.statistic.deaths);
        });

        deaths.valueTeam = FPCplayerPlace.FindPlaceInListReverse(player, playersInTeam, (Player a, Player b) =>
        {
            return a.statistic.deaths.CompareTo(b.statistic.deaths);
        });

        hits.valueGame = FPCplayerPlace.FindPlaceInList(player, players, (Player a, Player b) =>
        {
            return a.statistic.hits.CompareTo(b.statistic.hits);
        });

        hits.valueTeam = FPCplayerPlace.FindPlaceInList(player, playersInTeam, (Player a, Player b) =>
        {
            return a.statistic.hits.CompareTo(b.statistic.hits);
        });

        injureds.valueGame = FPCplayerPlace.FindPlaceInList(player, players, (Player a, Player b) =>
        {
            return a.statistic.injury.CompareTo(b.statistic.injury);
        });

        injureds.valueTeam = FPCplayerPlace.FindPlaceInList(player, playersInTeam, (Player a, Player b) =>
        {
            return a.statistic.injury.CompareTo(b.statistic.injury);
        });

        accuracy.valueGame = FPCplayerPlace.FindPlaceInList(player, players, (Player a, Player b) =>
        {
            return a.statistic.accuracy.CompareTo(b.statistic.accuracy);
        });

        accuracy.valueTeam = FPCplayerPlace.FindPlaceInList(player, playersInTeam, (Player a, Player b) =>
        {
            return a.statistic.accuracy.CompareTo(b.statistic.accuracy);
        });

        // Shot count is ranked like the other statistics that are better when higher, so the
        // player who fired most gets place 1.
        countShots.valueGame = FPCplayerPlace.FindPlaceInList(player, players, (Player a, Player b) =>
        {
            return a.statistic.shots.CompareTo(b.statistic.shots);
        });

        countShots.valueTeam = FPCplayerPlace.FindPlaceInList(player, playersInTeam, (Player a, Player b) =>
        {
            return a.statistic.shots.CompareTo(b.statistic.shots);
        });

        Score.valueGame = FPCplayerPlace.FindPlaceInList(player, players, (Player a, Player b) =>
        {
            return a.statistic.score.CompareTo(b.statistic.score);
        });

        Score.valueTeam = FPCplayerPlace.FindPlaceInList(player, playersInTeam, (Player a, Player b) =>
        {
            return a.statistic.score.CompareTo(b.statistic.score);
        });

    }
}
