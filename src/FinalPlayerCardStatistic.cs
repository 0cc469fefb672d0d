/*
 * Writes a player's raw statistics into the score labels of the player card.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalPlayerCardStatistic : MonoBehaviour
{
	[SerializeField] private FPCplayerScore achieve;
	[SerializeField] private FPCplayerScore frags;
	[SerializeField] private FPCplayerScore deaths;
	[SerializeField] private FPCplayerScore hits;
	[SerializeField] private FPCplayerScore injureds;
	[SerializeField] private FPCplayerScore accuracy;

	[SerializeField] private FPCplayerScore countShots;
	[SerializeField] private FPCplayerScore CP;
	[SerializeField] private FPCplayerScore Effect;
	[SerializeField] private FPCplayerScore Score;

	public void Fill(Player player)
	{
		frags.SetValue(player.statistic.kills);
		deaths.SetValue(player.statistic.deaths);
		hits.SetValue(player.statistic.hits);
		injureds.SetValue(player.statistic.injury);

		if (player.statistic.shots > 0)
		{
			// Accuracy is hits per shot rounded to two decimals, not a percentage; for example, 7
			// hits over 20 shots shows 0.35. With no shots it shows 0 instead of dividing by zero.
			accuracy.SetValue(System.Math.Round(player.statistic.hits / (float)player.statistic.shots,2));
		}
		else
		{
			accuracy.SetValue(0);
		}

		countShots.SetValue(player.statistic.shots);
		Effect.SetValue(player.statistic.KD);
		Score.SetValue(player.statistic.score);
	}
}
