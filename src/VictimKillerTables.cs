/*
 * Rebuilds two tables for one player. For every other player in the game it adds a row to each
 * table, then destroys any row whose two counts are both zero.
 */
using UnityEngine;

public class VictimKillerTables : MonoBehaviour
{
    [SerializeField] VictimKillerHexagon prefab;

    [SerializeField] RectTransform victimTable;
    [SerializeField] RectTransform killerTable;

    public void Fill(Player player, Game game)
    {
        victimTable.DestroyAllChildren();
        killerTable.DestroyAllChildren();

        foreach (var item in game.players)
        {
            if (item != player)
            {
                VictimKillerHexagon newVictimObj = Instantiate(prefab, victimTable);

                // Victim row: counts the other player's id in this player's lists and shows the
                // other player's name.
                if(!newVictimObj.Set(player, item, true))
                {
                    Destroy(newVictimObj.gameObject);
                }

                VictimKillerHexagon newKillerObj = Instantiate(prefab, killerTable);

                // Killer row: counts this player's id in the other player's lists; the name shown
                // is again the other player's.
                if (!newKillerObj.Set(item, player, false))
                {
                    Destroy(newKillerObj.gameObject);
                }
            }
        }
    }
}
