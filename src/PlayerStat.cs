/*
 * Holds a player's score, kills, deaths, hits, injuries, shots and reloads, with property setters
 * that recompute derived ratios and fire callbacks. Setting kills or deaths refreshes KD, aopp and
 * hopp. Setting hits refreshes accuracy from the current shots value, so shots must be set first.
 * score and kills fire their callbacks, and injury fires onInjure only when it rises.
 */
using UnityEngine;

[System.Serializable]
public class PlayerStat
{
    public delegate void StatisticDelegate();

    public int              m_score;
    public StatisticDelegate onScoreUpdate;

    //Убийств
    public int              m_kills;
    public StatisticDelegate onKill;

    //Смертей
    public int              m_deaths;

    //Попаданий
    public int              m_hits;
    //AOPP
    public float aopp;
    //HOPP
    public float hopp;
    //Accurancy
    public double accuracy;
    //Kill Deaths
    public double KD;


    public StatisticDelegate onInjure;

    public int              m_injury;

    /// <summary>
    /// Количество выстрелов
    /// </summary>
    public int              shots;

    /// <summary>
    /// Количество радиосигналов перезарядки
    /// </summary>
    public int              reloads;

    //контрольные точки
    public int              cp1, cp2;

    public int              score
    {
        get
        {
            return m_score;
        }

        set
        {
            m_score = value;

            if (onScoreUpdate != null) onScoreUpdate();
        }
    }

    public int              kills
    {
        get
        {
            return m_kills;
        }

        set
        {
            m_kills = value;
            UpdateKD();
            if (onKill != null) onKill();
        }
    }

    public int              deaths
    {
        get
        {
            return m_deaths;
        }

        set
        {
            m_deaths = value;
            UpdateKD();
        }
    }

    /// <summary>
    /// KD is kills over deaths rounded to two places, e.g. 7 and 3 give 2.33; with no deaths it
    /// equals kills. aopp and hopp split kills and deaths into fractions, e.g. 3 and 1 give 0.75
    /// and 0.25. When both counts are zero they keep their previous values.
    /// </summary>
    void UpdateKD()
    {
        if (m_deaths != 0)
        {
            KD = System.Math.Round(m_kills / (float)m_deaths, 2);
        }
        else
        {
            KD = kills;
        }

        int i = m_kills + m_deaths;
        if (i != 0)
        {
            aopp = m_kills / (float)i;
            hopp = m_deaths / (float)i;
        }
    }

    /// <summary>
    /// Example: 5 hits with 10 shots give accuracy 0.5; with no shots accuracy is 0.
    /// </summary>
    public int              hits
    {
        get
        {
            return m_hits;
        }

        set
        {
            m_hits = value;

            if (shots != 0)
            {
                accuracy = System.Math.Round(m_hits / (float)shots, 2);
            }
            else
            {
                accuracy = 0;
            }
        }
    }

    /// <summary>
    /// onInjure fires only when the new value is greater than the old one, so resets and decreases
    /// stay silent.
    /// </summary>
    public int              injury
    {
        get
        {
            return m_injury;
        }

        set
        {
            int lastValue = m_injury;
            m_injury = value;

            if(m_injury > lastValue)
            {
                if (onInjure != null) onInjure();
            }
        }
    }

    /// <summary>
    /// Because the values go through the setters, onScoreUpdate and onKill fire, and KD and
    /// accuracy both end at 0.
    /// </summary>
    public void     StatisticReset()
    {
        score = 0;
        kills = 0;
        deaths = 0;
        hits = 0;
        injury = 0;
        shots = 0;
        reloads = 0;
        cp1 = 0;
        cp2 = 0;
    }

    /// <summary>
    /// shots is set before hits in the initializer, so the clone's accuracy is computed from the
    /// copied shot count.
    /// </summary>
    public PlayerStat   Clone()
    {
        // Callbacks are not carried over.
        return (new PlayerStat() { score = this.score, kills = this.kills, deaths = this.deaths, shots = this.shots, hits = this.hits, injury = this.injury, reloads = this.reloads, cp1 = this.cp1, cp2 = this.cp2});
    }

    /// <summary>
    /// The values are copied through the setters, so this object's callbacks fire; shots comes
    /// before hits so accuracy uses the new shot count.
    /// </summary>
    public void         SetNewStatistic(PlayerStat stat)
    {
        score = stat.score;
        kills = stat.kills;
        deaths = stat.deaths;
        shots = stat.shots;
        hits = stat.hits;
        injury = stat.injury;
        reloads = stat.reloads;
        cp1 = stat.cp1;
        cp2 = stat.cp2;
    }
}
