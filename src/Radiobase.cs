using System;
using System.IO.Ports;

/// <summary>
/// The radio base the console talks through.
/// </summary>
public class Radiobase
{
    public int revision;
    public int version;
    public uint uid;
    public string name = "";
    public byte frequency;
    public SerialPort serialPort;

    public Action onUpdate;

    /// <summary>
    /// A base of version 0 cannot change its channel.
    /// </summary>
    public bool HaveFrequency => version != 0;

    /// <summary>
    /// The 8-byte info reply: [0] revision, [1] version, [2..5] uid, [6] channel, [7] model number.
    /// </summary>
    public void FillValues(byte[] values)
    {
        revision = values[0];
        version = values[1];
        uid = (uint)((values[2] << 24) | (values[3] << 16) | (values[4] << 8) | values[5]);
        frequency = values[6];
        name = "RB-" + values[7];
        onUpdate?.Invoke();
    }

    public void FillNull()
    {
        revision = 0;
        version = 0;
        uid = 0;
        name = "";
        frequency = 0;
        onUpdate?.Invoke();
    }
}
