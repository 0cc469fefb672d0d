/*
 * Keeps one static instance that hides or shows team panels by index and shows an add-team button
 * whenever at least one panel ends up hidden. Clicking the button reveals the first hidden panel
 * in list order. Indexes are the team indexes AdminMenuManager passes in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamAdminHidder : MonoBehaviour
{
    private static TeamAdminHidder instance;

    [SerializeField]
    private AdditionalTeamAdminUI additionalTeam;

    [SerializeField]
    private Button showTeamAdminButton;

    [SerializeField]
    private List<TeamAdminUI> teams;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }

        instance = this;
    }

    private void Start()
    {
        showTeamAdminButton.onClick.AddListener(AddTeam);
        // Hidden until a later show, hide or check recomputes it.
        showTeamAdminButton.gameObject.SetActive(false);
    }

    private void AddTeam()
    {
        for (int i = 0; i < teams.Count; i++)
        {
            // Only one panel is revealed per click, after which the button state is recomputed.
            if(teams[i].teamHide)
            {
                teams[i].teamHide = false;
                CheckTeams_();
                return;
            }
        }
    }

    public static void HideTeam(int index)
    {
        instance.HideTeam_(index);
    }

    private void HideTeam_(int index)
    {
        // A panel whose team has players refuses to hide, and the following check reads the
        // resulting flag, not the request.
        teams[index].teamHide = true;
        CheckTeams_();
    }

    public static void ShowTeam(int index)
    {
        instance.ShowTeam_(index);
    }

    private void ShowTeam_(int index)
    {
        teams[index].teamHide = false;
        CheckTeams_();
    }

    public static void CheckTeams()
    {
        instance.CheckTeams_();
    }

    private void CheckTeams_()
    {
        bool f = false;

        for (int i = 0; i < teams.Count; i++)
        {
            if (teams[i].teamHide)
            {
                f = true;
                break;
            }
        }

        if (f)
        {
            showTeamAdminButton.gameObject.SetActive(true);
        }
        else
        {
            showTeamAdminButton.gameObject.SetActive(false);
        }
    }

}
