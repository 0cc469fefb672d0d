/*
 * Form that creates a player on the server for the current club and then adds and opens it
 * locally.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ForumPlayerAdder : MonoBehaviour
{
    [SerializeField]
    private InputField username;
    [SerializeField]
    private InputField dopInfo;
    [SerializeField]
    private PlayerDRADELORSpawner playerDRADELORSpawner;

    public void Show()
    {
        username.text = "";
        dopInfo.text = "";
    }

    public void AddPlayer()
    {
        if (username.text == "")
            return;
        // The name and extra info are read again when the reply arrives, so edits made while the
        // request is pending end up in the local record.
        WebManager.AddPlayer(ForumClub.ID_CLUB.ToString(), ForumClub.CLUB_LOGIN, ForumClub.CLUB_PASSWORD, username.text, dopInfo.text, (msg) =>
       {
           AnswerPlayer answerPlayer = JsonUtility.FromJson<AnswerPlayer>(msg);
           // An id of 0 is treated as failure, which is also what JsonUtility leaves when the
           // reply has no idplayer.
           if(answerPlayer != null && answerPlayer.idplayer != 0)
           {
               PlayerDRADELOR player = new PlayerDRADELOR(answerPlayer.idplayer, answerPlayer.temppas, username.text, dopInfo.text);
               playerDRADELORSpawner.AddPlayerDRADELOR(player);
               ForumClub.PickPlayer(player);
           }
       });
    }

    [Serializable]
    class AnswerPlayer
    {
        public int idplayer;
        public string temppas;
    }
}
