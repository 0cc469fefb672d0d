/// <summary>
/// One event read from a device: the packet fields every event class shares. The event classes
/// hide Create with their own version, so a call through an EventLog reference copies only these.
/// </summary>
public class EventLog
{
    public byte playerID;
    public byte eventID;
    public ushort numBullet;
    /// <summary>
    /// Health left after the event; 0 on a hit means the player was killed.
    /// </summary>
    public int health;
    public byte life;
    public byte armor;
    /// <summary>
    /// Seconds since the game started on the device, e.g. 90 for an event at 1:30.
    /// </summary>
    public ushort timerCount;

    public void Create(EventPacket packet)
    {
        playerID = packet.playerID;
        eventID = packet.eventID;
        numBullet = packet.numBullet;
        health = packet.health;
        life = packet.life;
        armor = packet.armor;
        timerCount = packet.timerCounter;
    }
}
