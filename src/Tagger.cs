/*
 * Holds one tagger's settings, decoded from the config byte array it is sent, along with links to
 * its headband, preset and UI, and callbacks for listeners. Setting config keeps the raw array and
 * splits its packed nibbles, bit flags and two-byte numbers into the fields. Delete only raises
 * onDelete.
 */
using System;

/// <summary>
/// The radio model of one tagger (gun) linked to a headband.
/// </summary>
public class Tagger : Device
{
    public byte damage;
    public byte shotPower;
    public byte shotColor;
    public byte smartLed;
    public byte vibro;
    public byte weaponType;
    public byte brightLed;
    public byte volume;
    public byte friendlyHit;
    public byte overHeat;
    public byte startReload;
    public byte autoReload;
    public byte realisticReload;
    public byte secondHand;
    public byte semi_automatic;
    public byte countSemiShots;
    public byte reloadTime;
    public byte clipsCount;
    public byte bulletCount;
    public byte breakdownTime;
    public byte disconnectTime;
    public byte hitSensor;
    public ushort maxTemperature;
    public ushort minTemperature;
    public ushort fireRate;

    public HeadBand currentBand;
    public PresetConfiguration preset;
    public TaggerUI tagerUI;

    public Action onUpdate;
    public Action onDelete;
    public Action<bool> selectConfig;
    public Action<Tagger> updateConfigurator;

    /// <summary>
    /// 24 bytes: [0] 17, [1..15] the tagger full-config packing of SET_TaggerConfig, [16] VERSION,
    /// [17] REVISION, [18] charge. Older firmware sends 17 bytes, without REVISION and charge.
    /// </summary>
    public override byte[] config
    {
        set
        {
            // The whole array is kept as received, before any field is decoded from it.
            m_config = value;
            // A byte 0x5A here gives damage 5 from the high nibble and shotPower 10 from the low
            // one.
            damage = (byte)(value[1] >> 4);
            shotPower = (byte)(value[1] & 0b00001111);
            shotColor = (byte)(value[2] >> 7);
            // smartLed comes from bits 4-5 and vibro from bits 2-3; bit 6 and bits 0-1 of this
            // byte are not read.
            smartLed = (byte)((value[2] >> 4) & 0b0011);
            vibro = (byte)((value[2] >> 2) & 0b0011);
            weaponType = value[3];
            brightLed = (byte)(value[4] >> 4);
            volume = (byte)(value[4] & 0b00001111);
            // Eight flags share this byte, from hitSensor in bit 7 down to semi_automatic in bit
            // 0, each 0 or 1.
            hitSensor = (byte)((value[5] >> 7) & 0b1);
            friendlyHit = (byte)((value[5] >> 6) & 0b1);
            overHeat = (byte)((value[5] >> 5) & 0b1);
            startReload = (byte)((value[5] >> 4) & 0b1);
            autoReload = (byte)((value[5] >> 3) & 0b1);
            realisticReload = (byte)((value[5] >> 2) & 0b1);
            secondHand = (byte)((value[5] >> 1) & 0b1);
            semi_automatic = (byte)(value[5] & 0b1);
            // Two-byte values come high byte first, so 0x01, 0x2C gives 300.
            maxTemperature = (ushort)((value[6] << 8) | value[7]);
            minTemperature = (ushort)((value[8] << 8) | value[9]);
            countSemiShots = (byte)(value[10] >> 4);
            reloadTime = (byte)(value[10] & 0b00001111);
            clipsCount = value[11];
            bulletCount = value[12];
            breakdownTime = (byte)(value[13] >> 4);
            disconnectTime = (byte)(value[13] & 0b00001111);
            fireRate = (ushort)((value[14] << 8) | value[15]);
            VERSION = value[16];
            // REVISION and charge are read only from arrays of at least 19 bytes; a 17-byte array
            // leaves both at their earlier values, and an array under 17 bytes throws on the reads
            // above.
            if (value.Length > 18)
            {
                REVISION = value[17];
                charge = value[18];
            }
        }
    }

    public void Delete()
    {
        // With no subscriber, nothing happens.
        onDelete?.Invoke();
    }
}
