/*
 * One page of the final statistics that walks through the game's players one at a time, filling
 * the profile, statistic, place and achievement parts for the current player. Show takes a
 * snapshot of the player list and starts at the first or last player. Next and Prev return true
 * only when a step would leave the list, which tells the menu to switch to a neighbouring page.
 */
using UnityEngine;

public class FinalPlayerCard : FinalStats
{
    private Player[] playerList;
    private int currentIndex;
    private bool fastShow;

    [Header("Parts of player card")]
    [SerializeField] FinalPlayerCardProfile cardProfile;
    [SerializeField] FinalPlayerCardStatistic cardStatistic;
    [SerializeField] FinalPlayerCardPlaces cardPlaces;
    [SerializeField] FinalPlayerCardAchivements cardAchivements;

    public override void Hide()
    {
        playerList = null;
        base.Hide();
    }

    public override void Show(Game game, bool tookFirst, bool fastShow)
    {
        this.fastShow = fastShow;
        base.Show(null, tookFirst, fastShow);

        playerList = game.players.ToArray();

        if (tookFirst)
        {
            TookPlayer(0, fastShow);
        }
        else
        {
            TookPlayer(playerList.Length - 1, fastShow);
        }
    }

    void TookPlayer(int index, bool fastShow = false)
    {
        if (index >= playerList.Length || index < 0)
        {
            return;
        }

        currentIndex = index;
        Fill(playerList[index], fastShow);
    }

    void Fill(Player player, bool fastShow = false)
    {
        cardProfile.Fill(player, fastShow);
        cardStatistic.Fill(player);

        // A separate copy is passed because the place helpers sort their array in place; this
        // keeps the order of playerList, and with it currentIndex, unchanged.
        Player[] playerArray = new Player[playerList.Length];

        for (int i = 0; i < playerList.Length; i++)
        {
            playerArray[i] = playerList[i];
        }

        cardPlaces.Fill(player, playerArray);
        cardAchivements.Fill(player);
    }

    public override bool Next()
    {
        if (currentIndex < playerList.Length - 1)
        {
            TookPlayer(currentIndex + 1, fastShow);
            return false;
        }
        return true;
    }

    public override bool Prev()
    {
        if (currentIndex > 0)
        {
            // Stepping back uses the default fastShow of false, so a player reached by Prev always
            // animates.
            TookPlayer(currentIndex - 1);
            return false;
        }
        return true;
    }

    public override bool IsLast()
    {
        return currentIndex == playerList.Length - 1;
    }

    public override bool IsFirst()
    {
        return currentIndex == 0;
    }
}
