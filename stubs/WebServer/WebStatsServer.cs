// Stands in for the web stats server: clubs, players, teams, avatars, QR sessions, game exports and firmware files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

/// <summary>
/// Answers the console's requests from memory. POSTs to any path dispatch on "act" (fields from the body or the query
/// string, taken as sent); "gametoserv" is an exported game; GETs serve avatars, firmware files and the reachability check.
/// The phone side of a QR code is the QR link itself with one more field, "global": the club player who scanned it.
/// </summary>
public class WebStatsServer
{
    public class Player
    {
        public int idplayer;
        public string name = "", dopinfo = "", currteam = "0", temppas = "", email = "", fio = "", phone = "", bdate = "", cityname = "", sex = "";
        public int points, dateadd, countgame, kills, death, status, is_setavatar;
    }

    public class Team
    {
        public int idteam;
        public string name = "", dopinfo = "";
        public int points, dateadd, countgame, kills, death;
    }

    public class Club
    {
        public int idclub;
        public string login, hash, name, email, contacts, city;
        public List<Player> players = new List<Player>();
        public List<Team> teams = new List<Team>();
    }

    public readonly List<Club> Clubs = new List<Club>();
    /// <summary>Exported games, as the JSON text sent.</summary>
    public readonly List<string> Games = new List<string>();
    /// <summary>Per QR session: the scanned players not yet listed to the console.</summary>
    public readonly Dictionary<string, List<Dictionary<string, object>>> Scanned = new Dictionary<string, List<Dictionary<string, object>>>();
    public readonly Dictionary<int, byte[]> Avatars = new Dictionary<int, byte[]>();
    public int Port { get; private set; }

    private static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
    private HttpListener listener;
    private string firmwareFolder;
    private int nextId = 1;

