/*
 * Edit card for one team: Fill shows the team's fields and statistics, and the remaining methods
 * send edits or a delete request for the shown team to the server. currentTeam is the object
 * shared with the spawner's list, so a successful edit updates it in place, and the list sees the
 * same object. Replies arrive as JSON text and are checked for status "ok" before anything local
 * changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ForumTeamEditcard : MonoBehaviour
{
    [SerializeField]
    private TeamDRADELORSpawner teamDRADELORSpawner;

    [SerializeField]
    private PlayerAdminUIStatisticValue kills;
    [SerializeField]
    private PlayerAdminUIStatisticValue deaths;
    [SerializeField]
    private PlayerAdminUIStatisticValue games;
    [SerializeField]
    private PlayerAdminUIStatisticValue score;
    [SerializeField]
    private PlayerAdminUIStatisticValue dateAdd;
    [SerializeField]
    private Text idText;

    [SerializeField]
    private InputField teamName;
    [SerializeField]
    private InputField dopInfo;

    TeamDRADELOR currentTeam;

    public void Fill(TeamDRADELOR team)
    {
        currentTeam = team;
        teamName.text = team.name;
        dopInfo.text = team.dopinfo;

        // dateadd is Unix seconds, shown as day.month.year without padding. For example, 0 gives
        // "1.1.1970".
        DateTime dateTime = new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(team.dateadd));
        dateAdd.Set(dateTime.Day + "." + dateTime.Month + "." + dateTime.Year);

        kills.Set(team.kills);
        score.Set(team.points);
        deaths.Set(team.death);
        games.Set(team.countgame);

        idText.text = team.idteam.ToString();

    }

    /// <summary>
    /// Only the name and extra info are editable. They are copied into currentTeam only after an
    /// "ok" reply, and other replies or parse failures are just logged.
    /// </summary>
    public void ApplySettings()
    {
        WebManager.EditTeam(ForumClub.ID_CLUB.ToString(), ForumClub.CLUB_LOGIN, ForumClub.CLUB_PASSWORD, currentTeam.idteam.ToString(), teamName.text, dopInfo.text,
        (msg) =>
        {
            try
            {
                WebManager.WebAnswer webAnswer = JsonUtility.FromJson<WebManager.WebAnswer>(msg);
                if (webAnswer != null)
                {
                    if (webAnswer.status == "ok")
                    {
                        currentTeam.name = teamName.text;
                        currentTeam.dopinfo = dopInfo.text;
                    }
                    else
                    {
                        Debug.Log(msg);
                    }
                }
                else
                {
                    Debug.Log(msg);
                }
            }
            catch
            {
                Debug.Log(msg);
            }
        });
    }

    /// <summary>
    /// Shape of a failure reply that carries an error object instead of a status field.
    /// </summary>
    class ErrorAnswer
    {
        public WebManager.Error error;
    }

    /// <summary>
    /// On "ok" the team leaves the list and every card closes. A reply with no status at all is
    /// parsed again as an error, and its message is shown as a notification in Russian or in the
    /// default language to match the current language.
    /// </summary>
    public void DeleteTeam()
    {
        WebManager.DeleteTeam(ForumClub.ID_CLUB.ToString(), ForumClub.CLUB_LOGIN, ForumClub.CLUB_PASSWORD, currentTeam.idteam.ToString(), (msg) =>
        {
            WebManager.WebAnswer webAnswer = JsonUtility.FromJson<WebManager.WebAnswer>(msg);
            if (webAnswer != null)
            {
                if (webAnswer.status == "ok")
                {
                    teamDRADELORSpawner.DeleteTeamDRADELOR(currentTeam);
                    ForumClub.instance.HideAllCenter();
                }
                else
                {
                    if (webAnswer.status == null)
                    {
                        ErrorAnswer errorAnswer = JsonUtility.FromJson<ErrorAnswer>(msg);
                        if (I2.Loc.LocalizationManager.CurrentLanguage == "Russian")
                            NotificationManager.CreateNotification(NotificationsUI.NotificationType.error, "Ошибка отправки на сервер", errorAnswer.error.message_ru);
                        else
                            NotificationManager.CreateNotification(NotificationsUI.NotificationType.error, "Ошибка отправки на сервер", errorAnswer.error.message);
                        Debug.Log(errorAnswer.error.message_ru);
                    }
                }
            }
        });
    }
}
