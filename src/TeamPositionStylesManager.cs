/*
 * Lays out the team panels using the selected TeamPositionStyle. The layout runs on every
 * selectedStyle assignment and on every Team.onPlayersSwitch event. With fewer than three
 * non-empty teams, only those teams are shown, in 1 x 1 slots; with three or more, every panel is
 * shown in its 2 x 2 slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamPositionStylesManager : MonoBehaviour {
    [SerializeField] private List<TeamPositionStyle> styles;
    [SerializeField] private List<GameTeamMenuUI> teams;

    public System.Action onPlayersUpdate;

    private TeamPositionStyle _selectedStyle;
    public teamPositionStyle selectedStyle {
        get { return _selectedStyle.teamPositionStyle; }
        set {
            // GetStyle returns null for an unknown style, and the layout then falls back to
            // styles[0].
            _selectedStyle = GetStyle(value); CheckTeamPositionStyle();
        }
    }
    #region Construct
    private void Start() {
        Team.onPlayersSwitch += CheckTeamPositionStyle;
        // Assigning the first style runs the initial layout through the setter, so styles must
        // hold at least one entry.
        selectedStyle = styles[0].teamPositionStyle;
    }
    #endregion
    #region Functional
    public TeamPositionStyle GetStyle(teamPositionStyle teamStyle) {
        for (int i = 0; i < styles.Count; i++) {
            if (teamStyle == styles[i].teamPositionStyle) { return styles[i]; }
        }

        Debug.LogError(string.Format("Have no style for {0}", teamStyle));
        return null;
    }

    public void CheckTeamPositionStyle() {
        int countTeam = 0;
        for (int i = 0; i < teams.Count; i++) {
            if (Gameplay.teams[i].players.Count > 0) {
                countTeam++;
            }
        }

        if (countTeam < 3) {
            // Slots fill in panel order. If only teams 0 and 2 have players, team 0 takes
            // team1x1[0], team 2 takes team1x1[1], and panels 1 and 3 are hidden.
            byte index = 0;
            for (int i = 0; i < teams.Count; i++) {
                if (Gameplay.teams[i].players.Count > 0) {
                    teams[i].gameObject.SetActive(true);
                    (_selectedStyle ?? styles[0]).team1x1[index].PushToTransform(teams[i].rectTransform);
                    index++;
                } else {
                    teams[i].gameObject.SetActive(false);
                }
            }
            return;

        } else {
            for (int i = 0; i < teams.Count; i++) {
                teams[i].gameObject.SetActive(true);
                (_selectedStyle ?? styles[0]).team2x2[i].PushToTransform(teams[i].rectTransform);
            }
        }
    }

    #endregion
}
