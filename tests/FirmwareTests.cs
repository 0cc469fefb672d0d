using System.IO;
using System.IO.Ports;
using System.Linq;
using UnityEngine;
using Xunit;

public class FirmwareTests
{
    /// <summary>A firmware file: the header (version, revision), a 300-byte image and the big-endian sum of those bytes.</summary>
    private static string FirmwareFile(byte version, byte revision, int sumOffset = 0)
    {
        byte[] body = new byte[] { version, revision }.Concat(Enumerable.Range(0, 300).Select(i => (byte)(i * 7))).ToArray();
        int sum = body.Sum(b => b) + sumOffset;
        string path = Path.Combine(Directory.CreateTempSubdirectory("firmware").FullName, "firmware.bin");
        File.WriteAllBytes(path, body.Concat(new[] { (byte)(sum >> 8), (byte)sum }).ToArray());
        return path;
    }

    private static HeadBand StartWithBand()
    {
        Scene.StartConsole();
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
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

        ContextMenuManager.instance.Show(band);
        HostConsole.Execute("call ContextMenuManager/contextMenuMain/contextMenuHeadband UpdateHeadband");
        HostConsole.Execute("file " + FirmwareFile(9, 4));
        Scene.RunUntil(() => LoadText() == "Обновление успешно установлено на повязку");
        Assert.True(HostConsole.Find("LoadingUpdatesManager/okButton").activeSelf);
        Assert.True(LoadingUpdatesManager.instance.loadingPanel.image.fillAmount > 0.5f);

        HeadBandConfiguration.instance.SelectHeadband(band);
        Scene.RunUntil(() => band.VERSION == 9 && band.REVISION == 4);

        Tagger tagger = band.taggers[0];
        ContextMenuManager.instance.Show(tagger);
        HostConsole.Execute("call ContextMenuManager/contextMenuMain/contextMenuTagger UpdateTagger");
        HostConsole.Execute("file " + FirmwareFile(6, 2));
        Scene.RunUntil(() => RadioBase.FindTagger(tagger.uid).VERSION == 6);

        TaggerConfiguration.instance.SelectTager(tagger);
        Scene.RunUntil(() => tagger.VERSION == 6 && tagger.REVISION == 2);
    }

    [Fact]
    public void AFileWithAWrongSumIsRefused()
    {
        HeadBand band = StartWithBand();

        ContextMenuManager.instance.Show(band);
        HostConsole.Execute("call ContextMenuManager/contextMenuMain/contextMenuHeadband UpdateHeadband");
        HostConsole.Execute("file " + FirmwareFile(9, 4, 1));
        EngineLoop.RunUntil(() => false, 2f);

        Assert.False(HostConsole.Find("LoadingUpdatesManager/container").activeSelf);
        Assert.Equal(5, RadioBase.FindHeadband(0xA1000002).VERSION);
    }
}
