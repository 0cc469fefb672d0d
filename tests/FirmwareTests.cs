/*
 * Tests firmware updates for headbands, taggers and control points, both from a local file picked
 * through the console and from an HTTP server serving numbered firmware files. FirmwareFile builds
 * an image with a two-byte header and a trailing big-endian checksum; Serve copies such files into
 * a folder, starts WebStatsServer on a free loopback port and points the WEB_SERVER variable at
 * it, and Dispose clears the variable and stops the server after each test. Tests drive the update
 * menus, grid and progress panels, then check the version the base stores and the version the
 * console reads back after a fresh click.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FirmwareTests : IDisposable
{
    private WebStatsServer server;

    public void Dispose()
    {
        // Environment variables are process-wide, so it is cleared to keep it from carrying into
        // later tests.
        Environment.SetEnvironmentVariable("WEB_SERVER", null);
        // The server is null in tests that never call Serve.
        server?.Stop();
    }

    /// <summary>The server stand-in serving the given firmware files (newest last), WEB_SERVER pointing at it.</summary>
    private void Serve(params string[] files)
    {
        string folder = Directory.CreateTempSubdirectory("firmware-server").FullName;
        for (int i = 0; i < files.Length; i++)
        {
            // Files are named v0.bin, v1.bin and so on in argument order, so the file passed last
            // gets the highest index.
            File.Copy(files[i], Path.Combine(folder, "v" + i + ".bin"));
        }
        // Binding port 0 lets the operating system choose a free port; the probe is stopped so the
        // server can bind that same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new WebStatsServer();
        server.Start(port, folder);
        Environment.SetEnvironmentVariable("WEB_SERVER", "http://127.0.0.1:" + port);
    }

    /// <summary>A firmware file: the header (version, revision), a 300-byte image and the big-endian sum of those bytes.</summary>
    private static string FirmwareFile(byte version, byte revision, int sumOffset = 0)
    {
        // The body is 302 bytes: version, revision, then (byte)(i * 7) for i from 0 to 299, which
        // wraps modulo 256.
        byte[] body = new byte[] { version, revision }.Concat(Enumerable.Range(0, 300).Select(i => (byte)(i * 7))).ToArray();
        // The bytes are summed as ints; a sumOffset of 1 makes the stored sum one off so the file
        // fails its check.
        int sum = body.Sum(b => b) + sumOffset;
        string path = Path.Combine(Directory.CreateTempSubdirectory("firmware").FullName, "firmware.bin");
        // Only the low 16 bits of the sum are appended, high byte first: a sum of 0x1234 appends
        // 0x12 then 0x34.
        File.WriteAllBytes(path, body.Concat(new[] { (byte)(sum >> 8), (byte)sum }).ToArray());
        return path;
    }

    /// <summary>The card of the selected headband's tagger.</summary>
    private const string Tag = "TaggerAdder/taggersContainer/tagPrefab(Clone)";

    private static HeadBand StartWithBand()
    {
        Scene.StartConsole();
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        // Waits for band A1000002's tagger read, so band.taggers[0] exists when tests use it.
        Scene.RunUntil(() => HeadbandsAdder.instance.allHeadBands.Any(b => b.uid == 0xA1000002 && b.taggers.Count > 0));
        return HeadbandsAdder.instance.allHeadBands.First(b => b.uid == 0xA1000002);
    }

    private static string LoadText()
    {
        return HostConsole.Find("LoadingUpdatesManager/loadText").GetComponent<UnityEngine.UI.Text>().text;
    }

    [Fact]
    public void AHeadbandAndItsTaggerAreUpdatedFromALocalFileAndReadBackWithTheNewVersion()
    {
        HeadBand band = StartWithBand();

        HostConsole.Execute("rclick " + Scene.PathOf(band.bandUI.gameObject));
        HostConsole.Execute("call ContextMenuManager/contextMenuMain/contextMenuHeadband UpdateHeadband");
        HostConsole.Execute("file " + FirmwareFile(9, 4));
        // Progress above 0.3 is caught mid-upload, while the OK button must still be hidden.
        Scene.RunUntil(() => LoadingUpdatesManager.instance.loadingPanel.image.fillAmount > 0.3f);
        Assert.False(HostConsole.Find("LoadingUpdatesManager/okButton").activeSelf);
        // The load text changes to the headband message once the upload finishes, and only then
        // does the OK button appear.
        Scene.RunUntil(() => LoadText() == "Обновление успешно установлено на повязку");
        Assert.True(HostConsole.Find("LoadingUpdatesManager/okButton").activeSelf);
        Assert.True(LoadingUpdatesManager.instance.loadingPanel.image.fillAmount > 0.5f);

        HostConsole.Execute("click " + Scene.PathOf(band.bandUI.gameObject));
        // The click rereads the band; VERSION 9 and REVISION 4 match the header of the uploaded
        // file.
        Scene.RunUntil(() => band.VERSION == 9 && band.REVISION == 4);

        Tagger tagger = band.taggers[0];
        HostConsole.Execute("rclick " + Tag);
        HostConsole.Execute("call ContextMenuManager/contextMenuMain/contextMenuTagger UpdateTagger");
        HostConsole.Execute("file " + FirmwareFile(6, 2));
        // The base's tagger record changes first; the console's tagger only shows the new version
        // after the next click.
        Scene.RunUntil(() => RadioBase.FindTagger(tagger.uid).VERSION == 6);

        HostConsole.Execute("click " + Tag);
        Scene.RunUntil(() => tagger.VERSION == 6 && tagger.REVISION == 2);
    }

    [Fact]
    public void AFileWithAWrongSumIsRefusedAndTheServerUpdateSaysSo()
    {
        // Both the served file and the local file carry a sum that is off by one.
        Serve(FirmwareFile(9, 3, 1));
        HeadBand band = StartWithBand();

        HostConsole.Execute("rclick " + Scene.PathOf(band.bandUI.gameObject));
        HostConsole.Execute("call ContextMenuManager/contextMenuMain/contextMenuHeadband UpdateHeadband");
        HostConsole.Execute("file " + FirmwareFile(9, 4, 1));
        // A condition that is never true makes RunUntil simply run for two seconds; the container
        // staying hidden afterwards shows the upload never started.
        EngineLoop.RunUntil(() => false, 2f);
        Assert.False(HostConsole.Find("LoadingUpdatesManager/container").activeSelf);

        HostConsole.Execute("click " + Scene.PathOf(band.bandUI.gameObject));
        HostConsole.Execute("click HeadBandConfiguration/updateMenuHeadband/buttonsContainerGO/updateLastButton");
        Scene.RunUntil(() => HostConsole.Find("HeadBandConfiguration/updateMenuHeadband/updateLoadBar/loadMessage").GetComponent<Text>().text == "Файл прошивки не подходит");
        // The base keeps version 5 after the refused server update.
        Assert.Equal(5, RadioBase.FindHeadband(0xA1000002).VERSION);
    }

    [Fact]
    public void AHeadbandIsUpdatedToTheServersLastVersion()
    {
        // With v0 at version 7 and v1 at version 9, updating to the last version must choose 9.
        Serve(FirmwareFile(7, 3), FirmwareFile(9, 3));
        HeadBand band = StartWithBand();
        HostConsole.Execute("click " + Scene.PathOf(band.bandUI.gameObject));

        HostConsole.Execute("click HeadBandConfiguration/updateMenuHeadband/buttonsContainerGO/updateLastButton");
        Scene.RunUntil(() => HostConsole.Find("HeadBandConfiguration/updateMenuHeadband/updateLoadBar/loadMessage").GetComponent<Text>().text == "Обновление завершено");
        // The window stays on Updating while the update runs and returns to Configurator once the
        // band reappears with version 9.
        Assert.Equal(WindowOpen.Updating, MenuPanelSwitcher.window);
        // One log named by the band's uid and a space is written under Update_Logs in the data
        // path, and it holds the completion text.
        Assert.Contains("Обновление завершено", File.ReadAllText(Directory.GetFiles(Path.Combine(Application.dataPath, "Update_Logs"), "A1000002 *.txt").Single()));

        Scene.RunUntil(() => HeadbandsAdder.instance.allHeadBands.Any(b => b.uid == 0xA1000002 && b.VERSION == 9));
        Assert.Equal(WindowOpen.Configurator, MenuPanelSwitcher.window);
    }

    [Fact]
    public void ATaggerIsUpdatedToAVersionPickedFromTheServersList()
    {
        Serve(FirmwareFile(7, 2), FirmwareFile(8, 2));
        HeadBand band = StartWithBand();
        Tagger tagger = band.taggers[0];
        HostConsole.Execute("click " + Scene.PathOf(band.bandUI.gameObject));
        Scene.RunUntil(() => HostConsole.Find(Tag) != null);
        HostConsole.Execute("click " + Tag);
        // Waits for the tagger's revision 2 read, matching the revision of the served files.
        Scene.RunUntil(() => tagger.REVISION == 2);

        HostConsole.Execute("click TaggerConfiguration/updateMenuTagger/buttonsContainerGO/pickVersionButton");
        // The list holds one entry per served file; entry [0] is the first file, version 7.
        Scene.RunUntil(() => HostConsole.Find("TaggerConfiguration/updateMenuTagger/versionContainer").transform.childCount == 2);
        HostConsole.Execute("click TaggerConfiguration/updateMenuTagger/versionContainer/firmwareVersionUIPrefab(Clone)[0]/DownloadButton");
        Scene.RunUntil(() => HostConsole.Find("TaggerConfiguration/updateMenuTagger/updateLoadBar/loadMessage").GetComponent<Text>().text == "Обновление завершено");

        HostConsole.Execute("click " + Tag);
        Scene.RunUntil(() => tagger.VERSION == 7);
    }

    [Fact]
    public void AControlPointIsUpdatedToTheServersLastVersionThenToAPickedOne()
    {
        const string menu = "ControlPointConfiguration/updateMenuAdditional/";
        Serve(FirmwareFile(6, 1), FirmwareFile(7, 1));
        Scene.StartConsole();
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => AdditionalAdder.instance.allAdditinalDevices.Count == 1);
        HostConsole.Execute("click AdditionalAdder/container/prefab(Clone)");
        // The point starts at version 3 with enough charge, so the low-battery message is hidden.
        Assert.Equal("3", HostConsole.Find(menu + "infoContainerGO/version/valueText").GetComponent<Text>().text);
        Assert.False(HostConsole.Find(menu + "messageLowBattery").activeSelf);

        HostConsole.Execute("click " + menu + "buttonsContainerGO/updateLastButton");
        // Polls the list until the point reports 7, the last served version; the panel only shows
        // it after the point is clicked again.
        Scene.RunUntil(() => AdditionalAdder.instance.allAdditinalDevices.Any(p => p.VERSION == 7));
        HostConsole.Execute("click AdditionalAdder/container/prefab(Clone)");
        Assert.Equal("7", HostConsole.Find(menu + "infoContainerGO/version/valueText").GetComponent<Text>().text);
        HostConsole.Execute("click " + menu + "buttonsContainerGO/pickVersionButton");
        Scene.RunUntil(() => HostConsole.Find(menu + "versionContainer").transform.childCount == 2);
        HostConsole.Execute("click " + menu + "versionContainer/firmwareVersionUIPrefab(Clone)[0]/DownloadButton");
        // Picking entry [0] moves the point back down to version 6.
        Scene.RunUntil(() => AdditionalAdder.instance.allAdditinalDevices.Any(p => p.VERSION == 6));
    }

    [Fact]
    public void AControlPointOrTaggerWithALowChargeShowsOnlyTheLowBatteryMessageAndNoUpdateButton()
    {
        const string menu = "ControlPointConfiguration/updateMenuAdditional";
        string devices = Path.Combine(Directory.CreateTempSubdirectory("radiobase").FullName, "radiobase.json");
        // Text replacement on the default settings adds charge 2 to the control point with id 100
        // and to tagger C1000002.
        File.WriteAllText(devices, File.ReadAllText(RadioBase.DefaultSettingsPath).Replace("\"id\": 100,", "\"id\": 100, \"charge\": 2,")
            .Replace("\"uid\": \"C1000002\",", "\"uid\": \"C1000002\", \"charge\": 2,"));
        Scene.StartConsole(radiobase: devices);
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => AdditionalAdder.instance.allAdditinalDevices.Count == 1);

        HostConsole.Execute("click AdditionalAdder/container/prefab(Clone)");
        Scene.RunUntil(() => HostConsole.Find(menu + "/messageLowBattery").activeSelf);
        // With a low charge the menu has no Button and no ConstantValueParameter under it, so no
        // update can be started.
        Assert.Empty(HostConsole.Find(menu).GetComponentsInChildren<Button>());
        Assert.Empty(HostConsole.Find(menu).GetComponentsInChildren<ConstantValueParameter>());

        const string taggerMenu = "TaggerConfiguration/updateMenuTagger";
        Scene.RunUntil(() => HeadbandsAdder.instance.allHeadBands.Any(b => b.uid == 0xA1000002 && b.taggers.Count > 0));
        HeadBand band = HeadbandsAdder.instance.allHeadBands.First(b => b.uid == 0xA1000002);
        HostConsole.Execute("click " + Scene.PathOf(band.bandUI.gameObject));
        Scene.RunUntil(() => HostConsole.Find(Tag) != null);
        HostConsole.Execute("click " + Tag);
        Scene.RunUntil(() => band.taggers[0].charge == 2 && HostConsole.Find(taggerMenu + "/messageLowBattery").activeSelf);
        // Three more seconds of polling must leave the message up and the buttons absent.
        EngineLoop.Run(3);
        Assert.True(HostConsole.Find(taggerMenu + "/messageLowBattery").activeSelf);
        Assert.Empty(HostConsole.Find(taggerMenu).GetComponentsInChildren<Button>());
    }

    [Fact]
    public void SelectedHeadbandsAreUpdatedFromTheGridToAVersionPickedFromTheServersList()
    {
        Serve(FirmwareFile(8, 3), FirmwareFile(9, 3));
        HeadBand first = StartWithBand();
        Scene.RunUntil(() => HeadbandsAdder.instance.allHeadBands.Count == 3);
        HostConsole.Execute("rclick OptionsSwitcher");
        // Grid rows are indexed by each band's position in allHeadBands, so the paths follow list
        // order rather than uid.
        string[] rows = new uint[] { 0xA1000002, 0xA1000003 }.Select(uid => "GridComplectSpawner/container/gridComplectPrefab(Clone)["
            + HeadbandsAdder.instance.allHeadBands.FindIndex(b => b.uid == uid) + "]/bandComplect/").ToArray();
        HostConsole.Execute("click " + rows[0] + "button");
        HostConsole.Execute("click " + rows[1] + "button");
        // Selecting rows makes the show-all-versions button appear.
        Scene.RunUntil(() => HostConsole.Find("VersionGridMenu/showAllVersionButton").activeSelf);

        HostConsole.Execute("call VersionGridMenu ShowAllVersions");
        Scene.RunUntil(() => HostConsole.Find("VersionGridMenu/spawnVersionContainer").transform.childCount == 2);
        // Entry [0] is version 8, picked before the update is started.
        HostConsole.Execute("click VersionGridMenu/spawnVersionContainer/firmwareUIPrefab(Clone)[0]/DownloadButton");
        HostConsole.Execute("click VersionGridMenu/UpdateFirmwareGridMenuManager/startUpdateButton");
        Scene.RunUntil(() => HostConsole.Find(rows[0] + "loadBar").GetComponent<ProgressBar>().image.fillAmount > 0.5f);

        // Allows up to 60 seconds for the grid update; band A1000001 was not selected and stays at
        // 5, while the two selected bands reach 8.
        Scene.RunUntil(() => !UpdateFirmwareGridMenuManager.isUpdating, 60);
        Assert.Equal(new[] { 5, 8, 8 }, new uint[] { 0xA1000001, 0xA1000002, 0xA1000003 }.Select(uid => (int)RadioBase.FindHeadband(uid).VERSION));
        // The click makes the console reread the band so its own VERSION shows 8.
        HostConsole.Execute("click " + Scene.PathOf(first.bandUI.gameObject));
        Scene.RunUntil(() => first.VERSION == 8);
    }

    [Fact]
    public void SelectedTaggersAreUpdatedFromTheGridToTheLastVersionOfTheirRevision()
    {
        Serve(FirmwareFile(8, 2), FirmwareFile(9, 3));
        StartWithBand();
        Scene.RunUntil(() => HeadbandsAdder.instance.allHeadBands.Count(b => b.taggers.Count > 0) == 2);
        HostConsole.Execute("rclick OptionsSwitcher");
        string[] rows = new uint[] { 0xA1000001, 0xA1000002 }.Select(uid => "GridComplectSpawner/container/gridComplectPrefab(Clone)["
            + HeadbandsAdder.instance.allHeadBands.FindIndex(b => b.uid == uid) + "]/tagsComplects0/").ToArray();
        // Both rows must show revision 2 before they are selected.
        Scene.RunUntil(() => rows.All(row => HostConsole.Find(row + "revisionText").GetComponent<Text>().text == "2"));
        HostConsole.Execute("click " + rows[0] + "button");
        HostConsole.Execute("click " + rows[1] + "button");
        Scene.RunUntil(() => HostConsole.Find("VersionGridMenu/showAllVersionButton").activeSelf);

        // The served files are version 8 of revision 2 and version 9 of revision 3, and the
        // taggers are revision 2, so their last version is 8; the start button appears once it is
        // chosen.
        HostConsole.Execute("call VersionGridMenu DownloadLastVersion");
        Scene.RunUntil(() => HostConsole.Find("VersionGridMenu/UpdateFirmwareGridMenuManager/startUpdateButton").activeSelf);
        HostConsole.Execute("click VersionGridMenu/UpdateFirmwareGridMenuManager/startUpdateButton");
        Scene.RunUntil(() => HostConsole.Find(rows[0] + "loadBar").GetComponent<ProgressBar>().image.fillAmount > 0.5f);
        Scene.RunUntil(() => !UpdateFirmwareGridMenuManager.isUpdating, 60);
        Assert.Equal(new[] { 8, 8 }, new uint[] { 0xC1000001, 0xC1000002 }.Select(uid => (int)RadioBase.FindTagger(uid).VERSION));
        // After the update the start button is hidden again, and each row's version text then
        // shows 8.
        Assert.False(HostConsole.Find("VersionGridMenu/UpdateFirmwareGridMenuManager/startUpdateButton").activeSelf);
        Scene.RunUntil(() => rows.All(row => HostConsole.Find(row + "versionText").GetComponent<Text>().text == "8"));
    }
}
