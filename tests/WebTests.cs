/*
 * These xUnit tests drive the Unity console through HostConsole text commands against a local
 * WebStatsServer that listens on a free loopback port. Each test gets a new instance, so the
 * constructor starts a fresh server and console, and Dispose tears them down. Tests set up server
 * data by changing the server's lists directly. They then act through clicks, typing and calls,
 * and poll with Scene.RunUntil until the UI or the server reflects the result. Restarts are
 * simulated by passing the saved data directory back to Scene.StartConsole.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

public class WebTests : IDisposable
{
    /// <summary>
    /// Path prefix of the registration and login form; child object names are appended to it.
    /// </summary>
    private const string Form = "ForumClub/forumRegistration/";
    /// <summary>
    /// Path prefix of the player edit card. With the trailing slash trimmed, it names the card
    /// object itself for "call" commands.
    /// </summary>
    private const string PlayerCard = "ForumClub/editCardPlayer/";
    private readonly WebStatsServer server = new WebStatsServer();
    /// <summary>
    /// Data directory returned by the first console start. Passing it back to StartConsole restarts
    /// the console with the same stored files.
    /// </summary>
    private readonly string data;

    /// <summary>The server stand-in on a free port, WEB_SERVER pointing at it, and the console started as the start does.</summary>
    public WebTests()
    {
        // Binding to port 0 makes the OS pick a free port. The listener is stopped before the
        // server starts, so that port can be reused by the server.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The second argument is a new temporary directory whose name starts with "firmware".
        server.Start(port, Directory.CreateTempSubdirectory("firmware").FullName);
        // Set before StartConsole, because the console reads WEB_SERVER when it starts; the
        // offline test depends on this by changing it and restarting.
        Environment.SetEnvironmentVariable("WEB_SERVER", "http://127.0.0.1:" + port);

        // These are static, so values left by an earlier test in the same process would leak in
        // unless reset here.
        WebManager.haveInternetConnection = false;
        ForumClub.isLogin = false;
        data = Scene.StartConsole();
    }

    public void Dispose()
    {
        // Cleared so the next test's constructor sets its own address and nothing reads a stopped
        // server.
        Environment.SetEnvironmentVariable("WEB_SERVER", null);
        server.Stop();
    }

    /// <summary>
    /// Looks up the translated text for the id and checks whether any notification under the
    /// container currently shows it. An empty translation counts as not notified, so a missing
    /// translation can never match.
    /// </summary>
    private static bool Notified(int id)
    {
        string text = NotificationManager.NotificationTranslation.GetTranslation(id);
        return text != "" && HostConsole.Find("NotificationManager/container").GetComponentsInChildren<NotificationsUI>().Any(n => n.currentText == text);
    }

    /// <summary>
    /// Fills every registration field, with club name "Arena" that a later test asserts. It then
    /// waits until the club login text shows the login, so registration is finished before the
    /// caller goes on.
    /// </summary>
    private void Register(string login, string password)
    {
        HostConsole.Execute("click " + Form + "showRegistrationButton");
        HostConsole.Execute("type " + Form + "registrationLoginField " + login);
        HostConsole.Execute("type " + Form + "registrationPasswordField " + password);
        HostConsole.Execute("type " + Form + "clubNameField Arena");
        HostConsole.Execute("type " + Form + "emailField arena@example.org");
        HostConsole.Execute("type " + Form + "contactsField 555");
        HostConsole.Execute("type " + Form + "cityField Riga");
        HostConsole.Execute("click " + Form + "registerButton");
        Scene.RunUntil(() => HostConsole.Find("ForumClub/loginClubText").GetComponent<Text>().text == login);
    }

    /// <summary>
    /// Player and team cards are Buttons named after the entry. Only active ones count, so a hidden
    /// or deleted card returns false.
    /// </summary>
    private static bool Card(string name)
    {
        return EngineLoop.AllComponents().OfType<Button>().Any(b => b.gameObject.name == name && b.gameObject.activeInHierarchy);
    }

    /// <summary>What a phone reads from the code on screen: the texture's rows top first, as shown.</summary>
    private static string ReadQR(Texture2D texture)
    {
        // Unity returns pixel rows bottom first, while the QR reader expects rows top first.
        Color32[] pixels = texture.GetPixels32();
        byte[] grey = new byte[pixels.Length];
        for (int i = 0; i < pixels.Length; i++)
        {
            // Row i / width is mirrored. With width 3 and height 2, i = 0 lands at index 3 and i =
            // 3 lands at index 0. Only the red channel is taken as the grey value.
            grey[(texture.height - 1 - i / texture.width) * texture.width + i % texture.width] = pixels[i].r;
        }
        LuminanceSource source = new RGBLuminanceSource(grey, texture.width, texture.height, RGBLuminanceSource.BitmapFormat.Gray8);
        // decode yields null when no code is found, and ?. turns that into a null result instead
        // of an exception.
        return new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source)))?.Text;
    }

    /// <summary>
    /// Does not wait for the answer, so each caller waits for its own expected outcome.
    /// </summary>
    private static void Login(string login, string password)
    {
        HostConsole.Execute("type " + Form + "loginField " + login);
        HostConsole.Execute("type " + Form + "passwordField " + password);
        HostConsole.Execute("click " + Form + "loginButton");
    }

    [Fact]
    public void TheConnectionShowsOnlineAndWithoutNetworkTheUpdateMenusSaySo()
    {
        // The first connection check goes to the local server, so its result must be success.
        Scene.RunUntil(() => WebManager.haveInternetConnection);
        Assert.Equal(WebSender.ConnectionResult.success, WebManager.Connection);

        // "offline" is no usable address. After the restart, the menus must show the no-internet
        // message and not the server error.
        Environment.SetEnvironmentVariable("WEB_SERVER", "offline");
        Scene.StartConsole();
        HostConsole.Execute("rclick OptionsSwitcher");
        Scene.RunUntil(() => HostConsole.Find("VersionGridMenu/internetErrorMessage").activeSelf);
        Assert.False(HostConsole.Find("VersionGridMenu/serverErrorMessage").activeSelf);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        // Waits for the three headbands before clicking the first spawned clone.
        Scene.RunUntil(() => HeadbandsAdder.instance.allHeadBands.Count == 3);
        HostConsole.Execute("click HeadbandsAdder/headbandsContainer/bandPrefab(Clone)");
        Scene.RunUntil(() => HostConsole.Find("HeadBandConfiguration/updateMenuHeadband/messageNoInternet").activeSelf);
        Assert.False(HostConsole.Find("HeadBandConfiguration/updateMenuHeadband/messageDRADELORServersCrashed").activeSelf);
    }

    [Fact]
    public void AClubRegistersThenLogsInAndItsPlayersAreListed()
    {
        Register("arena", "secret");
        Assert.Equal("Arena", server.Clubs.Single().name);
        // Test-side changes to the server's lists are made under a lock on the server object.
        lock (server)
        {
            server.Clubs[0].players.Add(new WebStatsServer.Player { idplayer = 50, name = "Bob" });
            server.Clubs[0].players.Add(new WebStatsServer.Player { idplayer = 51, name = "Eve" });
        }

        Login("arena", "secret");

        // Once Eve's button exists, Bob's is asserted without waiting, because both come from the
        // same player list.
        Scene.RunUntil(() => EngineLoop.AllComponents().OfType<Button>().Any(b => b.gameObject.name == "Eve"));
        Assert.Contains(EngineLoop.AllComponents().OfType<Button>(), b => b.gameObject.name == "Bob");
        // The club id kept by the client must match the id the server assigned at registration.
        Assert.Equal(server.Clubs[0].idclub, ForumClub.ID_CLUB);
    }

    [Fact]
    public void AWrongClubPasswordShowsTheWrongDataMessage()
    {
        Register("arena", "secret");

        Login("arena", "wrong");

        // Waits for the notification whose translation id is 17.
        Scene.RunUntil(() => Notified(17));
    }

    [Fact]
    public void AClubLoggedInAtQuitIsLoggedInAgainAtStartOrToldTheServerIsDownAndALoggedOutOneIsNot()
    {
        Register("arena", "secret");
        lock (server)
        {
            server.Clubs[0].players.Add(new WebStatsServer.Player { idplayer = 50, name = "Bob" });
        }

        // Restarting with the same data shows Bob's card with no Login call, so the login was
        // restored from storage.
        Scene.StartConsole(data);
        Scene.RunUntil(() => Card("Bob"));
        server.Stop();
        // A new process starts before its first connection check has answered.
        WebManager.haveInternetConnection = false;
        Scene.StartConsole(data);
        // With the server stopped, the restored login waits for the notification whose translation
        // id is 15.
        Scene.RunUntil(() => Notified(15));

        HostConsole.Execute("call ForumClub Exit");
        Assert.False(ForumClub.isLogin);
        // After Exit, the registration container is fully visible again.
        Assert.Equal(1f, HostConsole.Find("ForumMenu/registrationContainer").GetComponent<CanvasGroup>().alpha);
        Scene.StartConsole(data);
        // The stored club file is gone after logging out, so the next start does not log in again.
        Assert.False(File.Exists(Path.Combine(data, "club.json")));
    }

    [Fact]
    public void AClubPlayerIsAddedEditedGivenAnAvatarAndDeleted()
    {
        Register("arena", "secret");
        HostConsole.Execute("call ForumClub AddPlayer");
        HostConsole.Execute("type ForumPlayerAdder/username Bob");
        HostConsole.Execute("call ForumPlayerAdder AddPlayer");
        Scene.RunUntil(() => Card("Bob"));
        // Single fails unless exactly one player reached the server.
        WebStatsServer.Player bob = server.Clubs[0].players.Single();
        // The card must show the id and temporary password that the server assigned.
        Assert.Equal(bob.idplayer.ToString(), HostConsole.Find(PlayerCard + "idText").GetComponent<Text>().text);
        Assert.Equal(bob.temppas, HostConsole.Find(PlayerCard + "tempPassText").GetComponent<Text>().text);

        HostConsole.Execute("type " + PlayerCard + "username Robert");
        HostConsole.Execute("type " + PlayerCard + "cityField Riga");
        HostConsole.Execute("call " + PlayerCard.TrimEnd('/') + " ApplySettings");
        Scene.RunUntil(() => Card("Robert"));
        Assert.Equal("Riga", bob.cityname);
        // A value with a space must arrive whole.
        HostConsole.Execute("type " + PlayerCard + "cityField New York");
        // The '&' and '=' must stay inside the field. The server keeps dopinfo whole and status
        // stays 0, so the text was not split into an extra parameter.
        HostConsole.Execute("type " + PlayerCard + "dopInfo a&status=1");
        HostConsole.Execute("call " + PlayerCard.TrimEnd('/') + " ApplySettings");
        Scene.RunUntil(() => bob.cityname == "New York");
        Assert.Equal("a&status=1", bob.dopinfo);
        Assert.Equal(0, bob.status);

        string png = Path.Combine(data, "face.png");
        // A 40-pixel-wide image lets the wait below tell the new avatar from whatever texture was
        // shown before.
        File.WriteAllBytes(png, new Texture2D(40, 30).EncodeToPNG());
        HostConsole.Execute("click " + PlayerCard + "imagePickerAvatar/buttonPick");
        HostConsole.Execute("file " + png);
        Scene.RunUntil(() => HostConsole.Find(PlayerCard + "avatar").GetComponent<RawImage>().texture.width == 40);
        Assert.Equal(1, bob.is_setavatar);

        HostConsole.Execute("call " + PlayerCard.TrimEnd('/') + " DeletePlayer");
        // Deleting removes the card locally and empties the server's player list.
        Scene.RunUntil(() => !Card("Robert"));
        Assert.Empty(server.Clubs[0].players);
    }

    [Fact]
    public void AClubTeamIsAddedGivenToAPlayerEditedAndDeleted()
    {
        Register("arena", "secret");
        lock (server)
        {
            server.Clubs[0].players.Add(new WebStatsServer.Player { idplayer = 50, name = "Bob" });
        }
        Login("arena", "secret");
        Scene.RunUntil(() => Card("Bob"));
        HostConsole.Execute("call ForumClub AddTeam");
        HostConsole.Execute("type ForumTeamAdder/username Reds");
        HostConsole.Execute("call ForumTeamAdder AddTeam");
        Scene.RunUntil(() => Card("Reds"));
        // Kept as a reference; the rename assert below reads this same object, so the server must
        // update it in place.
        WebStatsServer.Team reds = server.Clubs[0].teams.Single();
        HostConsole.Execute("click PlayerDRADELORSpawner/container/Bob");
        HostConsole.Execute("click " + PlayerCard + "teamPicker");
        HostConsole.Execute("click TeamDRADELORSpawner/container/Reds");
        Assert.Equal("Reds", HostConsole.Find(PlayerCard + "teamName").GetComponent<Text>().text);
        HostConsole.Execute("call " + PlayerCard.TrimEnd('/') + " ApplySettings");
        // The player's currteam on the server is stored as text, so it is compared with the id's
        // string form.
        Scene.RunUntil(() => server.Clubs[0].players[0].currteam == reds.idteam.ToString());

        HostConsole.Execute("click TeamDRADELORSpawner/container/Reds");
        HostConsole.Execute("type ForumClub/editCardTeam/teamName Blues");
        HostConsole.Execute("call ForumClub/editCardTeam ApplySettings");
        Scene.RunUntil(() => Card("Blues"));
        Assert.Equal("Blues", reds.name);

        HostConsole.Execute("call ForumClub/editCardTeam DeleteTeam");
        Scene.RunUntil(() => !Card("Blues"));
        Assert.Empty(server.Clubs[0].teams);
    }

    [Fact]
    public void DeletingATeamTheServerNoLongerHasShowsTheServersMessage()
    {
        Register("arena", "secret");
        lock (server)
        {
            server.Clubs[0].teams.Add(new WebStatsServer.Team { idteam = 60, name = "Reds" });
        }
        Login("arena", "secret");
        Scene.RunUntil(() => Card("Reds"));
        HostConsole.Execute("click TeamDRADELORSpawner/container/Reds");
        lock (server)
        {
            // The team is removed on the server after its card is opened, so the delete request
            // targets a team the server no longer has.
            server.Clubs[0].teams.Clear();
        }

        HostConsole.Execute("call ForumClub/editCardTeam DeleteTeam");

        // The server's own "Not found" text is shown as a notification, and the card stays in the
        // list.
        Scene.RunUntil(() => HostConsole.Find("NotificationManager/container").GetComponentsInChildren<NotificationsUI>().Any(n => n.currentText == "Not found"));
        Assert.True(Card("Reds"));
    }

    [Fact]
    public void AQRCodeScannedOnThePhoneLinksItsPlayerWithNameAndAvatar()
    {
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        // The three game players must exist before the QR session, since the link names the first
        // one.
        Scene.RunUntil(() => Gameplay.playersList.Count == 3);
        Register("arena", "secret");
        lock (server)
        {
            server.Clubs[0].players.Add(new WebStatsServer.Player { idplayer = 50, name = "Bob" });
            // Avatar bytes are keyed by the server player id that the phone request passes as
            // global.
            server.Avatars[50] = new Texture2D(40, 30).EncodeToPNG();
        }

        HostConsole.Execute("call QRAuthorization StartQRAuthorisation");
        Scene.RunUntil(() => QRAuthorization.IsAuthorisationActive);
        RawImage code = HostConsole.Find("QRSwitcher/imageQRcode").GetComponent<RawImage>();
        Player first = Gameplay.playersList[0];
        // The code is drawn when the session's answer comes.
        Scene.RunUntil(() => code.texture is Texture2D drawn && ReadQR(drawn) != null);
        string link = ReadQR((Texture2D)code.texture);
        // The decoded link carries the first player's id and the club id between '&' separators,
        // and it ends with the language.
        Assert.Contains("&idplayer=" + first.id + "&idclub=" + server.Clubs[0].idclub + "&", link);
        Assert.EndsWith("&lang=en", link);
        using (HttpClient phone = new HttpClient())
        {
            // Only the path and query of the link are reused and sent to the local server, plus
            // global=50 naming the club player being linked. Wait blocks until the request
            // completes.
            phone.GetAsync("http://127.0.0.1:" + server.Port + new Uri(link).PathAndQuery + "&global=50").Wait();
        }

        // The admin card follows the name at once.
        Scene.RunUntil(() => first.profile.name == "Bob");
        Assert.Equal("Bob", first.playerUIAdmin.transform.Find("nameText").GetComponent<Text>().text);
        // When the avatar arrives, the 40-pixel image replaces the QR texture.
        Scene.RunUntil(() => code.texture.width == 40);
        // The linked id is taken from the global value sent by the phone.
        Assert.Equal(50, first.profile.welteVelID);
        Assert.Equal("Bob", HostConsole.Find("QRSwitcher/successText").GetComponent<Text>().text);
    }

    [Fact]
    public void AFinishedGameIsExportedToTheServer()
    {
        Register("arena", "secret");
        // Plays a team game so there is a finished game to export.
        Scene.PlayTeamGame();

        HostConsole.Execute("call ExportGameOnWelteVel ShowContainer");
        HostConsole.Execute("type ExportGameOnWelteVel/gameNameField Final");
        HostConsole.Execute("type ExportGameOnWelteVel/polygonField Hangar");
        HostConsole.Execute("click ExportGameOnWelteVel/sendButton");

        Scene.RunUntil(() => server.Games.Count == 1);
        JObject game = JObject.Parse(server.Games[0]);
        Assert.Equal("arena", (string)game["login"]);
        // The export carries the MD5 hash from CreateMD5_1 of the password, not the password
        // itself.
        Assert.Equal(WebManager.CreateMD5_1("secret"), (string)game["hash"]);
        Assert.Equal("Hangar", (string)game["game_info"]["poligon"]);
        // Every one of the three players is sent, along with at least one event of type 1.
        Assert.Equal(3, game["players"].Count());
        Assert.Contains(game["events"], e => (int)e["type"] == 1);
    }

    [Fact]
    public void AWebLinkSetIsKeptForTheNextStartAndAnEmptyOneRestoresTheDefault()
    {
        string link = "https://stats.example/custom/upload.php";
        // Typing into the field updates the export link at once, with no save step.
        HostConsole.Execute("type WebLinkSettings/gameLinkField " + link);
        Assert.Equal(link, WebManager.LINK_GAME_EXPORT);

        // After a restart the field shows the stored link.
        Scene.StartConsole(data);
        Assert.Equal(link, HostConsole.Find("WebLinkSettings/gameLinkField").GetComponent<InputField>().text);
        // Typing nothing empties the field. This restores the built-in export link and deletes the
        // stored preference key.
        HostConsole.Execute("type WebLinkSettings/gameLinkField");
        Assert.Equal("https://stats-server.example/control/control-upload-post.php", WebManager.LINK_GAME_EXPORT);
        Assert.False(PlayerPrefs.HasKey("WEB_GAME_LINK_KEY"));
    }
}
