/*
 * Shows one GameLog in a row. Init stores the log and fills the first player's widget. It fills
 * the second player's widget only when both the log and the prefab have one, and prints the time
 * as 24-hour HH:mm:ss.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameLogUI : MonoBehaviour
{
    public LogType type;
    [SerializeField]
    private LogPlayerFiller player_1;
    [SerializeField]
    private LogPlayerFiller player_2;

    [SerializeField]
    private Text value;
    [SerializeField]
    private Text value_1;
    [SerializeField]
    private Text value_2;

    [SerializeField]
    private Text time;

    [SerializeField]
    private List<Image> imagesToRecolor;

    [HideInInspector]
    public GameLog currentLog;

    public void Init(GameLog log)
    {
        currentLog = log;
        SetFirstPlayer();
        SetSecondPlayer();
        SetTime();
    }

    void SetFirstPlayer()
    {
        // LogPlayerFiller.Fill returns at once on a null player, so a log with no first player
        // leaves that widget unchanged.
        player_1.Fill(currentLog.player_1);
    }

    void SetSecondPlayer()
    {
        if(currentLog.player_2 == null || player_2 == null)
        {
            Debug.Log("Don't have player 2 or player 2 image");
            return;
        }
        player_2.Fill(currentLog.player_2);
    }

    void SetTime()
    {
        if(time == null)
        {
            return;
        }
        time.text = currentLog.time.ToString("HH:mm:ss");
    }
}
