/*
 * Shows one team's entry in the vampires panel: a bat icon and the team's player count, refreshed
 * whenever the team's players change. A team with living players shows in its own colour, a team
 * with players but none alive turns gray, and a team with no players is hidden and removed from
 * the layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class VampireTeamUI : MonoBehaviour
{
    [SerializeField]
    private Image batImage;
    [SerializeField]
    private Text playersCountText;
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private LayoutElement layoutElement;
    private Team currentTeam;

    public void Init(Team team)
    {
        currentTeam = team;
        currentTeam.onPlayersChanged += UpdateUI;
        UpdateUI();
        Recolor(currentTeam.teamColor);
    }

    private void UpdateUI()
    {
        playersCountText.text = currentTeam.players.Count.ToString();

        // A team with a living player is fully visible, takes part in the layout and uses its team
        // colour.
        if (currentTeam.advancedStatistic.HaveAlive)
        {
            canvasGroup.alpha = 1;
            layoutElement.ignoreLayout = false;
            Recolor(currentTeam.teamColor);
        }
        else
        {
            // With no players the entry disappears from both view and layout. With players but
            // none alive, only the colour changes to gray.
            if (currentTeam.players.Count == 0)
            {
                canvasGroup.alpha = 0;
                layoutElement.ignoreLayout = true;
            }
            else
            {
                Recolor(Color.gray);
            }
        }
    }

    private void Recolor(Color32 color)
    {
        batImage.color = color;
        playersCountText.color = color;
    }

    /// <summary>
    /// Drops the team subscription; the null check covers an entry whose Init never ran.
    /// </summary>
    private void OnDestroy()
    {
        if (currentTeam != null)
            currentTeam.onPlayersChanged -= UpdateUI;
    }
}
