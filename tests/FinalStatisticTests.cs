using System.IO;
using System.IO.Ports;
using System.Linq;
using iTextSharp.text.pdf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FinalStatisticTests
{
    [Fact]
    public void AnEndedGameShowsItsStatisticsAndExportsThemToPdf()
    {
        // The PDF folder is next to the data folder.
        string folder = Path.Combine(Directory.CreateTempSubdirectory("console-test").FullName, "Games_PDF");
        Scene.StartConsole(Path.Combine(Directory.GetParent(folder).FullName, "Data"));
        Scene.PlayTeamGame();

        HostConsole.Execute("call Gameplay ShowFinalStatistic");
        Assert.Equal(WindowOpen.FinalStatistic, MenuPanelSwitcher.window);
        FinalStatisticMenu menu = HostConsole.Find("FinalStatisticMenu").GetComponent<FinalStatisticMenu>();
        Assert.Equal(3, menu.Players.Count);

        // The pages: a card for each player (the first player's kills and score first), the summary table with a row
        // for each team and player, then a hexagon for each player; back again to the first.
        Player first = GameCycle.CurrentGame.players[0];
        Assert.Equal(first.statistic.kills.ToString(), HostConsole.Find("FinalStatisticMenu/menues0/cardStatistic/frags/value").GetComponent<Text>().text);
        Assert.Equal(first.statistic.score.ToString(), HostConsole.Find("FinalStatisticMenu/menues0/cardStatistic/Score/value").GetComponent<Text>().text);
        menu.NextMenu();
        Assert.Equal(GameCycle.CurrentGame.players[1].statistic.kills.ToString(), HostConsole.Find("FinalStatisticMenu/menues0/cardStatistic/frags/value").GetComponent<Text>().text);
        menu.NextMenu();
        menu.NextMenu();
        Assert.False(HostConsole.Find("FinalStatisticMenu/menues0").activeSelf);
        Assert.Equal(5, HostConsole.Find("FinalStatisticMenu/menues1/container").transform.childCount);
        menu.NextMenu();
        Assert.True(HostConsole.Find("FinalStatisticMenu/menues2").activeSelf);
        // With no control points the second axis falls back to damage per round, the most reaching the edge.
        Slider damage = HostConsole.Find("FinalStatisticMenu/menues2/hexagonStatistic/slidersPlayer1").GetComponent<Slider>();
        float most = damage.value;
        menu.NextMenu();
        most = Mathf.Max(most, damage.value);
        menu.NextMenu();
        Assert.Equal(1f, Mathf.Max(most, damage.value));
        Assert.True(menu.IsCurrentLast());
        for (int i = 0; i < 6; i++)
        {
            menu.PrevMenu();
        }
        Assert.True(HostConsole.Find("FinalStatisticMenu/menues0").activeSelf);
        Assert.False(HostConsole.Find("FinalStatisticMenu/prevButton").GetComponent<Button>().interactable);

        HostConsole.Execute("call Canvas/FinalStatisticPDFManager SaveFinalStatistic");
        Scene.RunUntil(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 1
            && !HostConsole.Find("Canvas/FinalStatisticPDFManager/loadingGO").activeSelf);
        Assert.Equal(WindowOpen.FinalStatistic, MenuPanelSwitcher.window);
        string pdf = Directory.GetFiles(folder)[0];
        Assert.StartsWith("%PDF", File.ReadAllText(pdf));
        // A page for each page of the menu.
        Assert.Equal(7, new PdfReader(pdf).NumberOfPages);
    }
}
