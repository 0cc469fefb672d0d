/*
 * Holds the logged-in club's session and its player and team lists, and routes the centre panel
 * between the player and team edit cards and the two adder cards. Login details live in static
 * fields that the edit and adder cards read for every server call. Fill is the entry point after
 * authentication. Start hides every card and then tries an automatic login from the saved
 * club.json, and OnDestroy writes or removes that file depending on whether a session is active.
 */
using Saver;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player record as exchanged with the server. Numeric flags and some numbers are stored as strings
/// or ints and converted by the edit card.
/// </summary>
[Serializable]
public class PlayerDRADELOR
{
    public int idplayer;
    public string name;
    public int points;
    /// <summary>
    /// Seconds since 1970-01-01, which the edit cards turn into a day.month.year label.
    /// </summary>
    public int dateadd;
    public int countgame;
    public int kills;
    public int death;
    public string dopinfo;
    public string currteam;
    /// <summary>
    /// Nonzero means the player is marked passive on the edit card.
    /// </summary>
    public int status;
    public string temppas;
    public int is_setavatar;
    public string email;
    public string fio;
    public string phone;
    public string bdate;
    public string cityname;
    public string sex;

    /// <summary>
    /// Used for players created locally after an add request. Stats stay 0, and the profile strings
    /// are set to empty so the edit card's fields show blanks rather than null.
    /// </summary>
    public PlayerDRADELOR(int playerId, string temppas, string username, string dopInfo)
    {
        idplayer = playerId;
        this.temppas = temppas;
        name = username;
        dopinfo = dopInfo;

        email = "";
        fio = "";
        phone = "";
        bdate = "";
        cityname = "";
        sex = "";
    }
}

[Serializable]
public class TeamDRADELOR
{
    public int idteam;
    public string name;
    public int points;
    public int dateadd;
    public int countgame;
    public int kills;
    public int death;
    public string dopinfo;
}

public class ForumClub : MonoBehaviour
{
    public static bool isLogin = false;

    /// <summary>
    /// Singleton
    /// </summary>
    public static ForumClub instance;

    [SerializeField]
    private ForumRegistration forumRegistration;

    private const string fileSaveName = "club.json";

    public static string CLUB_NAME = null;
    public static int ID_CLUB = -1;
    static string m_club_login = null;
    /// <summary>
    /// The setter writes through instance, so it must not be assigned before Awake has set the
    /// singleton.
    /// </summary>
    public static string CLUB_LOGIN
    {
        get
        {
            return m_club_login;
        }
        set
        {
            m_club_login = value;
            instance.loginClubText.text = m_club_login;
        }
    }
    public static string CLUB_PASSWORD = null;
    
    [HideInInspector]
    public PlayerDRADELOR[] allPlayersDRADELOR;
    [HideInInspector]
    public TeamDRADELOR[] allTeamsDRADELOR;

    [SerializeField]
    private Text loginClubText;

    [Header("Edit Cards")]
    [SerializeField]
    private ForumPlayerEditcard editCardPlayer;
    [SerializeField]
    private ForumTeamEditcard editCardTeam;

    [Space]
    [SerializeField]
    private PlayerDRADELORSpawner playerDRADELORSpawner;
    [SerializeField]
    private TeamDRADELORSpawner teamDRADELORSpawner;

    [Header("Canvases")]
    [SerializeField]
    private CanvasGroup editCardPlayerCanvas;
    [SerializeField]
    private CanvasGroup editCardTeamcanvas;
    [SerializeField]
    private CanvasGroup adderCardPlayerCanvas;
    [SerializeField]
    private CanvasGroup adderCardTeamcanvas;
    [SerializeField]
    private ForumMenu forumMenu;

    /// <summary>
    /// Destroying the older component keeps the static instance pointing at the most recently
    /// awakened club.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    /// <summary>
    /// Clearing isLogin first means the later OnDestroy save also takes the delete branch rather
    /// than rewriting the file.
    /// </summary>
    public void Exit()
    {
        isLogin = false;
        Saver.Saver.DeleteSingle(fileSaveName);
        forumMenu.ShowRegistrationContainer();
    }
    
