/*
 * Represents one saved game session: its info, paged event log, player snapshot and rounds.
 * Creating it with players, and each start, stop or end of a round or the game, saves it through
 * GameSaver.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Game
{
	public GameInfo info;
	public GameEvents gameEvents;
	public GamePlayers gamePlayers;

	public List<Player> players
	{
		get
		{
			return Gameplay.playersList;
		}
		set
		{

		}
	}

	private bool fullyLoaded;
	public List<Round> rounds = new List<Round>();
	public bool FullyLoaded { get => fullyLoaded; set => fullyLoaded = value; }

	public Game(List<Player> players)
	{
		info = new GameInfo();
		info.UID = DateTimeOffset.Now.ToUnixTimeSeconds();
		info.name = "Save game_" + GameSaver.LastGameCount;
		info.StartGameTime = DateTime.Now;
		gameEvents = new GameEvents();
		gamePlayers = new GamePlayers();
		gamePlayers.Sync(players);
		SaveGame();
	}

	/// <summary>
	/// Unlike the other constructor, this sets no info, syncs no players and does not save.
	/// </summary>
	public Game()
	{
		gameEvents = new GameEvents();
		gamePlayers = new GamePlayers();
	}

	public void StopGame()
    {
		info.EndGameTime = DateTime.Now;
		info.gameOver = true;
		SaveGame();
    }

	public void StopRound(List<Player> players) 
	{
		// Only the latest round is stopped. With no rounds, only the save happens.
		if (rounds.Count > 0)
		{
			rounds[rounds.Count - 1].StopRound(players);
		}
		SaveGame();
    }

	public void StartRound(List<Player> players)
    {
		rounds.Add(new Round(players));
		SaveGame();
    }

	public void SetEvent(EventPacket pack)
	{
		gameEvents.SetEvent(pack);
	}

	/// <summary>
	/// The events of the pages still held; pages freed after a save are left out.
	/// </summary>
	public List<EventPacket> AllEvents
	{
		get
		{
			return gameEvents.events.Where(page => page != null).SelectMany(page => page).ToList();
		}
	}

    /// <summary>
    /// Order matters: players are synced into the snapshot before saving, and old event pages are
    /// freed only after they have been written.
    /// </summary>
    public void SaveGame()
	{
		gamePlayers.Sync(players);
		GameSaver.SaveGame(this);
		gameEvents.AfterSave();
	}

	public void DeleteGame()
    {
		GameSaver.DeleteGame(this);
	}
}
