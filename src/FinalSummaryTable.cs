/*
 * Builds the summary table from the game's players. For each team number from 0 to 3 that has
 * players, it adds one team row, followed by one row per player carrying that player's index
 * inside the team. Players with any other team number get no row. Hide clears the rows before the
 * base hide runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalSummaryTable : FinalStats
{
    Player[] playerList;
    [SerializeField] SummaryPlayerUI summaryPrefab;
    [SerializeField] Transform container;

    public override void Hide()
    {
        playerList = null;
        container.DestroyAllChildren();
        base.Hide();
    }

    public override void Show(Game game, bool tookFirst, bool fastShow = false)
    {
        base.Show(game, tookFirst, fastShow);
        playerList = game.players.ToArray();

        // For example, teams [1, 0, 1] give a team-0 row with player row 0, then a team-1 row with
        // player rows 0 and 1.
        for (int i = 0; i < 4; i++)
        {
            List<Player> teamList = new List<Player>();

            foreach (var item in playerList)
            {
                if(item.team == i)
                    teamList.Add(item);
            }

            if(teamList.Count != 0)
            {
                SpawnTeam(teamList);

                int playerIndex = 0;
                foreach (var item in teamList)
                {
                    SpawnPlayer(item, playerIndex);
                    playerIndex++;
                }
            }
        }     
    }

    private void SpawnPlayer(Player player, int index)
    {
        SummaryPlayerUI playerUI = Instantiate(summaryPrefab, container);
        playerUI.Fill(player, index);
    }

    private void SpawnTeam(List<Player> players)
    {
        SummaryPlayerUI playerUI = Instantiate(summaryPrefab, container);
        playerUI.FillTeam(players);
    }
}
