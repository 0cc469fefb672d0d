/*
 * An asset made from the Assets menu that gives, for one log type, which parts of a row are shown,
 * where they go, and which sprites and colours they use.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Scroll log Data", menuName = "Scroll log Data", order = 51)]
public class ScrollLogData : ScriptableObject
{
    /// <summary>
    /// Identifies which kind of log entry these layout settings describe.
    /// </summary>
    public LogType type;
    public bool player1Active;
    public bool player2Active;
    public bool controlPointActive;
    public bool controlPointName_Active;
    public bool eventImageActive;
    public bool eventTextActive;
    public Vector2 player1Pos;
    public Vector2 player2Pos;
    public Vector2 controlPointPos;
    public Sprite sprite_1;
    public Vector2 eventImagePos;
    public Vector2 eventImageSize;
    public Vector2 textPos;
    public Vector2 textSize;
    public Color textColor;
    public Color iconColor;

    public Sprite eventImageSprite;
}
