/*
 * Fills one row of a scrolling event log. Fill takes layout from logData.typeData (flags,
 * positions, sizes, sprites, icon colour) and content from logData.gameLog (names, teams, text,
 * time). Each of the five sections (player 1, player 2, control point, event icon, event text) is
 * turned on and placed, or turned off. SetBackground gives rows alternating colours by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollLog : MonoBehaviour
{
    [SerializeField] Image background;

    [SerializeField] GameObject player1GO;
    [SerializeField] GameObject player2GO;
    [SerializeField] GameObject eventImageGO;
    [SerializeField] GameObject eventTextGO;
    [SerializeField] GameObject controlPointGO;

    [SerializeField] RectTransform player1Pos;
    [SerializeField] RectTransform player2Pos;
    [SerializeField] RectTransform eventImagePos;
    [SerializeField] RectTransform eventTextPos;
    [SerializeField] RectTransform controlPointPosition;

    [SerializeField] Text player1Name;
    [SerializeField] Text player2Name;
    [SerializeField] Text eventText;
    [SerializeField] Text timeText;
    [SerializeField] Text controlPointName;

    [SerializeField] Image player1Color;
    [SerializeField] Image player2Color;
    [SerializeField] Image eventImage;
    [SerializeField] Image controlPointImage;

    [SerializeField] RawImage player1Avatar;
    [SerializeField] RawImage player2Avatar;

    [SerializeField] Color evenColor;
    [SerializeField] Color oddColor;

    /// <summary>
    /// Every section is set one way or the other on each call, so a reused row keeps nothing from
    /// the entry it showed before; only the time text is written without a flag.
    /// </summary>
    public void Fill(DefaultScrollLogData logData)
    {
        if (logData.typeData.player1Active)
        {
            player1GO.SetActive(true);
            // The Vector2 widens to a Vector3 with z set to 0 when it is assigned to
            // localPosition.
            player1Pos.localPosition = new Vector2(logData.typeData.player1Pos.x, logData.typeData.player1Pos.y);

            player1Name.text = logData.gameLog.player_1_name;

            // Team values 0–3 index TEAM_COLORS_STATIC; for example, 4 or more is logged and drawn
            // gray, so a team of 2 takes the third team colour and a team of 7 turns gray.
            if (logData.gameLog.player_1_team < 4)
                player1Color.color = SpawnerSettings.TEAM_COLORS_STATIC[logData.gameLog.player_1_team];
            else
            {
                Debug.Log($"logData.gameLog.player_1_team = {logData.gameLog.player_1_team}");
                player1Color.color = Color.gray;
            }
        }
        else
            player1GO.SetActive(false);


        if (logData.typeData.player2Active)
        {
            player2GO.SetActive(true);
            player2Pos.localPosition = new Vector2(logData.typeData.player2Pos.x, logData.typeData.player2Pos.y);

            player2Name.text = logData.gameLog.player_2_name;

            if (logData.gameLog.player_2_team < 4)
                player2Color.color = SpawnerSettings.TEAM_COLORS_STATIC[logData.gameLog.player_2_team];
            else
            {
                Debug.Log($"logData.gameLog.player_2_team = {logData.gameLog.player_2_team}");
                player2Color.color = Color.gray;
            }
        }
        else
            player2GO.SetActive(false);


        if (logData.typeData.controlPointActive)
        {
            controlPointGO.SetActive(true);
            controlPointPosition.localPosition = new Vector2(logData.typeData.controlPointPos.x, logData.typeData.controlPointPos.y);

            // The name flag is only checked while the control point is shown; when the control
            // point is hidden, the name goes with it.
            if (logData.typeData.controlPointName_Active)
            {
                controlPointName.gameObject.SetActive(true);
                controlPointName.text = logData.gameLog.controlPoint_name;
            }
            else
                controlPointName.gameObject.SetActive(false);

            // The control point icon comes from the layout data's sprite_1, while its tint follows
            // the owning team.
            controlPointImage.sprite = logData.typeData.sprite_1;

            if (logData.gameLog.controlPoint_team < 4)
                controlPointImage.color = SpawnerSettings.TEAM_COLORS_STATIC[logData.gameLog.controlPoint_team];
            else
            {
                Debug.Log($"logData.gameLog.controlPoint_team = {logData.gameLog.controlPoint_team}");
                controlPointImage.color = Color.gray;
            }
        }
        else
            controlPointGO.gameObject.SetActive(false);


        if (logData.typeData.eventImageActive)
        {
            eventImageGO.SetActive(true);
            eventImage.sprite = logData.typeData.eventImageSprite;

            eventImagePos.localPosition = new Vector2(logData.typeData.eventImagePos.x, logData.typeData.eventImagePos.y);
            // Unlike the other sections, the event icon is resized as well as moved, so every log
            // type sets its own icon dimensions.
            eventImagePos.sizeDelta = new Vector2(logData.typeData.eventImageSize.x, logData.typeData.eventImageSize.y);

            eventImage.color = logData.typeData.iconColor;
        }
        else
            eventImageGO.SetActive(false);


        if (logData.typeData.eventTextActive)
        {
            eventTextGO.SetActive(true);
            eventTextPos.localPosition = new Vector2(logData.typeData.textPos.x, logData.typeData.textPos.y);
            // textSize is written to sizeDelta as is, so its values are absolute width and height,
            // not a change from the current size.
            eventText.rectTransform.sizeDelta = logData.typeData.textSize;
            eventText.text = logData.gameLog.value;
        }
        else
            eventTextGO.SetActive(false);

        timeText.text = logData.gameLog.time;
    }

    public void SetBackground(int index)
    {
        // Parity picks the colour, so rows 0, 2, 4 get evenColor and 1, 3 get oddColor; a negative
        // odd index gives a remainder of -1 and also gets oddColor.
        if (index % 2 == 0)
            background.color = evenColor;
        else
            background.color = oddColor;
    }

}
