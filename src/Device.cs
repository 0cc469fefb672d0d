using System;

/// <summary>
/// One device the radio base reports: built bare from the device list (uid only), filled by its
/// configuration reply.
/// </summary>
public class Device
{
    public uint uid;
    /// <summary>
    /// Player id: the playerID of the device's event packets.
    /// </summary>
    public byte id;
    public byte VERSION;
    public int REVISION;
    public int charge;
    public bool parityBit;

    protected byte[] m_config;

    /// <summary>
    /// Firmware that asks for statistics with the CA prefix and keeps its parity over empty
    /// packets.
    /// </summary>
    public bool isNewStatisticReader => VERSION >= 5 || (REVISION >= 200 && VERSION >= 3);

    public string UID8X => uid.ToString("X8");

    /// <summary>
    /// The configuration reply; its first byte tells the kind: 1 player or 30 slave headband, 0x96
    /// control point.
    /// </summary>
    public virtual byte[] config
    {
        get => m_config;
        set => m_config = value;
    }

    public bool IsControlPoint => m_config != null && m_config.Length > 0 && m_config[0] == 0x96;
}
