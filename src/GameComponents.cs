/*
 * Holds a game's event log, split into pages of at most 500 events, and its timing info, including
 * the number of seconds elapsed since the start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Events

public class GameEvents
{
	public const int countMaxEvents = 500;
	/// <summary>
	/// Pages in order; the last one is being written. Earlier entries may be null after a save.
	/// </summary>
	public List<List<EventPacket>> events = new List<List<EventPacket>>();

	public GameEvents()
	{
		events.Add(new List<EventPacket>());
	}

	public List<EventPacket> currentEvents
    {
		get
        {
			// If the list is empty, a new page is added and the getter reads again, returning that
			// page.
			if (events.Count != 0)
            {
				return events[events.Count - 1];
            }
			Debug.LogError("What happened? Events Count is 0");
			events.Add(new List<EventPacket>());
			return currentEvents;
        }
    }

	public void AddPackEvents(List<EventPacket> pack)
	{
		events.Add(pack);
	}

	/// <summary>
	/// Once at least three pages exist, nulls all but the last two; with 5 pages, pages 0 to 2 are
	/// freed and 3 and 4 are kept. The slots remain, so page indexes do not shift.
	/// </summary>
	public void AfterSave()
	{
		if (events.Count >= 3)
		{
			for (int i = 0; i < events.Count - 2; i++)
			{
				events[i] = null;
			}
		}
	}

	public void SetEvent(EventPacket pack)
	{
		// A full page starts a new one before the event is added.
		if (currentEvents.Count >= countMaxEvents)
		{
			events.Add(new List<EventPacket>());
		}
		currentEvents.Add(pack);
	}
}
#endregion

#region Info

[Serializable]
public class GameInfo
{
	public long UID;
	/// <summary>
	/// Text copies, refreshed whenever the matching DateTime property is set.
	/// </summary>
	public string m_startGameTime_string;
	public string m_endGameTime_string;
	private DateTime m_startGameTime;
	private DateTime m_endGameTime;

    public DateTime StartGameTime
    {
        get => m_startGameTime;
        set
        {
			m_startGameTime = value;
			m_startGameTime_string = m_startGameTime.ToString();
        }
    }

    public DateTime EndGameTime
    {
        get => m_endGameTime;

        set
        {
			m_endGameTime = value;
			m_endGameTime_string = m_endGameTime.ToString();
		}
    }

    public int EndGameTimeInt
    {
        get
        {
            DateTime now = EndGameTime;
            DateTime time = StartGameTime;
            TimeSpan result = now.Subtract(time);
            // Seconds from the hours, minutes and seconds parts; 1 h 2 min 5 s gives 3725.
            return result.Seconds + result.Minutes * 60 + result.Hours * 3600;
        }
    }

    public uint currentTime
    {
        get
        {
			DateTime now = DateTime.Now;
            DateTime time = StartGameTime;
            TimeSpan result = now.Subtract(time);
            return (uint)(result.Seconds + result.Minutes * 60 + result.Hours * 3600);
        }
    }
    
    public string name = "";
    public bool gameOver;
    public int indexLR = -1;
}
#endregion
