using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Club team list: keeps the teams and one card per team under the container; clicking a card
/// picks the team.
/// </summary>
public class TeamDRADELORSpawner : MonoBehaviour
{
    [SerializeField]
    private Button teamCardPrefab;
    [SerializeField]
    private Transform container;

    private List<TeamDRADELOR> teams = new List<TeamDRADELOR>();
    private List<Button> cards = new List<Button>();

    public void AddTeamDRADELOR(TeamDRADELOR team)
    {
        Button card = Instantiate(teamCardPrefab, container);
        card.onClick.AddListener(() => ForumClub.PickTeam(team));
        teams.Add(team);
        cards.Add(card);
        SetName(card, team.name);
    }

    public void DeleteTeamDRADELOR(TeamDRADELOR team)
    {
        int index = teams.IndexOf(team);
        if (index < 0)
            return;
        Destroy(cards[index].gameObject);
        teams.RemoveAt(index);
        cards.RemoveAt(index);
    }

    public void ClearTeams()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            Destroy(cards[i].gameObject);
        }
        teams.Clear();
        cards.Clear();
    }

    /// <summary>
    /// Returns null when no team has this id.
    /// </summary>
    public TeamDRADELOR GetTeam(int id)
    {
        for (int i = 0; i < teams.Count; i++)
        {
            if (teams[i].idteam == id)
            {
                return teams[i];
            }
        }
        return null;
    }

    private void Update()
    {
        // An edited name is changed on the team itself, so the cards follow it here.
        for (int i = 0; i < cards.Count; i++)
        {
            SetName(cards[i], teams[i].name);
        }
    }

    /// <summary>
    /// The card's label, and its object name, show the team name.
    /// </summary>
    private static void SetName(Button card, string name)
    {
        if (name == null || card.gameObject.name == name)
            return;
        card.gameObject.name = name;
        Text label = card.GetComponentInChildren<Text>();
        if (label != null)
        {
            label.text = name;
        }
    }
}
