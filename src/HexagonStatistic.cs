/*
 * Draws a six-axis hexagon chart that compares one player with the average of all players. Fill
 * sets two groups of six sliders to values scaled between the lowest and highest figure among the
 * players: one group for the all-player average and one for the chosen player. DrawLines then
 * reads the positions of two lists of point objects and writes them as closed outlines into two UI
 * line renderers. The two video methods set the sliders to zero or to random values instead.
 * GetLevelPlaying averages the player's sliders into a single number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class HexagonStatistic : MonoBehaviour
{
    /// <summary>
    /// Playerpoints and AllPoints are read in order as the outline vertices; each line renderer's
    /// Points array needs room for one more entry than its list, which is used to close the shape.
    /// </summary>
    [SerializeField] List<GameObject> Playerpoints;
    [SerializeField] List<GameObject> AllPoints;

    /// <summary>
    /// Point positions are measured in this transform's local space.
    /// </summary>
    [SerializeField] Transform FinderCoord;

    [SerializeField] UILineRenderer linePlayerRenderer;
    [SerializeField] UILineRenderer lineAllRenderer;

    [SerializeField] List<Slider> slidersPlayer;
    [SerializeField] List<Slider> slidersAll;

    /// <summary>
    /// Indexed by team number in Fill and at index 0 in the video methods.
    /// </summary>
    [SerializeField] List<Color> colorsAllPlayers;
    [SerializeField] Color32 colorVideo;

    public void Animate_for_video_start()
    {
        RecolorLines(linePlayerRenderer, colorVideo);
        RecolorLines(lineAllRenderer, colorsAllPlayers[0]);
        for (int i = 0; i < slidersAll.Count; i++)
        {
            slidersAll[i].value = 0;            
        }
        for (int i = 0; i < slidersPlayer.Count; i++)
        {
            slidersPlayer[i].value = 0;
        }

        DrawLines();
    }

    public void Animate_for_video()
    {
        RecolorLines(linePlayerRenderer, colorVideo);
        RecolorLines(lineAllRenderer, colorsAllPlayers[0]);
        for (int i = 0; i < slidersAll.Count; i++)
        {
            slidersAll[i].value = UnityEngine.Random.RandomRange(0, 1f);
        }
        for (int i = 0; i < slidersPlayer.Count; i++)
        {
            slidersPlayer[i].value = UnityEngine.Random.RandomRange(0, 1f);
        }

        DrawLines();
    }


    public void Fill(Player player, Player[] players)
    {
        RecolorLines(linePlayerRenderer, player.teamColor);
        // The average outline takes the color for the player's team from colorsAllPlayers, so the
        // list needs an entry for every team number in use.
        RecolorLines(lineAllRenderer, colorsAllPlayers[player.team]);

        // FindMax and FindMin sort the array they receive, so the players are copied into a new
        // array to leave the caller's order untouched; the Player objects themselves are shared.
        Player[] allPlayers = new Player[players.Length];
        for (int i = 0; i < players.Length; i++)
        {
            allPlayers[i] = players[i];
        }

        FillSliders(player, allPlayers);

        DrawLines();
    }

    private void FillSliders(Player player, Player[] allPlayers)
    {
        // The K/D extremes compare kills divided by deaths as floats; each Find call re-sorts
        // allPlayers with its own comparison.
        Player maxKD = FindMax(allPlayers, (a, b) => ((float)a.statistic.kills / a.statistic.deaths).CompareTo((float)b.statistic.kills / b.statistic.deaths));
        Player minKD = FindMin(allPlayers, (a, b) => ((float)a.statistic.kills / a.statistic.deaths).CompareTo((float)b.statistic.kills / b.statistic.deaths));

        foreach (var item in allPlayers)
        {
            if (item.advancedStatistic.countRounds == 0)
                item.advancedStatistic.countRounds = 1;
        }

        Player maxDmg = FindMax(allPlayers, (a, b) => (a.advancedStatistic.damageTo / a.advancedStatistic.countRounds).CompareTo(b.advancedStatistic.damageTo / b.advancedStatistic.countRounds));
        Player minDmg = FindMin(allPlayers, (a, b) => (a.advancedStatistic.damageTo / a.advancedStatistic.countRounds).CompareTo(b.advancedStatistic.damageTo / b.advancedStatistic.countRounds));

        // Each axis keeps only its minimum and maximum, which FillSlider uses as the range.
        float maxDEF = FindMax(allPlayers, (a, b) => a.advancedStatistic.effectivityPOIDefend.CompareTo(b.advancedStatistic.effectivityPOIDefend)).advancedStatistic.effectivityPOIDefend;
        float minDEF = FindMin(allPlayers, (a, b) => a.advancedStatistic.effectivityPOIDefend.CompareTo(b.advancedStatistic.effectivityPOIDefend)).advancedStatistic.effectivityPOIDefend;
        float maxAcc = (float)FindMax(allPlayers, (a, b) => a.statistic.accuracy.CompareTo(b.statistic.accuracy)).statistic.accuracy;
        float minAcc = (float)FindMin(allPlayers, (a, b) => a.statistic.accuracy.CompareTo(b.statistic.accuracy)).statistic.accuracy;
        float maxShot = FindMax(allPlayers, (a, b) => a.statistic.shots.CompareTo(b.statistic.shots)).statistic.shots;
        float minShot = FindMin(allPlayers, (a, b) => a.statistic.shots.CompareTo(b.statistic.shots)).statistic.shots;
        float maxATK = FindMax(allPlayers, (a, b) => a.advancedStatistic.effectivityPOIAttack.CompareTo(b.advancedStatistic.effectivityPOIAttack)).advancedStatistic.effectivityPOIAttack;
        float minATK = FindMin(allPlayers, (a, b) => a.advancedStatistic.effectivityPOIAttack.CompareTo(b.advancedStatistic.effectivityPOIAttack)).advancedStatistic.effectivityPOIAttack;
        float maxKil = FindMax(allPlayers, (a, b) => a.statistic.kills.CompareTo(b.statistic.kills)).statistic.kills;
        float minKil = FindMin(allPlayers, (a, b) => a.statistic.kills.CompareTo(b.statistic.kills)).statistic.kills;
        float maxDth = FindMax(allPlayers, (a, b) => a.statistic.deaths.CompareTo(b.statistic.deaths)).statistic.deaths;
        float minDth = FindMin(allPlayers, (a, b) => a.statistic.deaths.CompareTo(b.statistic.deaths)).statistic.deaths;

        // Sums over all players, divided by the player count below to give the averages for the
        // all-player outline.
        float avgDEF = 0;
        float avgATK = 0;
        float avgAcc = 0;
        float avgShot = 0;
        float avgKil = 0;
        float avgDth = 0;
        float avgK_D = 0;
        float avgDmg = 0;

        foreach (var item in allPlayers)
        {
            avgDEF += item.advancedStatistic.effectivityPOIDefend;
            avgATK += item.advancedStatistic.effectivityPOIAttack;
            avgAcc += (float)item.statistic.accuracy;
            avgShot += item.statistic.shots;
            avgKil += item.statistic.kills;
            avgDth += item.statistic.deaths;

            // Players with no deaths add nothing to the K/D sum but still count in the divisor.
            if (item.statistic.deaths != 0)
                avgK_D += item.statistic.kills / item.statistic.deaths;

            if (item.advancedStatistic.countRounds == 0)
                item.advancedStatistic.countRounds++;

            avgDmg += item.advancedStatistic.damageTo / item.advancedStatistic.countRounds;
        }

        avgDEF /= allPlayers.Length;
        avgATK /= allPlayers.Length;
        avgAcc /= allPlayers.Length;
        avgShot /= allPlayers.Length;
        avgKil /= allPlayers.Length;
        avgDth /= allPlayers.Length;
        avgK_D /= allPlayers.Length;
        avgDmg /= allPlayers.Length;

        // Axis 0 shows defence effectiveness but falls back to K/D when the average attack
        // effectiveness is 0; axis 1 shows attack effectiveness but falls back to damage per round
        // when the average defence effectiveness is 0.
        if (avgATK == 0)
        {
            slidersAll[0].value = FillSlider((float)maxKD.statistic.kills / maxKD.statistic.deaths, (float)minKD.statistic.kills / minKD.statistic.deaths, avgK_D);
        }
        else
        {
            slidersAll[0].value = FillSlider(maxDEF, minDEF, avgDEF);
        }
        if (avgDEF == 0)
        {
            slidersAll[1].value = FillSlider(maxDmg.advancedStatistic.damageTo / maxDmg.advancedStatistic.countRounds, minDmg.advancedStatistic.damageTo / minDmg.advancedStatistic.countRounds, avgDmg);
        }
        else
        {
            slidersAll[1].value = FillSlider(maxATK, minATK, avgATK);
        }
        slidersAll[2].value = FillSlider(maxAcc, minAcc, avgAcc);
        slidersAll[3].value = FillSlider(maxShot, minShot, avgShot);
        slidersAll[4].value = FillSlider(maxKil, minKil, avgKil);
        // The deaths axis is inverted, so fewer deaths give a larger value: with max 8, min 2 and
        // average 4, FillSlider gives 2 / 6 ≈ 0.33 and the slider gets 0.67.
        slidersAll[5].value = 1 - FillSlider(maxDth, minDth, avgDth);

        // On a fallback axis the player's slider shows the player's own K/D or damage per round.
        if (avgATK != 0)
            slidersPlayer[0].value = FillSlider(maxDEF, minDEF, player.advancedStatistic.effectivityPOIDefend);
        else
            slidersPlayer[0].value = FillSlider((float)maxKD.statistic.kills / maxKD.statistic.deaths, (float)minKD.statistic.kills / minKD.statistic.deaths, player.statistic.deaths != 0 ? (float)player.statistic.kills / player.statistic.deaths : 0);
        // The same conditions as for slidersAll decide each axis, so both outlines measure the
        // same quantity at each corner.
        if (avgDEF != 0)
            slidersPlayer[1].value = FillSlider(maxATK, minATK, player.advancedStatistic.effectivityPOIAttack);
        else
            slidersPlayer[1].value = FillSlider(maxDmg.advancedStatistic.damageTo / maxDmg.advancedStatistic.countRounds, minDmg.advancedStatistic.damageTo / minDmg.advancedStatistic.countRounds, player.advancedStatistic.damageTo / player.advancedStatistic.countRounds);
        slidersPlayer[2].value = FillSlider(maxAcc, minAcc, (float)player.statistic.accuracy);
        slidersPlayer[3].value = FillSlider(maxShot, minShot, player.statistic.shots);
        slidersPlayer[4].value = FillSlider(maxKil, minKil, player.statistic.kills);
        slidersPlayer[5].value = 1 - FillSlider(maxDth, minDth, player.statistic.deaths);
    }

    /// <summary>
    /// Maps value linearly onto the min–max range: max 10, min 2 and value 6 give (6 - 2) / 8 =
    /// 0.5. Equal max and min give 0, and values outside the range are not clamped here.
    /// </summary>
    private float FillSlider(float max, float min, float value)
    {
        float dif = max - min;
        if (dif == 0)
            return 0;
        float result = value - min;
        result /= dif;

        return result;
    }

    /// <summary>
    /// Sorts players in place in ascending order by the comparison and returns the last element, so
    /// the array's order changes with every call.
    /// </summary>
    private Player FindMax(Player[] players, Comparison<Player> comparison)
    {
        Array.Sort(players, comparison);

        return players[players.Length - 1];
    }

    /// <summary>
    /// Uses the same in-place sort and returns the first element.
    /// </summary>
    private Player FindMin(Player[] players, Comparison<Player> comparison)
    {
        Array.Sort(players, comparison);

        return players[0];
    }

    [ContextMenu("DrawLines")]
    public void DrawLines()
    {
        // Writes point i to vertex i; after the loop i equals the point count, and the first point
        // is written there again to close the outline: six points fill vertices 0 to 5, and vertex
        // 6 repeats point 0.
        int i = 0;
        foreach (var item in Playerpoints)
        {
            DrawLine(linePlayerRenderer, item, i);
            i++;
        }

        DrawLine(linePlayerRenderer, Playerpoints[0], i);

        i = 0;
        foreach (var item in AllPoints)
        {
            DrawLine(lineAllRenderer, item, i);
            i++;
        }

        DrawLine(lineAllRenderer, AllPoints[0], i);

        linePlayerRenderer.UpdateDraw();
        lineAllRenderer.UpdateDraw();
    }

    private void DrawLine(UILineRenderer lineRenderer, GameObject point, int index)
    {
        // The point is parented to FinderCoord just long enough to read its localPosition in that
        // space, then returned to its own parent; only x and y are kept.
        Transform defParent = point.transform.parent;

        point.transform.SetParent(FinderCoord);

        Vector3 pos = point.transform.localPosition;

        point.transform.SetParent(defParent);

        lineRenderer.Points[index] = new Vector2(pos.x, pos.y);
    }

    /// <summary>
    /// Mean of the player's slider values: six sliders summing to 3 give 0.5.
    /// </summary>
    public float GetLevelPlaying()
    {
        float result = 0;
        foreach (var item in slidersPlayer)
        {
            result += item.value;
        }
        result /= slidersPlayer.Count;

        return result;
    }

    private void RecolorLines(UILineRenderer uILineRenderer, Color color)
    {
        uILineRenderer.color = color;
    }
}
