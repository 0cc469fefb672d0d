/*
 * Form that creates a team on the server for the current club and then adds and opens it locally.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ForumTeamAdder : MonoBehaviour
{
    [SerializeField]
    private InputField username;
    [SerializeField]
    private InputField dopInfo;
    [SerializeField]
    private TeamDRADELORSpawner teamDRADELORSpawner;

    public void Show()
    {
        username.text = "";
        dopInfo.text = "";
    }

    public void AddTeam()
    {
        if (username.text == "")
            return;
        // The reply is read as JSON carrying only the new team id. The name and extra info come
        // from the fields at reply time.
        WebManager.AddTeam(ForumClub.ID_CLUB.ToString(), ForumClub.CLUB_LOGIN, ForumClub.CLUB_PASSWORD, username.text, dopInfo.text, (msg) =>
        {
            AnswerTeam answerTeam = JsonUtility.FromJson<AnswerTeam>(msg);
            // An idteam of 0 is treated as failure, which is also what JsonUtility leaves when the
            // field is absent.
            if (answerTeam != null && answerTeam.idteam != 0)
            {
                TeamDRADELOR team = new TeamDRADELOR();
                team.idteam = answerTeam.idteam;
                team.name = username.text;
                team.dopinfo = dopInfo.text;
                teamDRADELORSpawner.AddTeamDRADELOR(team);
                // PickTeam sends the new team to the player card instead if that card is in
                // team-pick mode.
                ForumClub.PickTeam(team);
            }
        });
    }

    [Serializable]
    class AnswerTeam
    {
        public int idteam;
    }
}
