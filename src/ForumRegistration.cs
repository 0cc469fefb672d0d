using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Club login and registration form. A successful login fills the club lists and opens the club
/// container; the password travels as its MD5 hash, which is also what the saved login keeps.
/// </summary>
public class ForumRegistration : MonoBehaviour
{
    /// <summary>
    /// Login reply: the club id with all its players and teams.
    /// </summary>
    [Serializable]
    public class GetPlayersTeamsReq
    {
        public int idclub;
        public PlayerDRADELOR[] players;
        public TeamDRADELOR[] teams;
    }

    [Serializable]
    class ErrorAnswer
    {
        public WebManager.Error error;
    }

    [SerializeField]
    private ForumMenu forumMenu;

    [Header("Login")]
    [SerializeField]
    private CanvasGroup loginCanvas;
    [SerializeField]
    private InputField loginField;
    [SerializeField]
    private InputField passwordField;
    [SerializeField]
    private Button loginButton;
    [SerializeField]
    private Button showRegistrationButton;

    [Header("Registration")]
    [SerializeField]
    private CanvasGroup registrationCanvas;
    [SerializeField]
    private InputField registrationLoginField;
    [SerializeField]
    private InputField registrationPasswordField;
    [SerializeField]
    private InputField clubNameField;
    [SerializeField]
    private InputField emailField;
    [SerializeField]
    private InputField contactsField;
    [SerializeField]
    private InputField cityField;
    [SerializeField]
    private Button registerButton;
    [SerializeField]
    private Button showLoginButton;

    private void Start()
    {
        loginButton.onClick.AddListener(Login);
        registerButton.onClick.AddListener(Register);
        showRegistrationButton.onClick.AddListener(ShowRegistration);
        showLoginButton.onClick.AddListener(ShowLogin);

        ShowLogin();
    }

    /// <summary>
    /// Signs in with a saved login; the password is the hash kept from the last login.
    /// </summary>
    public void AutoAuth(string login, string password)
    {
        if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
            return;
        Auth(login, password);
    }

    void ShowLogin()
    {
        registrationCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        loginCanvas.AlphaAndRaycastAndInteractiveToggle(true);
    }

    void ShowRegistration()
    {
        loginCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        registrationCanvas.AlphaAndRaycastAndInteractiveToggle(true);
    }

    void Login()
    {
        if (loginField.text == "" || passwordField.text == "")
        {
            Notify(16);
            return;
        }
        Auth(loginField.text, WebManager.CreateMD5_1(passwordField.text));
    }

    /// <summary>
    /// Every field is required. A reply without an error object counts as a new club, which is
    /// then signed in with the same login and password.
    /// </summary>
    void Register()
    {
        if (registrationLoginField.text == "" || registrationPasswordField.text == "" || clubNameField.text == ""
            || emailField.text == "" || contactsField.text == "" || cityField.text == "")
        {
            Notify(16);
            return;
        }
        string login = registrationLoginField.text;
        string hash = WebManager.CreateMD5_1(registrationPasswordField.text);
        WebManager.RegisterClub(login, hash, clubNameField.text, emailField.text, contactsField.text, cityField.text, (msg) =>
        {
            if (msg == null)
            {
                NotifyNoAnswer();
                return;
            }
            ErrorAnswer errorAnswer;
            try
            {
                errorAnswer = JsonUtility.FromJson<ErrorAnswer>(msg);
            }
            catch
            {
                Debug.Log(msg);
                Notify(18);
                return;
            }
            if (errorAnswer == null)
            {
                Debug.Log(msg);
                Notify(18);
                return;
            }
            if (HasError(errorAnswer))
            {
                Debug.Log(msg);
                Notify(17);
                return;
            }
            registrationPasswordField.text = "";
            Auth(login, hash);
        });
    }

    void Auth(string login, string hash)
    {
        WebManager.GetPlayersAndTeamsClub(login, hash, (msg) =>
        {
            if (msg == null)
            {
                NotifyNoAnswer();
                return;
            }
            GetPlayersTeamsReq club;
            ErrorAnswer errorAnswer;
            try
            {
                club = JsonUtility.FromJson<GetPlayersTeamsReq>(msg);
                errorAnswer = JsonUtility.FromJson<ErrorAnswer>(msg);
            }
            catch
            {
                Debug.Log(msg);
                Notify(18);
                return;
            }
            if (club == null)
            {
                Debug.Log(msg);
                Notify(18);
                return;
            }
            // A wrong login or password comes back as an error object, without a club id.
            if (HasError(errorAnswer) || club.idclub <= 0)
            {
                Debug.Log(msg);
                Notify(17);
                return;
            }
            ForumClub.instance.Fill(club, login, hash);
            passwordField.text = "";
            ShowLogin();
            forumMenu.ShowClubContainer();
        });
    }

    static bool HasError(ErrorAnswer answer)
    {
        return answer != null && answer.error != null
            && (!string.IsNullOrEmpty(answer.error.code) || !string.IsNullOrEmpty(answer.error.message) || !string.IsNullOrEmpty(answer.error.message_ru));
    }

    /// <summary>
    /// No reply at all: a new connection check tells no internet from a server that does not
    /// answer.
    /// </summary>
    static void NotifyNoAnswer()
    {
        WebManager.UpdateInternetConnection((WebSender.ConnectionResult result) =>
            Notify(result == WebSender.ConnectionResult.noInternet ? 14 : 15));
    }

    static void Notify(int id)
    {
        NotificationManager.CreateNotification(NotificationsUI.NotificationType.error, "Ошибка", NotificationManager.NotificationTranslation.GetTranslation(id));
    }
}
