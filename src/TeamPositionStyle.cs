/*
 * Asset holding one team layout: rect data for four panels in the 2 x 2 grid and two in the 1 x 1
 * layout.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Team_Style", menuName = "ScriptableObjects/StyleMenu", order = 1)]
public class TeamPositionStyle : ScriptableObject {
    public teamPositionStyle teamPositionStyle;
    public bool centerMenu;



    [Header("2 X 2")]
    public RectTransformData[] team2x2 = new RectTransformData[4];

    [Header("1 X 1")]
    public RectTransformData[] team1x1 = new RectTransformData[2];
}
