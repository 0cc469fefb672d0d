/*
 * Draws a player's effectivity against the average of all players on hexagon diagrams and number
 * labels. Fill recolors the diagrams and labels, resets the shared range, and splits the game time
 * into 12 buckets. It builds the all-player average first, then the player's own sums, widening
 * one min/max range over both bucket sets. It then writes the labels and scales every diagram into
 * that range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EffectiveDiagramm : MonoBehaviour
{
    [SerializeField] private List<HexagonDiagramm> playersDiagramms;
    [SerializeField] private List<HexagonDiagramm> allDiagramms;
    [SerializeField] private List<Color> colorsAllPlayers;
    [SerializeField] private List<Text> numsArray;

    /// <summary>
    /// The range is recomputed on each Fill and scales both diagram sets and the number labels.
    /// </summary>
    [SerializeField] int effectivityMin;
    [SerializeField] int effectivityMax;

    [SerializeField] private int[] effectivityAll;
    [SerializeField] private int[] effectivityPlayer;

    [SerializeField] Color32 colorVideo;

    Game currentGame;

    int currentGameTime = -1;
    int currentGamePlayersCount = -1;
    int currentGameRoundCount = -1;

    /// <summary>
    /// This does not recompute anything, so it redraws from whatever effectivity arrays and range
    /// are currently stored.
    /// </summary>
    public void Animate_for_Video()
    {
        Recolor(playersDiagramms, colorVideo);
        Recolor(allDiagramms, colorsAllPlayers[0]);
        RecolorNums(colorVideo);
        FillNums();
        FillDiagrammsAll();
    }

    public void Fill(Game game, Player player, bool fastShow = false)
    {
        Recolor(playersDiagramms, player.teamColor);
        Recolor(allDiagramms, colorsAllPlayers[player.team]);
        RecolorNums(player.teamColor);
        // The extremes are reset so that the first bucket examined sets both of them.
        effectivityMin = int.MaxValue;
        effectivityMax = int.MinValue;

        currentGame = game;

        // Order matters: the averaged buckets must exist before GetPlayerEffectivity runs, because
        // it folds them into the shared min and max.
        GetAllEffectivity();
        GetPlayerEffectivity(player);

        FillNums();

        FillDiagrammsAll(fastShow);
    }

    void GetPlayerEffectivity(Player player)
    {
        // The end time is cut into 12 equal integer intervals. With EndGameTimeInt 120 each
        // interval is 10, so a sample at time 25 lands in bucket 2 (20 < 25 <= 30). A sample later
        // than 12 intervals matches no bucket and is not counted.
        int interval = currentGame.info.EndGameTimeInt / 12;

        effectivityPlayer = new int[12];

        for (int i = 0; i < player.advancedStatistic.gameEffectivity.Count; i++)
        {
            for (int j = 0; j < effectivityPlayer.Length; j++)
            {
                // Buckets are tried in order and the first one whose upper edge reaches the sample
                // time takes it, so each sample is counted at most once.
                if (player.advancedStatistic.gameEffectivityTime[i] <= (j + 1) * interval)
                {
                    effectivityPlayer[j] += player.advancedStatistic.gameEffectivity[i];
                    break;
                }
            }
        }

        for (int i = 0; i < effectivityPlayer.Length; i++)
        {
            if (effectivityPlayer[i] > effectivityMax)
            {
                effectivityMax = effectivityPlayer[i];
            }

            if (effectivityPlayer[i] < effectivityMin)
            {
                effectivityMin = effectivityPlayer[i];
            }
        }

        for (int i = 0; i < effectivityAll.Length; i++)
        {
            if (effectivityAll[i] > effectivityMax)
            {
                effectivityMax = effectivityAll[i];
            }

            if (effectivityAll[i] < effectivityMin)
            {
                effectivityMin = effectivityAll[i];
            }
        }
    }

    void GetAllEffectivity()
    {
        List<int> allPlayerEffectivity = new List<int>();
        List<uint> allPlayerEffectivityTime = new List<uint>();

        // Values and times from every player are appended in step, so index i of one list matches
        // index i of the other.
        foreach (var item in currentGame.players)
        {
            allPlayerEffectivity.AddRange(item.advancedStatistic.gameEffectivity);
            allPlayerEffectivityTime.AddRange(item.advancedStatistic.gameEffectivityTime);
        }

        int interval = currentGame.info.EndGameTimeInt / 12;

        int[] unitedEffectivity = new int[12];
        int[] count = new int[12];


        for (int i = 0; i < allPlayerEffectivity.Count; i++)
        {
            for (int j = 0; j < unitedEffectivity.Length; j++)
            {
                if (allPlayerEffectivityTime[i] <= (j + 1) * interval)
                {
                    unitedEffectivity[j] += allPlayerEffectivity[i];
                    count[j]++;
                    break;
                }
            }
        }

        effectivityAll = new int[unitedEffectivity.Length];

        for (int i = 0; i < unitedEffectivity.Length; i++)
        {
            // Each bucket sum is divided by the player count, giving a truncated per-player
            // average; for example, a sum of 25 over 4 players gives 6. The game must have at
            // least one player.
            unitedEffectivity[i] = unitedEffectivity[i] / currentGame.players.Count;
            effectivityAll[i] = unitedEffectivity[i];
        }        
    }

    void FillDiagrammsAll(bool fastShow = false)
    {
        for (int i = 0; i < allDiagramms.Count; i++)
        {
            // Diagram i reads bucket i, so neither diagram list may hold more than 12 entries.
            allDiagramms[i].FillDiagramm(GetPercent(effectivityMax, effectivityMin, effectivityAll[i]), fastShow);
        }

        for (int i = 0; i < playersDiagramms.Count; i++)
        {
            playersDiagramms[i].FillDiagramm(GetPercent(effectivityMax, effectivityMin, effectivityPlayer[i]), fastShow);
        }
    }

    void FillNums()
    {
        // Labels are written from last to first, starting at 0 rather than at the minimum and
        // stepping by a truncated share of the range. For example, min 0, max 100 and 5 labels
        // give a step of 20, so the labels read 80, 60, 40, 20, 0 from first to last.
        int interval = (effectivityMax - effectivityMin) / numsArray.Count;
        int value = 0;

        for (int i = numsArray.Count - 1; i >= 0; i--)
        {
            numsArray[i].text = value.ToString();
            value += interval;
        }
    }

    public void FillDiagramsVaues(List<HexagonDiagramm> diagramms, float[] values)
    {
        int count;

        // Only as many diagrams as both the list and the array cover are filled, and extra entries
        // on either side are left alone.
        if (diagramms.Count <= values.Length)
        {
            count = diagramms.Count;
        }
        else
        {
            count = values.Length;
        }
        
        for (int i = 0; i < count; i++)
        {
            diagramms[i].FillDiagramm(values[i]);
        }
    }

    public void Recolor(List<HexagonDiagramm> diagrams, Color color)
    {
        foreach (var item in diagrams)
        {
            item.SetColor(color);
        }
    }

    public void RecolorNums(Color color)
    {
        foreach (var item in numsArray)
        {
            item.color = color;
        }
    }

    /// <summary>
    /// Maps the value onto 0..1 within the range; for example, min 10, max 30 and value 25 give
    /// 0.75. A zero range returns 0 so that a flat chart does not divide by zero.
    /// </summary>
    float GetPercent(float max, float min, float value)
    {
        float def = max - min;

        if (def == 0)
        {
            return 0;
        }

        return (value - min) / def;
    }
}
