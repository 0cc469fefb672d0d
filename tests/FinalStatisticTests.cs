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
        HostConsole.Execute("click MenuPanelSwitcher/mainConf");
        Scene.RunUntil(() => Gameplay.playersList.Count == 3 && Gameplay.playersList.All(p => p.statsCheck.lastEmptyPacket));
        HostConsole.Execute("click MenuPanelSwitcher/newGame");
        HostConsole.Execute("pick AdminMenuManager/scenarioDropDown 1");
        HostConsole.Execute("type AdminMenuManager/roundTimeUI/minuteField 10");
        HostConsole.Execute("type AdminMenuManager/startDelayUI/secondField 1");
        HostConsole.Execute("call AdminMenuManager/statisticChecker StartGame");
        Scene.RunUntil(() => Gameplay.playersList.Any(p => p.statistic.kills > 0));
        HostConsole.Execute("call GameCycle StopGame");
        Scene.RunUntil(() => GameCycle.gameState == GameState.AfterRound);
        HostConsole.Execute("call GameCycle EndGame");
        Scene.RunUntil(() => RadioBase.Headbands.All(h => h.status == 5));

        HostConsole.Execute("call Gameplay ShowFinalStatistic");
        Assert.Equal(WindowOpen.FinalStatistic, MenuPanelSwitcher.window);
        FinalStatisticMenu menu = HostConsole.Find("FinalStatisticMenu").GetComponent<FinalStatisticMenu>();
        Assert.Equal(3, menu.Players.Count);

        // A player's card as a page of the menu shows it: the first player's kills and score.
        FinalPlayerCard card = new GameObject("card").AddComponent<FinalPlayerCard>();
        card.Show(GameCycle.CurrentGame, true, true);
        Player first = GameCycle.CurrentGame.players[0];
        Assert.Equal(first.statistic.kills.ToString(), HostConsole.Find("card/cardStatistic/frags/value").GetComponent<Text>().text);
        Assert.Equal(first.statistic.score.ToString(), HostConsole.Find("card/cardStatistic/Score/value").GetComponent<Text>().text);
        Assert.False(card.Next());
        Assert.Equal(GameCycle.CurrentGame.players[1].statistic.kills.ToString(), HostConsole.Find("card/cardStatistic/frags/value").GetComponent<Text>().text);

        // The menu's two pages: next reaches the last, back the first again.
        Assert.False(menu.IsCurrentLast());
        menu.NextMenu();
        Assert.True(menu.IsCurrentLast());
        menu.PrevMenu();
        Assert.False(menu.IsCurrentLast());

        HostConsole.Execute("call Canvas/FinalStatisticPDFManager SaveFinalStatistic");
        Scene.RunUntil(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 1
            && !HostConsole.Find("Canvas/FinalStatisticPDFManager/loadingGO").activeSelf);
        Assert.Equal(WindowOpen.FinalStatistic, MenuPanelSwitcher.window);
        string pdf = Directory.GetFiles(folder)[0];
        Assert.StartsWith("%PDF", File.ReadAllText(pdf));
        // A page for each page of the menu.
        Assert.Equal(2, new PdfReader(pdf).NumberOfPages);
    }
}
