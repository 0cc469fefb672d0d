/*
 * Holds per-player connection and status check flags and counters.
 */
using UnityEngine;

[System.Serializable]
public class StatsCheck
{
    public bool rightTime = true;

    public bool rightGameStatus;
    public long presetUID_onStart = -1;

    /// <summary>
    /// volatile makes each read see the latest write from any thread.
    /// </summary>
    volatile bool           m_lastEmptyPacket;
    /// <summary>
    /// Reads false while lastConnectionLost is set, whatever value is stored.
    /// </summary>
    public bool lastEmptyPacket
    {
        get
        {
            if (lastConnectionLost)
            {
                return false;
            }

            return m_lastEmptyPacket;
        }

        set
        {
            m_lastEmptyPacket = value;
        }
    }

    public bool lastConnectionLost;
    public bool isStatisticReset;

    int          _connectionLosts;
    public bool shouldClearStatistic;
    public bool lowBattary;

    /// <summary>
    /// Clamps to the range 0 through 100, e.g. 150 is stored as 100 and -3 as 0.
    /// </summary>
    public int connectionLosts
    {
        get
        {
            return _connectionLosts;
        }

        set
        {
            if(value < 0)
            {
                value = 0;
            }
            else if(value > 100)
            {
                value = 100;
            }

            _connectionLosts = value;
        }
    }
}
