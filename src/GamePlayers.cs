using System;
using System.Collections.Generic;

/// <summary>
/// The players of a saved game: one Player_Game snapshot per live player, each written to its own
/// file.
/// </summary>
[Serializable]
public class GamePlayers
{
    public List<Player_Game> players = new List<Player_Game>();

    /// <summary>
    /// Replaces the snapshots with fresh ones taken from the live players; null entries are
    /// skipped.
    /// </summary>
    public void Sync(List<Player> livePlayers)
    {
        players.Clear();
        if (livePlayers == null)
        {
            return;
        }

        for (int i = 0; i < livePlayers.Count; i++)
        {
            if (livePlayers[i] == null)
            {
                continue;
            }
            players.Add(new Player_Game(livePlayers[i]));
        }
    }
}