    /// <summary>
    /// Replaces both lists from a server reply; a null players or teams array leaves that list
    /// cleared but allPlayersDRADELOR/allTeamsDRADELOR unchanged.
    /// </summary>
    public void Fill(ForumRegistration.GetPlayersTeamsReq club, string clubName, string clubPassword)
    {
        isLogin = true;
        ID_CLUB = club.idclub;
        CLUB_LOGIN = clubName;
        CLUB_NAME = clubName;
        CLUB_PASSWORD = clubPassword;

        playerDRADELORSpawner.ClearPlayers();
        if (club.players != null)
        {
            allPlayersDRADELOR = new PlayerDRADELOR[club.players.Length];
            for (int i = 0; i < allPlayersDRADELOR.Length; i++)
            {
                allPlayersDRADELOR[i] = club.players[i];
            }
            for (int i = 0; i < allPlayersDRADELOR.Length; i++)
            {
                playerDRADELORSpawner.AddPlayerDRADELOR(allPlayersDRADELOR[i]);
            }
        }
        teamDRADELORSpawner.ClearTeams();
        if (club.teams != null)
        {
            allTeamsDRADELOR = new TeamDRADELOR[club.teams.Length];
            for (int i = 0; i < allTeamsDRADELOR.Length; i++)
            {
                allTeamsDRADELOR[i] = club.teams[i];
            }
            for (int i = 0; i < allTeamsDRADELOR.Length; i++)
            {
                teamDRADELORSpawner.AddTeamDRADELOR(allTeamsDRADELOR[i]);
            }
        }
    }

    private void Start()
    {
        HideAllCenter();

        LoadPassword();
    }

    /// <summary>
    /// Linear search returning the first player with this id, or null. It needs allPlayersDRADELOR
    /// to have been set by Fill.
    /// </summary>
    public static PlayerDRADELOR GetPlayerDRADELOR(int id)
    {
        for (int i = 0; i < instance.allPlayersDRADELOR.Length; i++)
        {
            if (instance.allPlayersDRADELOR[i].idplayer == id)
            {
                return instance.allPlayersDRADELOR[i];
            }
        }
        return null;
    }

    public static void PickPlayer(PlayerDRADELOR player)
    {
        instance.HideAllCenter();
        instance.editCardPlayerCanvas.AlphaAndRaycastAndInteractiveToggle(true);
        instance.editCardPlayer.Fill(player);
    }

    public static void PickTeam(TeamDRADELOR team)
    {
        instance.m_pick_team(team);
    }

    /// <summary>
    /// While the player card is in team-pick mode, clicking a team assigns it to that player and
    /// leaves the player card open instead of switching to the team card.
    /// </summary>
    void m_pick_team(TeamDRADELOR team)
    {
        if (editCardPlayer.isTeamPick)
        {
            editCardPlayer.UpdateTeam(team.idteam);
            return;
        }
        HideAllCenter();
        editCardTeamcanvas.AlphaAndRaycastAndInteractiveToggle(true);
        editCardTeam.Fill(team);
    }

    public void AddPlayer()
    {
        HideAllCenter();
        adderCardPlayerCanvas.AlphaAndRaycastAndInteractiveToggle(true);
    }

    public void AddTeam()
    {
        HideAllCenter();
        adderCardTeamcanvas.AlphaAndRaycastAndInteractiveToggle(true);
    }

    /// <summary>
    /// Resetting isTeamPick here means opening any other card also cancels a pending team pick on
    /// the player card.
    /// </summary>
    public void HideAllCenter()
    {
        editCardPlayer.isTeamPick = false;
        editCardPlayerCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        editCardTeamcanvas.AlphaAndRaycastAndInteractiveToggle(false);
        adderCardPlayerCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        adderCardTeamcanvas.AlphaAndRaycastAndInteractiveToggle(false);
    }

    private void OnDestroy()
    {
        SavePassword();
    }

    class ClubSave
    {
        public string login, password;
    }

    /// <summary>
    /// Three cases: logged in with both credentials set, the file is saved; logged out, the file is
    /// deleted; logged in with a missing credential, the existing file is left untouched.
    /// </summary>
    private void SavePassword()
    {
        if(CLUB_LOGIN != null && CLUB_PASSWORD != null && isLogin)
        {
            ClubSave club = new ClubSave();
            club.login = CLUB_LOGIN;
            club.password = CLUB_PASSWORD;
            Saver.Saver.SaveSingle(fileSaveName, club);
        }
        else
        {
            if(!isLogin)
            {
                Saver.Saver.DeleteSingle(fileSaveName);
            }
        }
    }

    /// <summary>
    /// A missing or unreadable save returns null, and the registration screen is left for a manual
    /// login.
    /// </summary>
    private void LoadPassword()
    {
        ClubSave load = Saver.Saver.LoadSingle<ClubSave>(fileSaveName, false);
        if(load != null)
        {
            forumRegistration.AutoAuth(load.login, load.password);
        }
    }
}
