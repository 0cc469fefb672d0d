/*
 * Weapon race leaderboard: instead of listening for events, Update re-sorts the rows every 5
 * seconds by each player's weapon_race_weaponNum, highest first. Init fills the rows once and tags
 * the panel type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeadershipWeaponRace : AdditionalGameMenuElement
{
    [SerializeField]
    private List<PlayerLeadershipWeaponRaceUI> playerLeaderships;
    private float counter;

    public void SetPlayer(Player player, int index)
    {
        if (index >= playerLeaderships.Count)
        {
            return;
        }
        playerLeaderships[index].SetPlayer(player);
    }

    void Update()
    {
        // Frame time accumulates until it reaches 5 seconds; the counter then resets and the rows
        // are rebuilt.
        counter += Time.deltaTime;
        if (counter >= 5)
        {
            counter = 0;
            UpdateLeaders();
        }
    }

    public void Init()
    {
        UpdateLeaders();
        type = type_of_gameMenuElement.leadershipWeaponRace;
    }

    private void UpdateLeaders()
    {
        Debug.Log("Update");
        List<Player> newPlayers = new List<Player>(Gameplay.playersList);
        newPlayers.Sort((a, b) => b.scenarioStatistic.weapon_race_weaponNum.CompareTo(a.scenarioStatistic.weapon_race_weaponNum));

        // Every row is emptied first, so rows past the player count stay hidden.
        for (int i = 0; i < playerLeaderships.Count; i++)
        {
            playerLeaderships[i].SetPlayer(null);
        }
        for (int i = 0; i < playerLeaderships.Count; i++)
        {
            // Stops once the players run out. Example: 3 players and 5 rows leave rows 3 and 4
            // empty.
            if (i >= newPlayers.Count)
            {
                break;
            }
            playerLeaderships[i].SetPlayer(newPlayers[i]);
        }
    }

}
