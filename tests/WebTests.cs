using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WebTests : IDisposable
{
    private const string Form = "ForumClub/forumRegistration/";
    private readonly WebStatsServer server = new WebStatsServer();

    /// <summary>The server stand-in on a free port, WEB_SERVER pointing at it, and the console started as the start does.</summary>
    public WebTests()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server.Start(port, Directory.CreateTempSubdirectory("firmware").FullName);
        Environment.SetEnvironmentVariable("WEB_SERVER", "http://127.0.0.1:" + port);

        WebManager.haveInternetConnection = false;
        Scene.StartConsole();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("WEB_SERVER", null);
        server.Stop();
    }

    private static bool Notified(int id)
    {
        string text = NotificationManager.NotificationTranslation.GetTranslation(id);
        return text != "" && HostConsole.Find("NotificationManager/container").GetComponentsInChildren<NotificationsUI>().Any(n => n.currentText == text);
    }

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

    private static void Login(string login, string password)
    {
        HostConsole.Execute("type " + Form + "loginField " + login);
        HostConsole.Execute("type " + Form + "passwordField " + password);
        HostConsole.Execute("click " + Form + "loginButton");
    }

    [Fact]
    public void TheConnectionShowsOnline()
    {
        Scene.RunUntil(() => WebManager.haveInternetConnection);
        Assert.Equal(WebSender.ConnectionResult.success, WebManager.Connection);
    }

    [Fact]
    public void AClubRegistersThenLogsInAndItsPlayersAreListed()
    {
        Register("arena", "secret");
        Assert.Equal("Arena", server.Clubs.Single().name);
        lock (server)
        {
            server.Clubs[0].players.Add(new WebStatsServer.Player { idplayer = 50, name = "Bob" });
            server.Clubs[0].players.Add(new WebStatsServer.Player { idplayer = 51, name = "Eve" });
        }

        Login("arena", "secret");

        Scene.RunUntil(() => EngineLoop.AllComponents().OfType<Button>().Any(b => b.gameObject.name == "Eve"));
        Assert.Contains(EngineLoop.AllComponents().OfType<Button>(), b => b.gameObject.name == "Bob");
        Assert.Equal(server.Clubs[0].idclub, ForumClub.ID_CLUB);
    }

    [Fact]
    public void AWrongClubPasswordShowsTheWrongDataMessage()
    {
        Register("arena", "secret");

        Login("arena", "wrong");

        Scene.RunUntil(() => Notified(17));
    }
}
