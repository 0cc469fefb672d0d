/*
 * Builds GameLog records for game events and hands each one to ScrollLogSpawner.AddLog for
 * display. Each CreateLog overload fills a different set of fields: one or two players, a text
 * value, or a control point with a colour. GameLog turns a ushort offset in seconds into a clock
 * timestamp.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LogSpawner : MonoBehaviour
{
    [SerializeField]
    private ScrollLogSpawner scrollLogSpawner;

    [SerializeField]
    private GameMenuInteraction gameMenuInteraction;

    void Start()
    {
    }


    public void CreateLog(LogType type, ushort time)
    {
        var init = new GameLog(type, time);
        InstantiateLog(init);
    }

    public void CreateLog(LogType type, ushort time, Player player)
    {
        var init = new GameLog(type, time);
        init.player_1 = player;
        InstantiateLog(init);
    }

    public void CreateLog(LogType type, ushort time, Player player, Player player_2,string value = null)
    {
        var init = new GameLog(type, time);
        init.player_1 = player;
        init.player_2 = player_2;

        if(value != null)
        {
            init.value = value;
        }
        InstantiateLog(init);
    }

    /// <summary>
    /// The colour goes into intValue_1, which ConvertGameLog later reads as the control point's
    /// team.
    /// </summary>
    public void CreateLogControlPoint(LogType type, ushort time, ControlPoint point, int color, string value)
    {
        var init = new GameLog(type, time);
        init.cp = point.gamePoint;
        init.value = value;
        init.intValue_1 = color;
        InstantiateLog(init);
    }

    public void CreateLogControlPoint(LogType type, ushort time, ControlPoint point, Player player, int color)
    {
        var init = new GameLog(type, time);
        init.cp = point.gamePoint;
        init.player_1 = player;
        init.intValue_1 = color;
        InstantiateLog(init);
    }

    void Update()
    {

    }

    void InstantiateLog(GameLog log)
    {
        scrollLogSpawner.AddLog(log);
    }
}


public class GameLog
{
    public LogType type;
    public Player player_1;
    public Player player_2;
    public string value;
    public int intValue_1;
    public string value_1;
    public string value_2;
    public ControlPointGame cp;
    public DateTime time;

    public GameLog(LogType type, ushort time)
    {
        this.type = type;
        this.time = GetTime(time);
    }

    /// <summary>
    /// The offset counts seconds from the current game's StartGameTime; for example, a start of
    /// 12:00:00 with time 90 gives 12:01:30. With no current game, the offset is ignored and the
    /// present time is used.
    /// </summary>
    public DateTime GetTime(ushort time)
    {
        if(GameCycle.CurrentGame != null)
        {
            return GameCycle.CurrentGame.info.StartGameTime.AddSeconds(time);
        }
        else
        {
            return DateTime.Now;
        }
    }
}
