/*
 * Fills one row of a statistics summary table, either for a single player or as a team totals row,
 * with the background tinted by team color.
 */
using System.Collections.Generic;
using DG.Tweening;
using SRF;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

public class SummaryPlayerUI : MonoBehaviour
{
    /// <summary>
    /// Row background alphas: player rows alternate between the even and odd values, and team rows
    /// use a separate value.
    /// </summary>
    [SerializeField] private float alphaColorEven = 0.1f;
    [SerializeField] private float alphaColorOdd = 0.2f;
    [SerializeField] private float alphaColorTeam;

    [SerializeField] private Image background;

    [SerializeField] private Text username;
    [SerializeField] private Text id;
    [SerializeField] private Text frag;
    [SerializeField] private Text death;
    [SerializeField] private Text hits;
    [SerializeField] private Text injures;
    [SerializeField] private Text damage;
    [SerializeField] private Text damageFrom;
    [SerializeField] private Text accuracy;
    [SerializeField] private Text CP;
    [SerializeField] private Text shotsCount;
    [SerializeField] private Text score;

    public void Fill(Player player, int number)
    {
        // The team index picks the row color, and the alpha alternates by row-number parity; row 3
        // is odd, so it gets alphaColorOdd (0.2 by default).
        Color color = SpawnerSettings.TEAM_COLORS_STATIC[player.team];
        color.a = number % 2 == 0 ? alphaColorEven : alphaColorOdd;

        background.color = color;
        username.text = player.profile.name;
        id.text = player.profile.id.ToString();
        frag.text = player.statistic.kills.ToString();
        death.text = player.statistic.deaths.ToString();
        hits.text = player.statistic.hits.ToString();
        injures.text = player.statistic.injury.ToString();
        damage.text = player.advancedStatistic.damageTo.ToString();
        damageFrom.text = player.advancedStatistic.damageFrom.ToString();
        accuracy.text = player.statistic.accuracy.ToString();
        // The CP column shows cp1 and cp2 together; 2 and 3 show 5.
        CP.text = (player.statistic.cp1 + player.statistic.cp2).ToString();
        shotsCount.text = player.statistic.shots.ToString();
        score.text = player.statistic.score.ToString();
    }

    /// <summary>
    /// Team row: colored by the first player's team, so the list must not be empty. Name and id are
    /// blank, and each column shows the sum over the players.
    /// </summary>
    public void FillTeam(List<Player> players)
    {
        Color color = SpawnerSettings.TEAM_COLORS_STATIC[players[0].team];
        background.color = new Color(color.r, color.g, color.b, alphaColorTeam);
        username.text = "";
        id.text = "";

        // countKills is reused as the running total for every summed column, not only kills.
        int countKills = 0;
        foreach (Player player in players) countKills += player.statistic.kills;
        frag.text = countKills.ToString();

        countKills = 0;
        foreach (Player player in players) countKills += player.statistic.deaths;
        death.text = countKills.ToString();

        countKills = 0;
        foreach (Player player in players) countKills += player.statistic.hits;
        hits.text = countKills.ToString();

        countKills = 0;
        foreach (Player player in players) countKills += player.statistic.injury;
        injures.text = countKills.ToString();

        countKills = 0;
        // Damage totals come from advancedStatistic; the other sums come from statistic.
        foreach (Player player in players) countKills += player.advancedStatistic.damageTo;
        damage.text = countKills.ToString();

        countKills = 0;
        foreach (Player player in players) countKills += player.advancedStatistic.damageFrom;
        damageFrom.text = countKills.ToString();

        // Accuracy is averaged rather than summed, then rounded to 3 decimals; 0.5 and 0.25 give
        // 0.375.
        double med = 0;
        foreach (Player player in players) med += player.statistic.accuracy;
        accuracy.text = (System.Math.Round(med / players.Count, 3)).ToString();

        countKills = 0;
        foreach (Player player in players) countKills += player.statistic.cp1 + player.statistic.cp2;
        CP.text = countKills.ToString();

        countKills = 0;
        foreach (Player player in players) countKills += player.statistic.shots;
        shotsCount.text = countKills.ToString();

        countKills = 0;
        foreach (Player player in players) countKills += player.statistic.score;
        score.text = countKills.ToString();
    }
}
