/// <summary>
/// Club player list: one card per player; clicking a card picks the player.
/// </summary>
public class PlayerDRADELORSpawner : ClubCardSpawner<PlayerDRADELOR>
{
    public void AddPlayerDRADELOR(PlayerDRADELOR player) => Add(player);

    public void DeletePlayerDRADELOR(PlayerDRADELOR player) => Delete(player);

    public void ClearPlayers() => Clear();

    protected override string NameOf(PlayerDRADELOR player) => player.name;

    protected override void Pick(PlayerDRADELOR player) => ForumClub.PickPlayer(player);
}
