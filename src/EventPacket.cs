/*
 * Decodes a 12-byte device event into fields, and validates a 14-byte frame whose last two bytes
 * hold a checksum. FromCRC yields the 12 data bytes that the constructor expects, and Copy makes a
 * field-by-field duplicate.
 */
using System;


[Serializable]
public class EventPacket {
    public byte playerID;
    public byte eventID;
    public ushort value;
    public ushort numBullet;
    public ushort health;
    public byte life;
    public byte armor;
    public ushort timerCounter;
    public bool isEmpty { get { return eventID >= 130 && eventID <= 140; } }
    public bool isConnectionLost { get { return eventID == 240; } }

    public EventPacket(byte[] pack) {
        // Multi-byte fields are big-endian, so bytes 2 and 3 of 0x01,0x2C give value 300. Any
        // other length leaves every field zero.
        if(pack.Length == 12) {
            playerID = pack[0];
            eventID = pack[1];
            value = (ushort)((pack[2] << 8) | pack[3]);
            numBullet = (ushort)((pack[4] << 8) | pack[5]);
            health = (ushort)((pack[6] << 8) | pack[7]);
            life = pack[8];
            armor = pack[9];
            timerCounter = (ushort)((pack[10] << 8) | pack[11]);
            return;
        }
        playerID = 0;
        eventID = 0;
        value = 0;
        numBullet = 0;
        health = 0;
        life = 0;
        armor = 0;
        timerCounter = 0;
    }

    private EventPacket() {
    }

    public static byte[] FromCRC(byte[] bytes) {
        // The checksum is the plain byte sum of the first 12 bytes, at most 3060, compared with
        // bytes 12-13 read big-endian; a mismatch returns null. The input needs at least 14 bytes.
        ushort CRC = (ushort)((bytes[12] << 8) | bytes[13]);
        ushort sum = 0;
        for (int i = 0; i < 12; i++) {
            sum += bytes[i];
        }
        if (sum == CRC) {
            byte[] data = new byte[12];
            for (int i = 0; i < 12; i++) {
                data[i] = bytes[i];
            }
            return data;
        } else {
            return null;
        }
    }

    public EventPacket Copy() {
        return new EventPacket() {
            playerID = this.playerID,
            eventID = this.eventID,
            value = this.value,
            numBullet = this.numBullet,
            health = this.health,
            life = this.life,
            armor = this.armor,
            timerCounter = this.timerCounter
        };
    }
}