    public void Start(int port, string firmwareFolder)
    {
        Port = port;
        this.firmwareFolder = firmwareFolder;
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(Listen);
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Listen()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            byte[] reply;
            lock (this)
            {
                reply = Answer(context.Request);
            }
            if (reply == null)
            {
                context.Response.StatusCode = 404;
            }
            else
            {
                context.Response.OutputStream.Write(reply);
            }
            context.Response.Close();
        }
    }

    private byte[] Answer(HttpListenerRequest request)
    {
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        string path = request.Url.AbsolutePath;
        if (request.HttpMethod == "GET" && path.StartsWith("/files/avatars/"))
        {
            return Avatars.GetValueOrDefault(Number(Path.GetFileNameWithoutExtension(path)));
        }
        if (request.HttpMethod == "GET" && path.StartsWith("/files/firmware/"))
        {
            string file = Path.Combine(firmwareFolder, Path.GetFileName(path));
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }
        if (body.StartsWith("gametoserv="))
        {
            Games.Add(WebUtility.UrlDecode(body.Substring("gametoserv=".Length)));
            return Json(new { status = "ok" });
        }
        Dictionary<string, string> f = Fields(request.Url.Query.TrimStart('?') + "&" + body);
        if (f.ContainsKey("global"))
        {
            return Scan(f);
        }
        return Encoding.UTF8.GetBytes(f.ContainsKey("act") ? Act(f) : "{}");
    }

    /// <summary>Fields as sent: split at '&amp;' and the first '=', percent escapes undone, '+' kept (base64).</summary>
    private static Dictionary<string, string> Fields(string text)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            fields[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
        return fields;
    }

    private string Act(Dictionary<string, string> f)
    {
        string act = f["act"];
        if (act == "11")
        {
            if (Clubs.Any(c => c.login == f.GetValueOrDefault("login")))
                return Error(act, "Логин занят", "Login taken");
            Clubs.Add(new Club { idclub = nextId++, login = f.GetValueOrDefault("login"), hash = f.GetValueOrDefault("hash"), name = f.GetValueOrDefault("name"),
                email = f.GetValueOrDefault("email"), contacts = f.GetValueOrDefault("contacts"), city = f.GetValueOrDefault("city") });
            return Text(new { status = "ok" });
        }
        if (act == "30" || act == "31")
        {
            return Session(act, f);
        }
        if (act == "40")
        {
            return Firmware(f);
        }
        Club club = Clubs.FirstOrDefault(c => c.login == f.GetValueOrDefault("login") && c.hash == f.GetValueOrDefault("hash"));
        if (club == null)
            return Error(act, "Неверный логин или пароль", "Wrong login or password");
        Player player = club.players.FirstOrDefault(p => p.idplayer == Number(f.GetValueOrDefault("idplayer")));
        Team team = club.teams.FirstOrDefault(t => t.idteam == Number(f.GetValueOrDefault("idteam")));
        switch (act)
        {
            case "10":
                return Text(new { club.idclub, club.players, club.teams });
            case "13":
                player = new Player { idplayer = nextId++, name = f.GetValueOrDefault("name", ""), dopinfo = f.GetValueOrDefault("dopinfo", ""),
                    temppas = "pass" + nextId, dateadd = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                club.players.Add(player);
                return Text(new { player.idplayer, player.temppas });
            case "12":
                team = new Team { idteam = nextId++, name = f.GetValueOrDefault("name", ""), dopinfo = f.GetValueOrDefault("dopinfo", ""),
                    dateadd = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                club.teams.Add(team);
                return Text(new { team.idteam });
        }
        if (act == "15" || act == "17" || act == "23" ? player == null : team == null)
            return Error(act, "Не найдено", "Not found");
        switch (act)
        {
            case "15":
                player.name = f.GetValueOrDefault("name", ""); player.fio = f.GetValueOrDefault("fio", ""); player.cityname = f.GetValueOrDefault("city", "");
                player.email = f.GetValueOrDefault("email", ""); player.phone = f.GetValueOrDefault("phone", ""); player.bdate = f.GetValueOrDefault("bdate", "");
                player.sex = f.GetValueOrDefault("sex", ""); player.dopinfo = f.GetValueOrDefault("dopinfo", "");
                player.currteam = f.GetValueOrDefault("currteam", "0"); player.status = Number(f.GetValueOrDefault("status"));
                break;
            case "16":
                team.name = f.GetValueOrDefault("name", ""); team.dopinfo = f.GetValueOrDefault("dopinfo", "");
                break;
            case "17":
                club.players.Remove(player);
                break;
            case "18":
                club.teams.Remove(team);
                break;
            case "23":
                // A form decoder on the way may have turned base64 '+' into spaces.
                Avatars[player.idplayer] = Convert.FromBase64String(f.GetValueOrDefault("avatar", "").Replace(' ', '+'));
                player.is_setavatar = 1;
                break;
            default:
                return Error(act, "Неизвестный запрос", "Unknown act");
        }
        return Text(new { status = "ok" });
    }

    /// <summary>Act 30 opens a session or lists its newly scanned players, each once; act 31 needs no answer.</summary>
    private string Session(string act, Dictionary<string, string> f)
    {
        string label = f.GetValueOrDefault("label_game", "");
        if (act == "31")
            return Text(new { status = "ok" });
        List<Dictionary<string, object>> players = Scanned.GetValueOrDefault(label) ?? new List<Dictionary<string, object>>();
        Scanned[label] = new List<Dictionary<string, object>>();
        return Text(new { players });
    }

    /// <summary>The phone side: the club player "global" scanned the QR code of console player "idplayer" in session "gameid".</summary>
    private byte[] Scan(Dictionary<string, string> f)
    {
        int global = Number(f["global"]);
        Player player = Clubs.SelectMany(c => c.players).FirstOrDefault(p => p.idplayer == global);
        if (player == null)
            return Encoding.UTF8.GetBytes(Error("scan", "Игрок не найден", "No such player"));
        string label = f.GetValueOrDefault("gameid", "");
        if (!Scanned.ContainsKey(label))
            Scanned[label] = new List<Dictionary<string, object>>();
        Scanned[label].Add(new Dictionary<string, object> { ["idplayer"] = Number(f.GetValueOrDefault("idplayer")), ["idplayer_global"] = global, ["name_player"] = player.name });
        return Json(new { status = "ok" });
    }

    /// <summary>
    /// The versions of the revision asked for: the files of the firmware folder whose header (version, revision) names
    /// that revision in its second byte, newest last by name.
    /// </summary>
    private string Firmware(Dictionary<string, string> f)
    {
        string[] files = Directory.Exists(firmwareFolder) ? Directory.GetFiles(firmwareFolder).OrderBy(n => n, StringComparer.Ordinal).ToArray() : new string[0];
        files = files.Where(file => File.ReadAllBytes(file) is byte[] head && head.Length > 1 && head[1].ToString() == f.GetValueOrDefault("revision")).ToArray();
        if (f.GetValueOrDefault("lastversions") == "1")
            files = files.Skip(Math.Max(0, files.Length - 1)).ToArray();
        var versions = files.Select(file => new
        {
            id_revision = f.GetValueOrDefault("revision", ""),
            id_version = Path.GetFileNameWithoutExtension(file),
            dateadd = new DateTimeOffset(File.GetLastWriteTimeUtc(file)).ToUnixTimeSeconds().ToString(),
            comment = "",
            link = "http://127.0.0.1:" + Port + "/files/firmware/" + Path.GetFileName(file)
        });
        return Text(new { versions, revisions = new object[0] });
    }

    private static string Error(string act, string messageRu, string message)
    {
        return Text(new { error = new { code = "1", message_ru = messageRu, message, act } });
    }

    private static int Number(string text)
    {
        return int.TryParse(text, out int n) ? n : 0;
    }

    private static string Text(object value)
    {
        return JsonSerializer.Serialize(value, json);
    }

    private static byte[] Json(object value)
    {
        return Encoding.UTF8.GetBytes(Text(value));
    }
}
