/// <summary>
/// Headband type from its configuration: a player's headband or a slave of a master headband.
/// </summary>
public enum TypeTagger
{
    Player = 1,
    MasterSlave = 30
}
