/*
 * Draws two closed outlines, one through the player's points and one through the points for all
 * players. Each point object's position is converted into the FinderCoord space and written into
 * the line renderers. It also averages the player sliders into a single level value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class HeksStatistic : MonoBehaviour
{
    [SerializeField] List<GameObject> Playerpoints;
    [SerializeField] List<GameObject> AllPoints;
    [SerializeField] Transform FinderCoord;
    [SerializeField] UILineRenderer linePlayerRenderer;
    [SerializeField] UILineRenderer lineAllRenderer;

    [SerializeField] private List<Slider> slidersPlayer;
    [SerializeField] private List<Slider> slidersAll;
    

    public void Fill(Player player)
    {
        FillSliders(player);
        DrawLines();
    }

    void FillSliders(Player player)
    {
    }

    float FillSlider(float max, float min, float value)
    {
        float def = max - min;

        // Maps the value onto 0..1 within the range. A zero range gives NaN or infinity, because
        // float division does not throw.
        return (value - min) / def;
    }

    Player FindMax(Player[] players, System.Comparison<Player> comparison)
    {
        // The array is sorted in place, so the maximum is its last element and the minimum its
        // first; both helpers throw on an empty array.
        System.Array.Sort(players, comparison);
        return players[players.Length - 1];
    }

    Player FindMin(Player[] players, System.Comparison<Player> comparison)
    {
        System.Array.Sort(players, comparison);
        return players[0];
    }

    void DrawLines()
    {
        int i = 0;
        foreach (var item in Playerpoints)
        {
            DrawLine(linePlayerRenderer, item, i);
            i++;
        }

        // The first point is written again at index Count so the outline closes, which means each
        // renderer's Points array must hold Count + 1 entries.
        DrawLine(linePlayerRenderer, Playerpoints[0], i);

        i = 0;
        foreach (var item in AllPoints)
        {
            DrawLine(lineAllRenderer, item, i);
            i++;
        }

        DrawLine(lineAllRenderer, AllPoints[0], i);

    }

    void DrawLine(UILineRenderer lineRenderer, GameObject point, int index)
    {
        // SetParent keeps the world position by default, so localPosition then reads the point in
        // FinderCoord's space before the original parent is restored.
        Transform parent = point.transform.parent;
        point.transform.SetParent(FinderCoord);
        var pos = point.transform.localPosition;        
        point.transform.SetParent(parent);
        lineRenderer.Points[index] = pos;
    }

    public float GetLevelPlaying()
    {
        float result = 0;
        foreach (var item in slidersPlayer)
        {
            result += item.value;
        }
        // With no sliders this computes 0 divided by 0 and returns NaN.
        result = result / slidersPlayer.Count;

        return result;
    }
}
