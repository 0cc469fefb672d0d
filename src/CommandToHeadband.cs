using static LowLevel.Translator;

/// <summary>
/// Headband commands of the player actions, as their radio commands.
/// </summary>
public enum CommandToHeadband
{
    GamePlay_Respawn = CommandInfo.Respawn,
    Indicate = CommandInfo.Indicate,
    ClearStatistic = CommandInfo.Statistic_Reset
}
