/*
 * Edit card for one club player: Fill copies a PlayerDRADELOR into the input fields and
 * statistics, and ApplySettings sends the edited values to the server. It holds the shown player
 * in currentPlayer, and it changes that object only after an "ok" reply. Team assignment uses a
 * pick mode: TeamPick turns it on, ForumClub sends the next clicked team to UpdateTeam, and
 * UpdateTeam turns it off. The passive flag, avatar upload and deletion also go through WebManager
 * and update the local record or the spawner on success.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Parameters;

public class ForumPlayerEditcard : MonoBehaviour
{
    #region SerializeField

    [SerializeField]
    private PlayerDRADELORSpawner playerDRADELORSpawner;
    [SerializeField]
    private TeamDRADELORSpawner teamDRADELORSpawner;

    [SerializeField]
    private InputField username;
    [SerializeField]
    private InputField fioField;
    [SerializeField]
    private InputField emailField;
    [SerializeField]
    private InputField phoneField;
    [SerializeField]
    private InputField cityField;
    [SerializeField]
    private InputField bDateField;
    [SerializeField]
    private InputField dopInfo;

    [SerializeField]
    private LocalizedStringStepper sexStepper;

    [SerializeField]
    private Button teamPicker;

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
    private Text tempPassText;
    [SerializeField]
    private Text teamName;

    [SerializeField]
    private RawImage avatar;
    #endregion
    private bool m_isTeamPick = false;
    /// <summary>
    /// The setter also shows or hides the highlight border, so the flag and the border always
    /// change together.
    /// </summary>
    public bool isTeamPick
    {
        get
        {
            return m_isTeamPick;
        }
        set
        {
            m_isTeamPick = value;
            borderToTeamPick.SetActive(m_isTeamPick);
        }
    }
    /// <summary>
    /// Team id sent in ApplySettings. 0 means no team.
    /// </summary>
    private int currentTeam;

    [SerializeField]
    private Button activeButton;
    [SerializeField]
    private Button deleteTeamButton;
    private PlayerDRADELOR currentPlayer;

    private void Start()
    {
        // Picking a new image in the avatar picker uploads it immediately for the current player.
        imagePickerAvatar.onImageChanged += LoadLocalAvatar;
        teamPicker.onClick.AddListener(TeamPick);
        activeButton.onClick.AddListener(Active);
        deleteTeamButton.onClick.AddListener(OnDeleteTeam);
    }

    /// <summary>
    /// Swaps between the temporary-password panel and the statistics panel, using full opacity of
    /// the password panel as the sign that it is open.
    /// </summary>
    public void ShowTempPass()
    {
        if (tempPassCanvas.alpha == 1)
        {
            tempPassCanvas.AlphaAndRaycastAndInteractiveToggle(false);
            playerStatisticCanvas.AlphaAndRaycastAndInteractiveToggle(true);
        }
        else
        {
            tempPassCanvas.AlphaAndRaycastAndInteractiveToggle(true);
            playerStatisticCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        }
    }

    #region Active
    [SerializeField]
    private CanvasGroup canvasActive;
    [SerializeField]
    private CanvasGroup tempPassCanvas;
    [SerializeField]
    private CanvasGroup playerStatisticCanvas;
    [SerializeField]
    private GameObject borderToTeamPick;
    /// <summary>
    /// Mirrors the player's status: true means passive, and it is sent to the server as 1.
    /// </summary>
    private bool isPassivNow;
    void Active()
    {
        isPassivNow = !isPassivNow;
        CheckActive();
    }

    void CheckActive()
    {
        // When passive, the section stays visible at half opacity but cannot be used. Otherwise it
        // is fully restored.
        if (isPassivNow)
        {
            canvasActive.AlphaInteractive(0.5f, false);
        }
        else
        {
            canvasActive.AlphaAndRaycastAndInteractiveToggle(true);
        }
    }
    #endregion

    public void TeamPick()
    {
        isTeamPick = !isTeamPick;
    }

    public void Fill(PlayerDRADELOR player)
    {
        tempPassCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        playerStatisticCanvas.AlphaAndRaycastAndInteractiveToggle(true);
        // Any nonzero status counts as passive, so 2 shows as passive and is sent back as 1.
        isPassivNow = Convert.ToBoolean(player.status);
        CheckActive();

        currentPlayer = player;

        username.text = player.name;
        fioField.text = player.fio;
        emailField.text = player.email;
        phoneField.text = player.phone;
        cityField.text = player.cityname;
        dopInfo.text = player.dopinfo;
        bDateField.text = player.bdate;

        // Convert.ToInt32 turns a null currteam into 0, which means no team. A non-numeric string
        // would throw here.
        UpdateTeam(Convert.ToInt32(player.currteam));

        tempPassText.text = player.temppas;

        // Unix seconds to a date with no zero padding. For example, 86400 gives "2.1.1970".
        DateTime dateTime = new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(player.dateadd));
        dateAdd.Set(dateTime.Day + "." + dateTime.Month + "." + dateTime.Year);

        int s;
        // An empty or non-numeric sex string leaves s at 0, so the stepper shows its first value.
        int.TryParse(player.sex, out s);
        sexStepper.Value = s;

        kills.Set(player.kills);
        score.Set(player.points);
        deaths.Set(player.death);
        games.Set(player.countgame);

        idText.text = player.idplayer.ToString();

        UpdateAvatar(player);
    }

    void OnDeleteTeam()
    {
        UpdateTeam(0);
    }

    /// <summary>
    /// Whatever id comes in, the outcome depends on the spawner lookup: a found team sets the name
    /// and id and shows the remove button, and anything else clears both and hides it. Pick mode
    /// always ends.
    /// </summary>
    public void UpdateTeam(int teamID)
    {
        if (teamID <= 0)
        {
            currentTeam = 0;
            teamName.text = "";
        }
        var team = teamDRADELORSpawner.GetTeam(teamID);
        deleteTeamButton.gameObject.SetActive(team != null);
        if (team == null)
        {
            teamName.text = "";
            currentTeam = 0;
        }
        else
        {
            teamName.text = team.name;
            currentTeam = team.idteam;
            
        }

        isTeamPick = false;
    }

    #region EditRegion
    [SerializeField]
    private ImagePickerParameter imagePickerAvatar;

    /// <summary>
    /// Sends the picked texture as a base64 JPEG. On an "ok" reply the player is flagged as having
    /// an avatar, and it is then fetched back from the server for display.
    /// </summary>
    public void LoadLocalAvatar()
    {
        if(imagePickerAvatar.Texture != null)
        {
            string b64Img = Convert.ToBase64String(imagePickerAvatar.Texture.EncodeToJPG());
            WebManager.SetPlayerAvatar(ForumClub.ID_CLUB.ToString(), ForumClub.CLUB_LOGIN, ForumClub.CLUB_PASSWORD, currentPlayer.idplayer.ToString(), b64Img
            , (msg) =>
            {
                if (msg != null)
                {
                    WebManager.WebAnswer webAnswer = JsonUtility.FromJson<WebManager.WebAnswer>(msg);
                    if (webAnswer != null)
                    {
                        if (webAnswer.status == "ok")
                        {
                            currentPlayer.is_setavatar = 1;
                            UpdateAvatar(currentPlayer);
                        }
                    }
                }
                Debug.Log(msg);
            });
        }
    }

    /// <summary>
    /// The reply may arrive after another player was filled. The identity check keeps a late image
    /// from being shown on the wrong card.
    /// </summary>
    private void UpdateAvatar(PlayerDRADELOR player)
    {
        if (Convert.ToBoolean(player.is_setavatar))
        {
            WebManager.GetPlayerAvatar(currentPlayer.idplayer, 
            (msg) =>
            {
                if (msg != null && player == currentPlayer)
                {
                    avatar.texture = msg;
                    return;
                }
                avatar.texture = SpawnerSettings.GetDefaultAvatar();
            });
        }
        else
        {
            avatar.texture = SpawnerSettings.GetDefaultAvatar();
        }
    }

    /// <summary>
    /// The local record is updated only on an "ok" reply, using the field values at reply time. Any
    /// other reply, or one that fails to parse, is only logged.
    /// </summary>
    public void ApplySettings()
    {
        WebManager.EditPlayer(ForumClub.ID_CLUB.ToString(), ForumClub.CLUB_LOGIN, ForumClub.CLUB_PASSWORD, currentPlayer.idplayer.ToString(), username.text,
            fioField.text, cityField.text, emailField.text, phoneField.text, bDateField.text, sexStepper.Value.ToString(), dopInfo.text, currentTeam.ToString(), Convert.ToInt32(isPassivNow).ToString(),
            (msg) =>
            {
                try
                {
                    WebManager.WebAnswer webAnswer = JsonUtility.FromJson<WebManager.WebAnswer>(msg);
                    if (webAnswer != null)
                    {
                        if (webAnswer.status == "ok")
                        {
                            currentPlayer.name = username.text;
                            currentPlayer.fio = fioField.text;
                            currentPlayer.email = emailField.text;
                            currentPlayer.phone = phoneField.text;
                            currentPlayer.cityname = cityField.text;
                            currentPlayer.dopinfo = dopInfo.text;
                            currentPlayer.bdate = bDateField.text;
                            currentPlayer.sex = sexStepper.Value.ToString();
                            currentPlayer.dopinfo = dopInfo.text;
                            currentPlayer.status = Convert.ToInt32(isPassivNow);
                            currentPlayer.currteam = currentTeam.ToString();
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

    [Serializable]
    class EditAnswer
    {
        public string status;
    }

    #endregion

    /// <summary>
    /// On success the player is removed from the list through the spawner and every centre card is
    /// hidden, since the open card no longer has a player.
    /// </summary>
    public void DeletePlayer()
    {
        WebManager.DeletePlayer(ForumClub.ID_CLUB.ToString(), ForumClub.CLUB_LOGIN, ForumClub.CLUB_PASSWORD, currentPlayer.idplayer.ToString(),
            (msg) =>
            {
                WebManager.WebAnswer webAnswer = JsonUtility.FromJson<WebManager.WebAnswer>(msg);
                if (webAnswer != null)
                {
                    if (webAnswer.status == "ok")
                    {
                        playerDRADELORSpawner.DeletePlayerDRADELOR(currentPlayer);
                        ForumClub.instance.HideAllCenter();
                    }
                }
            });
    }
}
