/*
 * Fills one row of a game list with its number, name and date. Even-numbered rows lower their
 * padding image's alpha by 1, which takes it to zero or below so it draws transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameListContentPiece : MonoBehaviour
{
    [SerializeField] Text gameNumber;
    [SerializeField] Text gameName;
    [SerializeField] Text gameDate;
    [SerializeField] Image padding;

    public void ChangeText(int number, string name, string date)
    {
        gameName.text = name;
        gameNumber.text = System.Convert.ToString(number);
        gameDate.text = date;
        if (number % 2 == 0) { padding.color -= new Color(0, 0, 0, 1); }
    }
}
