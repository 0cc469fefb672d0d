/// <summary>
/// Club team list: one card per team; clicking a card picks the team.
/// </summary>
public class TeamDRADELORSpawner : ClubCardSpawner<TeamDRADELOR>
{
    public void AddTeamDRADELOR(TeamDRADELOR team) => Add(team);

    public void DeleteTeamDRADELOR(TeamDRADELOR team) => Delete(team);

    public void ClearTeams() => Clear();

    /// <summary>
    /// Returns null when no team has this id.
    /// </summary>
    public TeamDRADELOR GetTeam(int id) => records.Find(team => team.idteam == id);

    protected override string NameOf(TeamDRADELOR team) => team.name;

    protected override void Pick(TeamDRADELOR team) => ForumClub.PickTeam(team);
}
