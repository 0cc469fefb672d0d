/// <summary>
/// Plain structs that each wrap one payload for a scroll-list entry: a player pick, a player, a
/// team, a game log line with its display data, or a server error log. The file also declares a
/// Hide/Show interface and an int value-changed delegate.
/// </summary>
public struct DefaultDRADELORPlayerPickData
{
    public PlayerDRADELOR playerDRADELOR;
}

public struct DefaultPlayerDRADELORData
{
    public PlayerDRADELOR playerDRADELOR;
}

public struct DefaultScrollLogData
{
    public GameLogData gameLog;
    public ScrollLogData typeData;
}

public struct DefaultTeamDRADELORData
{
    public TeamDRADELOR teamDRADELOR;
}

public interface IRightClickSwitcher
{
    void Hide();
    void Show();
}

namespace Log_Error
{
    public struct DefaultScrollLogErrorData
    {
        public ErrorLogServer data;
    }
}

namespace Parameters
{
    public delegate void OnValueChanged(int value);
}
