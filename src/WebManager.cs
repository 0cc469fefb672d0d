/*
 * Static facade over a scene WebSender for a stats server: each public method builds a form-style
 * query from an act code, credentials or a hash, and the API version, then hands it with the
 * caller's callback to WebSender.PostQueryOnServer or GetFile. Every static call goes through the
 * instance set in Awake, so none may run before a WebManager has awoken. Endpoint properties fall
 * back to built-in URLs unless overridden. Connection checks refresh shared static flags, and the
 * QR methods share session state that StartNewSession sets and StopQRSession clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

using System.Linq;

public class WebManager : MonoBehaviour
{
    /// <summary>
    /// Points at the most recently woken WebManager; the static methods dereference it without a
    /// null check.
    /// </summary>
    public static WebManager instance;
    [SerializeField] private WebSender webSender;

	public const string API_VERSION = "1";

	private void Awake()
	{
        // When a second WebManager wakes, the earlier component is destroyed, so the newest one
        // serves all static calls.
        if (instance != null)
        {
            Destroy(instance);
        }

        instance = this;
    }

    private const string DRADELOR_LINK_POST = "https://stats-server.example/control/control.php";
    /// <summary>
    /// Returns the custom override when one is set, else DRADELOR_LINK_POST; assigning an empty
    /// string or null restores the default. Club data and QR requests use this property, while the
    /// version, developer and error-log requests below post to the built-in constant directly.
    /// </summary>
    public static string LINK_POST
    {
        get
        {
            if (m_link_post_custom != null)
            {
                return m_link_post_custom;
            }
            else
            {
                return DRADELOR_LINK_POST;
            }
        }
        set
        {
            m_link_post_custom = value;
            if (m_link_post_custom == "")
            {
                m_link_post_custom = null;
            }
        }
    }

    /// <summary>
    /// Both flags stay false until the first connection check's callback has run.
    /// </summary>
    public static bool haveInternetConnection = false;
    public static bool dradelorServersOnline = false;

    private static string m_link_post_custom = null;

    // The QR page opens in the console's language.
    public static string LANGUAGE => I2.Loc.LocalizationManager.CurrentLanguage == "Russian" ? "ru" : "en";

    /// <summary>
    /// Defers the first connection check by one frame, so the flags and Connection keep their
    /// defaults during that frame.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        UpdateInternetConnection();
    }

    /// <summary>
    /// Holds the latest check result; until the first check completes it has the enum's default
    /// value.
    /// </summary>
    public static WebSender.ConnectionResult Connection
    {
        get;
        private set;
    }
    /// <summary>
    /// Maps the check result onto the flags: noInternet clears both, dradelorServerCrushed means
    /// internet is available but the server is not, and any other result sets both. Connection and
    /// the flags are assigned before the callback runs, so the callback can read them.
    /// </summary>
    public static void UpdateInternetConnection(Action callback = null)
    {
        instance.webSender.CheckInternetConnection((WebSender.ConnectionResult msg) =>
        {
            Connection = msg;
            if(msg == WebSender.ConnectionResult.noInternet)
            {
                haveInternetConnection = false;
                dradelorServersOnline = false;
            }
            else if (msg == WebSender.ConnectionResult.dradelorServerCrushed)
            {
                haveInternetConnection = true;
                dradelorServersOnline = false;
            }
            else
            {
                haveInternetConnection = true;
                dradelorServersOnline = true;
            } 
            callback?.Invoke();
        }, LINK_POST);
    }
    /// <summary>
    /// Applies the same mapping as the parameterless overload, but passes the raw result on to the
    /// callback.
    /// </summary>
    public static void UpdateInternetConnection(Action<WebSender.ConnectionResult> callback)
    {
        instance.webSender.CheckInternetConnection((WebSender.ConnectionResult msg) =>
        {
            Connection = msg;
            if (msg == WebSender.ConnectionResult.noInternet)
            {
                haveInternetConnection = false;
                dradelorServersOnline = false;
            }
            else if (msg == WebSender.ConnectionResult.dradelorServerCrushed)
            {
                haveInternetConnection = true;
                dradelorServersOnline = false;
            }
            else
            {
                haveInternetConnection = true;
                dradelorServersOnline = true;
            }
            callback?.Invoke(msg);
        }, LINK_POST);
    }

    /// <summary>
    /// Posts to the built-in URL regardless of any LINK_POST override.
    /// </summary>
    private const string ACT_LATEST_VERSION_SOFTWARE = "22";
    public static void GetLatestVersionSoftware(Action<string> callback)
    {
        string query = $"act={ACT_LATEST_VERSION_SOFTWARE}&type=1&v=1";
        instance.webSender.PostQueryOnServer(query, DRADELOR_LINK_POST, callback);
    }

    public static void SetLatestVersionDeveloper(string sv, Action<string> callback)
    {
        // Act 21 is written inline with a fixed key; like the other version requests, it goes to
        // the built-in URL.
        string query = $"act={21}" + $"&ckey=<DEVELOPER_CKEY>" + $"&sv={sv}" + $"&type=1" + $"&v=1";
        instance.webSender.PostQueryOnServer(query, DRADELOR_LINK_POST, callback);
    }


    /// <summary>
    /// Reply shapes for JsonUtility; the field names must match the server's JSON keys, so renaming
    /// a field breaks parsing.
    /// </summary>
    [Serializable]
    public class Error
    {
        public string code;
        public string message_ru;
        public string message;
        public string act;
    }

    [Serializable]
    public class WebAnswer
    {
        public string status;
    }

    private const string CKAY_FIRMWARE = "<FIRMWARE_CKEY>";
    private const string ACT_FIRMWARE = "40";

    /// <summary>
    /// Requests versions for the given revision with lastversions=1, while GetAllVersions sends the
    /// same query with lastversions=0. For revision 5 the query reads
    /// act=40&amp;ckey=...&amp;link=1&amp;revision=5&amp;lastversions=1&amp;v=1.
    /// </summary>
    public static void GetLastVersion(int revision, Action<string> callback)
    {
        string query = $"act={ACT_FIRMWARE}" + 
            $"&ckey={CKAY_FIRMWARE}" + 
            $"&link={1}" + 
            $"&revision={revision}" + 
            $"&lastversions={1}" + 
            $"&v={WebManager.API_VERSION}";
        instance.webSender.PostQueryOnServer(query, DRADELOR_LINK_POST, callback);
    }
    public static void GetAllVersions(int revision, Action<string> callback)
    {
        string query = $"act={ACT_FIRMWARE}" +
            $"&ckey={CKAY_FIRMWARE}" +
            $"&link={1}" +
            $"&revision={revision}" +
            $"&lastversions={0}" +
            $"&v={WebManager.API_VERSION}";
        instance.webSender.PostQueryOnServer(query, DRADELOR_LINK_POST, callback);
    }

    /// <summary>
    /// Passes the request straight to WebSender.GetFile, and the callback receives whatever bytes
    /// it delivers.
    /// </summary>
    public static void GetFile(string url, Action<byte[]> callback)
    {
        instance.webSender.GetFile(url, callback);
    }

    public const string ACT_GET_PLAYERS_TEAMS = "10";
    /// <summary>
    /// The password parameter is sent unchanged under the field name hash.
    /// </summary>
    public static void GetPlayersAndTeamsClub(string login, string password, Action<string> callback)
    {
        string query = "act=" + ACT_GET_PLAYERS_TEAMS +
                        "&login=" + login +
                        "&hash=" + password +
                        "&v=" + API_VERSION;
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }
    #region AVATARS

    private const string DRADELOR_AVATAR_LINK = "https://stats-server.example/files/avatars/";
    private static string m_avatar_link_custom = null;
    /// <summary>
    /// Follows the same override rule as LINK_POST: an empty string reverts to the built-in avatar
    /// folder.
    /// </summary>
    public static string AVATAR_LINK
    {
        get
        {
            if (m_avatar_link_custom != null)
            {
                return m_avatar_link_custom;
            }
            else
            {
                return DRADELOR_AVATAR_LINK;
            }
        }
        set
        {
            m_avatar_link_custom = value;
            if (m_avatar_link_custom == "")
            {
                m_avatar_link_custom = null;
            }
        }
    }
    /// <summary>
    /// The URL is AVATAR_LINK followed by the id and ".jpg", so id 42 gives .../avatars/42.jpg.
    /// LoadImage resizes the 1x1 RGB24 placeholder to the downloaded image. When the bytes are null
    /// or empty, the callback receives null instead, so callers must handle a null texture.
    /// </summary>
    public static void GetPlayerAvatar(int globalID, Action<Texture2D> callback)
    {
        string url = AVATAR_LINK + globalID + ".jpg";
        Texture2D tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
        instance.webSender.GetFile(url, (bytes) =>
        {
            if (bytes != null && bytes.Length > 0)
            {
                tex.LoadImage(bytes);
                tex.Apply();
            }
            else
            {
                tex = null;
            }
            callback?.Invoke(tex);
        });
    }

    public const string ACT_SET_AVATAR = "23";
    /// <summary>
    /// No v parameter is appended to this query.
    /// </summary>
    public static void SetPlayerAvatar(string idclub, string login, string hash, string idplayer, string avatar, Action<string> callback)
    {
        string query = "act=" + ACT_SET_AVATAR +
                        "&idclub=" + idclub +
                        "&login=" + login +
                        "&hash=" + hash +
                        "&idplayer=" + idplayer +
                        "&avatar=" + avatar;
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }
    #endregion

    #region MANAGE
    public const string ACT_REGISTER_CLUB = "11";
    /// <summary>
    /// Free-text fields are percent-encoded with Uri.EscapeDataString, so spaces, &amp; or = in a
    /// club name or contacts cannot split the query. Login and hash are appended as given.
    /// </summary>
    public static void RegisterClub(string login, string hash, string name, string email, string contacts, string city, Action<string> callback)
    {
        string query = "act=" + ACT_REGISTER_CLUB + 
                        "&login=" + login +
                        "&hash=" + hash +
                        "&name=" + Uri.EscapeDataString(name) +
                        "&email=" + Uri.EscapeDataString(email) +
                        "&contacts=" + Uri.EscapeDataString(contacts) +
                        "&city=" + Uri.EscapeDataString(city) +
                        $"&v={API_VERSION}";
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    public const string ACT_EDIT_PLAYER = "15";
    /// <summary>
    /// Text fields go through EscapeDataString, while the ids, bdate, sex, currteam and status are
    /// appended as given, so those values must already be query-safe.
    /// </summary>
    public static void EditPlayer(string idclub, string login, string hash, string idPlayer, string name,
                                    string fio, string city, string email, string phone, string bdate, string sex, string dopinfo, string currteam, string status,
                                    Action<string> callback)
    {
        string query = "act=" + ACT_EDIT_PLAYER +
                "&idclub=" + idclub +
                "&login=" + login +
                "&hash=" + hash +
                "&idplayer=" + idPlayer +
                "&name=" + Uri.EscapeDataString(name) +
                "&fio=" + Uri.EscapeDataString(fio) +
                "&city=" + Uri.EscapeDataString(city) +
                "&email=" + Uri.EscapeDataString(email) +
                "&phone=" + Uri.EscapeDataString(phone) +
                "&bdate=" + bdate +
                "&sex=" + sex +
                "&dopinfo=" + Uri.EscapeDataString(dopinfo) +
                "&currteam=" + currteam +
                "&status=" + status +
                $"&v={API_VERSION}";
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    public const string ACT_EDIT_TEAM = "16";
    public static void EditTeam(string idclub, string login, string hash, string idteam, string name, string dopinfo, Action<string> callback)
    {
        string query = "act=" + ACT_EDIT_TEAM +
                "&idclub=" + idclub +
                "&login=" + login +
                "&hash=" + hash +
                "&idteam=" + idteam +
                "&name=" + Uri.EscapeDataString(name) +
                "&dopinfo=" + Uri.EscapeDataString(dopinfo) +
                $"&v={API_VERSION}";
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    public const string ACT_ADD_PLAYER = "13";
    /// <summary>
    /// AddPlayer and AddTeam send the same fields and differ only in their act code, 13 versus 12.
    /// </summary>
    public static void AddPlayer(string idclub, string login, string hash, string name, string dopinfo, Action<string> callback)
    {
        string query = "act=" + ACT_ADD_PLAYER +
                "&idclub=" + idclub +
                "&login=" + login +
                "&hash=" + hash +
                "&name=" + Uri.EscapeDataString(name) +
                "&dopinfo=" + Uri.EscapeDataString(dopinfo) +
                "&v=" + API_VERSION;
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    public const string ACT_ADD_TEAM = "12";
    public static void AddTeam(string idclub, string login, string hash, string name, string dopinfo, Action<string> callback)
    {
        string query = "act=" + ACT_ADD_TEAM +
              "&idclub=" + idclub +
              "&login=" + login +
              "&hash=" + hash +
              "&name=" + Uri.EscapeDataString(name) +
              "&dopinfo=" + Uri.EscapeDataString(dopinfo) +
              $"&v={API_VERSION}";
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    public const string ACT_DELETE_PLAYER = "17";
    /// <summary>
    /// A delete request carries only the credentials and the target id; DeleteTeam mirrors this
    /// with idteam and act 18.
    /// </summary>
    public static void DeletePlayer(string idclub, string login, string hash, string idplayer, Action<string> callback)
    {
        string query = "act=" + ACT_DELETE_PLAYER +
                        "&idclub=" + idclub +
                        "&login=" + login +
                        "&hash=" + hash +
                        "&idplayer=" + idplayer +
                        "&v=" + API_VERSION;
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    public const string ACT_DELETE_TEAM = "18";
    public static void DeleteTeam(string idclub, string login, string hash, string idteam, Action<string> callback)
    {
        string query = "act=" + ACT_DELETE_TEAM +
                        "&idclub=" + idclub +
                        "&login=" + login +
                        "&hash=" + hash +
                        "&idteam=" + idteam +
                        "&v=" + API_VERSION;
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    /// <summary>
    /// Joins the 16 digest bytes as unpadded decimal numbers, so bytes 7 and 200 become "7200". The
    /// output length therefore varies, and it differs from the CreateMD5_1 digest of the same
    /// input.
    /// </summary>
    public static string CreateMD5(string input)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hashBytes = md5.ComputeHash(inputBytes);

            string res = "";
            foreach (byte b in hashBytes)
            {
                res += b;
            }

            return res;
        }
    }
    /// <summary>
    /// Returns the hex digest of the UTF-8 bytes as 32 lowercase characters: ToHex builds it in
    /// uppercase and ToLower converts it. CreateMD5_1_OLD returns the same digest in uppercase.
    /// </summary>
    public static string CreateMD5_1(string hash)
    {
        return ToHex(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(hash)), true).ToLower();
    }
    public static string CreateMD5_1_OLD(string hash)
    {
        return ToHex(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(hash)), true);
    }
    /// <summary>
    /// Each byte becomes exactly two characters through X2/x2 padding, so byte 10 gives "0A" or
    /// "0a". The capacity is preset to twice the byte count.
    /// </summary>
    public static string ToHex(byte[] bytes, bool upperCase)
    {
        StringBuilder result = new StringBuilder(bytes.Length * 2);

        for (int i = 0; i < bytes.Length; i++)
            result.Append(bytes[i].ToString(upperCase ? "X2" : "x2"));

        return result.ToString();
    }
    #endregion

    #region QR

    public const string DRADELOR_LINK_QR_SESSION = "https://stats-server.example/qrauth/";
    private static string m_link_QR_custom = null;
    /// <summary>
    /// Follows the same override rule and forms the base of the links that GetRequestForQR builds.
    /// </summary>
    public static string LINK_QR_SESSION
    {
        get
        {
            if (m_link_QR_custom != null)
            {
                return m_link_QR_custom;
            }
            else
            {
                return DRADELOR_LINK_QR_SESSION;
            }
        }
        set
        {
            m_link_QR_custom = value;
            if (m_link_QR_custom == "")
            {
                m_link_QR_custom = null;
            }
        }
    }

    public const string QR_ACT = "30";
    public const string QR_ACT_ACCEPT = "31";
    public const string QR_KEY = "<QR_KEY>";

    /// <summary>
    /// Stores the session id, club id and login in static fields before posting, so later QR calls
    /// work on this session. If those calls run before this method or after StopQRSession, string
    /// concatenation treats the null session as empty.
    /// </summary>
    public static void StartNewSession(string thisSession, string club_id, string clubLogin, Action<string> callback)
    {
        instance._StartNewSession(thisSession, club_id, clubLogin, callback);
    }
    private void _StartNewSession(string thisSession, string club_id, string clubLogin, Action<string> callback)
    {
        this_SESSION = thisSession;
        Session_club_id = club_id;
        Club_Login = clubLogin;
        string query = $"act={QR_ACT}" +
                        $"&label_game={this_SESSION}" +
                        "&v=1";
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    /// <summary>
    /// Sends the same act 30 query as StartNewSession, reusing the stored session id.
    /// </summary>
    public static void GetQRPlayers(Action<string> callback)
    {
        string query = $"act={QR_ACT}" +
                        $"&label_game={this_SESSION}" +
                        "&v=1";
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    /// <summary>
    /// Joins the profile.welteVelID values with commas and no trailing comma, so ids 4 and 9 give
    /// gids=4,9. An empty list sends gids= with nothing after it.
    /// </summary>
    public static void AcceptQRCodePlayer(List<Player> players, Action<string> callback)
    {
        string query = $"act={QR_ACT_ACCEPT}" +
                        $"&label_game={this_SESSION}" +
                        $"&gids=";

        for (int i = 0; i < players.Count; i++)
        {
            if (i == players.Count - 1)
            {
                query += players[i].profile.welteVelID.ToString();
            }
            else
            {
                query += players[i].profile.welteVelID.ToString() + ",";
            }
        }

        query += "&v=1";
        instance.webSender.PostQueryOnServer(query, LINK_POST, callback);
    }

    /// <summary>
    /// Shared QR session state; _StartNewSession sets these fields together and StopQRSession
    /// clears them together.
    /// </summary>
    private static string this_SESSION = null;
    private static string Session_club_id = null;
    private static string Club_Login = null;

    public static void StopQRSession()
    {
        this_SESSION = null;
        Session_club_id = null;
        Club_Login = null;
    }

    /// <summary>
    /// Signs the link with the lowercase MD5 of session id, player id, club id and QR_KEY,
    /// concatenated in that order. The server must rebuild the same string, so changing the order
    /// or any part invalidates the hash. For example, session s1, player 7 and club 3 hash the text
    /// "s173" followed by the key.
    /// </summary>
    public static string GetRequestForQR(Player player)
    {
        string md5hash = CreateMD5_1(this_SESSION + player.id.ToString() + Session_club_id + QR_KEY);
        string res = LINK_QR_SESSION;
        res += "?gameid=" + this_SESSION +
            "&idplayer=" + player.id +
            "&idclub=" + Session_club_id +
            "&hash=" + md5hash + 
            "&lang=" + LANGUAGE;

        return res;
    }
    #endregion

    #region SEND GAME

    private const string DRADELOR_LINK_GAME_EXPORT = "https://stats-server.example/control/control-upload-post.php";
    private static string m_link_game_export_custom = null;
    public static string LINK_GAME_EXPORT
    {
        get
        {
            if (m_link_game_export_custom != null)
            {
                return m_link_game_export_custom;
            }
            else
            {
                return DRADELOR_LINK_GAME_EXPORT;
            }
        }
        set
        {
            m_link_game_export_custom = value;
            if (m_link_game_export_custom == "")
            {
                m_link_game_export_custom = null;
            }
        }
    }
    /// <summary>
    /// Serialises the game with JsonUtility, URL-encodes it as the single gametoserv field and
    /// posts it to LINK_GAME_EXPORT. A copy of the JSON is also written under the project's data
    /// folder; a write failure is only logged, so the upload still goes ahead.
    /// </summary>
    public static void SendGame(GameToExport game, Action<string> callback)
    {
        string tmp = UnityEngine.JsonUtility.ToJson(game);

        string encodedValueAnsi = WebUtility.UrlEncode(tmp);
        string query = "";
        query += "gametoserv=" + encodedValueAnsi;
        try
        {
            File.WriteAllText(Application.dataPath + "/testExportGame.json", JsonUtility.ToJson(game));
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
        }
        instance.webSender.PostQueryOnServer(query, LINK_GAME_EXPORT, (string msg) =>
        {
            callback?.Invoke(msg);
        });
    }
    public const string MANUAL_RUS_LINK = "https://vendor-site.example/software/manual_rus.pdf";
    public static void DownloadManual(bool russian = true)
    {
        Application.OpenURL(MANUAL_RUS_LINK);
    }

    #endregion

    #region ERROR LOGS
    public const string ACT_GET_ALL_ERROR_LOGS = "25";
    /// <summary>
    /// The hash is the lowercase MD5 of the lowercase MD5 of cdatemin's decimal text followed by
    /// the salt. cdatemax is sent only when it is positive, so the default 0 leaves the upper bound
    /// off.
    /// </summary>
    public static void GetAllErrorLogs(long cdatemin, long cdatemax = 0, Action<string> callback = null)
    {
        string datemin = cdatemin.ToString();
        string hash = CreateMD5_1(CreateMD5_1(datemin) + "<ERROR_LOGS_SALT>");

        string query = $"act={ACT_GET_ALL_ERROR_LOGS}" +
                        $"&cdatemin={datemin}";
        if(cdatemax > 0)
        {
            query += $"&cdatemax={cdatemax}";
        }

        query += $"&hash={hash}" +
                 $"&v={API_VERSION}";
        instance.webSender.PostQueryOnServer(query, DRADELOR_LINK_POST, callback);
    }

    public const string ACT_GET_ERROR_LOGS = "26";
    /// <summary>
    /// Uses the same double-hash scheme as GetAllErrorLogs, applied to the id; DeleteErrorLogs
    /// signs the same way and differs only in act 27.
    /// </summary>
    public static void GetErrorLogs(string id, Action<string> callback)
    {
        string hash = CreateMD5_1(CreateMD5_1(id) + "<ERROR_LOGS_SALT>");

        string query = $"act={ACT_GET_ERROR_LOGS}" +
                        $"&id={id}" +
                        $"&hash={hash}" +
                        $"&v={API_VERSION}";
        instance.webSender.PostQueryOnServer(query, DRADELOR_LINK_POST, callback);
    }

    public const string ACT_DELETE_ERROR_LOGS = "27";
    public static void DeleteErrorLogs(string id, Action<string> callback)
    {
        string hash = CreateMD5_1(CreateMD5_1(id) + "<ERROR_LOGS_SALT>");

        string query = $"act={ACT_DELETE_ERROR_LOGS}" +
                        $"&id={id}" +
                        $"&hash={hash}" +
                        $"&v={API_VERSION}";
        instance.webSender.PostQueryOnServer(query, DRADELOR_LINK_POST, callback);
    }
    #endregion
}
