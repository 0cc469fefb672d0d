/*
 * Result popup that shows a winner's name on a background tinted with that winner's color. Set
 * accepts a player or a team. With null it shows the draw text and leaves the background color as
 * it was. The type field is only stored here.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class Popup : MonoBehaviour
{
    [SerializeField] Text teamWinnerName;
    [SerializeField] Image teamWinnerBackgroundColor;

    public popUpType type;
    public enum popUpType
    {
        EnemiesKilled,
        killsCount,
        scoreCount,
        timeEnd,
        controlPoint_captured,
        base_destroyed,
        weaponRace,
        zombieMode_zombieWins,
        zombieMode_survivalsWins
    }


    /// <summary>
    /// Задать текст через ссылку
    /// </summary>
    /// <param name="name"></param>
    public void SetText(string name)
    {
        teamWinnerName.text = name;
    }

    /// <summary>
    /// Задать цвет в фоне текста через ссылку
    /// </summary>
    /// <param name="color"></param>
    public void SetTeamColor(Color color)
    {
        // Color.clear means "leave unchanged", so a draw keeps the previous background color.
        if (color != Color.clear)
        {
            teamWinnerBackgroundColor.color = color;
        }
    }


    public void Set(Player player)
    {
        if (player == null)
        {
            SetText("Ничья");
            SetTeamColor(Color.clear);
            return;
        }

        SetText(player.profile.name);
        // The player's team number indexes SpawnerSettings.TEAM_COLORS_STATIC, so it must lie
        // within that array.
        SetTeamColor(SpawnerSettings.TEAM_COLORS_STATIC[player.team]);
    }
    public void Set(Team team)
    {
        if (team == null)
        {
            SetText("Ничья");
            SetTeamColor(Color.clear);
            return;
        }

        SetText(team.name);
        SetTeamColor(team.teamColor);
    }
}
