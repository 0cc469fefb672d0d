/// <summary>
/// Turns one recorded game packet into an export event, or into null when the packet has no use in
/// the export. The time is the game's start in Unix seconds plus the packet's timerCounter, so a
/// start of 1,000,000 with timerCounter 90 gives dtevent 1,000,090. Both revive and player_Start
/// become REVIVE. Every other packet is a hit whose kind depends on the target's remaining health.
/// </summary>
public static class EventConverter
{
    public static GameToExport.Event Convert(EventPacket packet)
    {
        GameToExport.Event ret = new GameToExport.Event();
        ret.idplayer = packet.playerID;
        ret.idkiller = 0;
        ret.damage = 0;
        ret.value1 = packet.value;

        int timeOfStart = (int)new System.DateTimeOffset(GameCycle.CurrentGame.info.StartGameTime).ToUnixTimeSeconds();

        ret.dtevent = timeOfStart + packet.timerCounter;


        switch ((Events)packet.eventID)
        {
            case Events.revive:
                ret.type = (int)GameToExport.EventType.REVIVE;
                break;
            case Events.player_Start:
                ret.type = (int)GameToExport.EventType.REVIVE;
                break;
            default:
                // An eventID from 1 to 126 is read as the shooter's id and value as the damage. A
                // health of 0 makes it a KILL, and any other health makes it DAMAGE. Ids outside
                // that range return null, and callers must skip those.
                if (packet.eventID > 0 && packet.eventID < 127)
                {
                    ret.idkiller = packet.eventID;
                    ret.damage = packet.value;

                    if (packet.health == 0)
                    {
                        ret.type = (int)GameToExport.EventType.KILL;
                    }
                    else
                    {
                        ret.type = (int)GameToExport.EventType.DAMAGE;
                    }
                }
                else
                {
                    // nosense event
                    ret = null;
                }
                break;
        }

        return ret;
    }
}
