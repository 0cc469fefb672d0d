using System;

/// <summary>
/// The radio model of a control point; the four-slot arrays hold one value per team colour (red,
/// blue, yellow, green).
/// </summary>
public class ControlPoint : AdditionalDevice
{
    public int team;
    public byte scenario = 1;
    public byte hitMode;
    public int[] hits = new int[4];
    public int[] hold_time_min = new int[4];
    public int[] hold_time_sec = new int[4];
    public int period_radiation_min;
    public int period_radiation_sec;
    public int period_radiation_val;
    public int f_friendly_fire;
    public int immunity;
    public int bright_led;
    public int powershot;

    public ControlPointGame gamePoint;

    public Action<bool> onUpdate;

    public bool HaveHitMode => m_config != null && m_config.Length == 26;

    /// <summary>
    /// 26 bytes: [0] 0x96, [1] id, [2] VERSION, [3] REVISION, [4] team, [5] scenario, [6..9] hits,
    /// [10..13] hold minutes, [14..17] hold seconds, [18..20] radiation minutes, seconds and
    /// damage, [21] friendly fire, [22] immunity, [23] bright LED, [24] power shot, [25] hit mode
    /// (low 4 bits) and charge (high 4 bits). Older firmware sends the first 22 bytes, without
    /// charge.
    /// </summary>
    public override byte[] config
    {
        set
        {
            m_config = value;
            id = value[1];
            VERSION = value[2];
            REVISION = value[3];
            team = value[4];
            scenario = value[5];
            for (int i = 0; i < 4; i++)
            {
                hits[i] = value[6 + i];
                hold_time_min[i] = value[10 + i];
                hold_time_sec[i] = value[14 + i];
            }
            period_radiation_min = value[18];
            period_radiation_sec = value[19];
            period_radiation_val = value[20];
            f_friendly_fire = value[21];
            if (HaveHitMode)
            {
                immunity = value[22];
                bright_led = value[23];
                powershot = value[24];
                hitMode = (byte)(value[25] & 0x0F);
                charge = value[25] >> 4;
            }
        }
    }
}
