using static LowLevel.Translator;

/// <summary>
/// Game-wide headband commands of the admin menu, as their radio commands.
/// </summary>
public enum CommandList
{
    GameStatus = CommandInfo.Respawn,
    SendFriendlyFireSetting = CommandInfo.SET_DefeatFromTheir
}
