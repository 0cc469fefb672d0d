/*
 * A paged player view that, for one player at a time, fills the hexagon statistic, the effectivity
 * diagram, the victim and killer tables and the profile. Show takes a snapshot of the game's
 * players and starts at the first or last one. Next and Prev return true only when a step would
 * leave the list.
 */
using UnityEngine;

public class HexagonCard : FinalStats
{
    Game currentGame;
    private Player[] playerList;
    private int currentIndex;
    private bool fastShow;

    [Header("Parts of hexagon card")]
    [SerializeField] HexagonStatistic hexagonStatistic;
    [SerializeField] EffectiveDiagramm effectiveDiagramm;
    [SerializeField] VictimKillerTables victimKillerTables;
    [SerializeField] HexagonProfile hexagonProfile;

    public override void Hide()
    {
        playerList = null;
        base.Hide();
    }

    public override void Show(Game game, bool tookFirst = true, bool fastShow = false)
    {
        // The player opened by Show always animates, because TookPlayer gets no fastShow here; the
        // stored flag is used only by Next.
        base.Show(null, tookFirst, false);
        this.fastShow = fastShow;

        // This must be set before any Fill, because the diagram and the tables read the game's
        // players and end time from it.
        currentGame = game;
        
        playerList = game.players.ToArray();

        if (tookFirst)
        {
            TookPlayer(0);
        }
        else
        {
            TookPlayer(playerList.Length - 1);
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
        hexagonStatistic.Fill(player, playerList);
        effectiveDiagramm.Fill(currentGame,player, fastShow);
        victimKillerTables.Fill(player, currentGame);
        hexagonProfile.Fill(player);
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
