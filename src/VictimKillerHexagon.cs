/*
 * Fills one table row with a name and two counts: how many entries in toPlayer's killerHits and
 * killersGame lists equal fromPlayer's id.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictimKillerHexagon : MonoBehaviour
{
    [SerializeField] Text playerName;
    [SerializeField] Text hits;
    [SerializeField] Text kills;

    public bool Set(Player toPlayer, Player fromPlayer, bool isVictim)
    {
        int countHits = 0;
        int countKills = 0;

        // For example, killerHits [3, 5, 3] with a fromPlayer id of 3 gives 2 hits.
        for (int i = 0; i < toPlayer.advancedStatistic.killerHits.Count; i++)
        {
            if (toPlayer.advancedStatistic.killerHits[i] == fromPlayer.id)
                countHits++;
        }

        for (int i = 0; i < toPlayer.advancedStatistic.killersGame.Count; i++)
        {
            if (toPlayer.advancedStatistic.killersGame[i] == fromPlayer.id)
                countKills++;
        }

        // The row shows the other side's name: fromPlayer when isVictim is true, otherwise
        // toPlayer.
        if (isVictim)
            playerName.text = fromPlayer.profile.name;
        else
            playerName.text = toPlayer.profile.name;

        hits.text = countHits.ToString();
        kills.text = countKills.ToString();

        // Returns false when both counts are 0, which the caller uses to drop the row.
        return countHits != 0 || countKills != 0;
    }
}
