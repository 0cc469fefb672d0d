/*
 * Shows a player's place within the team and within the whole game. The static helpers compute
 * that place by sorting a player array with a given comparison and locating the player by UID, and
 * they return -1 when the player is absent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FPCplayerPlace : MonoBehaviour
{
    [SerializeField] private Text valueTeamText;
    [SerializeField] private Text valueGameText;

    public int valueTeam
    {
        set
        {
            valueTeamText.text = value.ToString();
        }
    }

    public int valueGame
    {
        set
        {
            valueGameText.text = value.ToString();
        }
    }

    public void SetValueTeam(int value)
    {
        valueTeamText.text = value.ToString();
    }

    public void SetValueGame(int value)
    {
        valueGameText.text = value.ToString();
    }

    public static int FindPlaceInList(Player player, Player[] players, Comparison<Player> comparison)
    {
        // The passed array is sorted in place in ascending order, so the place counts from the end
        // and the largest value gets place 1. Among five players, the one at index 4 gets 5 - 4 =
        // 1. Array.Sort is unstable, so tied players may receive either place.
        Array.Sort(players, comparison);
        for (int i = 0; i < players.Length; ++i)
        {
            if (players[i].UID == player.UID)
            {
                return players.Length - i;
            }
        }
        return -1;
    }

    public static int FindPlaceInListReverse(Player player, Player[] players, Comparison<Player> comparison)
    {
        // With the same ascending sort, the place counts from the front here, so the smallest
        // value gets place 1.
        Array.Sort(players, comparison);
        for (int i = 0; i < players.Length; ++i)
        {
            if (players[i].UID == player.UID)
            {
                return i + 1;
            }
        }
        return -1;
    }
}
