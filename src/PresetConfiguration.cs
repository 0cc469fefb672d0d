using System;
using LowLevel;

/// <summary>
/// A settings preset for headbands, taggers and control points, and the radio packets built from
/// it.
/// </summary>
[Serializable]
public class PresetConfiguration
{
    /// <summary>
    /// The device a preset is for, in the order of the preset screen's type dropdown; the headband
    /// goes by two names.
    /// </summary>
    public enum presetType
    {
        main,
        band = main,
        tag,
        additional
    }

    /// <summary>
    /// The preset types as firmware from version 5 numbers them.
    /// </summary>
    public enum HeadbandConfigType_version_2
    {
        fullConfig = 33,
        zombieComplect = 34,
        zombieHeadband = 35
    }

    public static readonly string LOAD_FOLDER = "SaveConfigs";

    /// <summary>
    /// Headband slots: 0 health, 1 life, 2 armor, 3 armor chance, 4–5 auto respawn sec/min, 6–8
    /// regeneration sec/min/value, 9–11 bleeding sec/min/value, 12 LED brightness, 13 start delay,
    /// 14 backlight, 15 unlink after death, 16 indication inversion, 17 friendly fire, 18 vibro, 19
    /// pause delay, 20 max taggers, 21 invulnerability, 22 shock, 23 death signal time, 24 vibro
    /// zonality, 25 restore clips.
    /// </summary>
    public static int[] defaultConfigBand = { 100, 5, 0, 0, 10, 0, 0, 0, 0, 0, 0, 0, 5, 5, 5, 0, 0, 0, 1, 3, 2, 3, 2, 5, 0, 0, 0, 0, 0, 0, 0, 0 };
    /// <summary>
    /// Tagger slots: 0 damage, 1 shot power, 2 shot colour, 3 smart LED, 4 overheat, 5–6 max/min
    /// temperature, 7 LED brightness, 8 breakdown time, 9 disconnect time, 10 fire rate, 11 weapon
    /// type, 12 volume, 13 clips, 14 bullets, 15 vibro, 16 friendly fire, 17 second hand, 18
    /// realistic semi-auto, 19 semi-auto mode (2 and more: shots a burst), 21 start reload, 22 auto
    /// reload, 23 realistic reload, 24 reload time, 25 hit sensor.
    /// </summary>
    public static int[] defaultConfigTag = { 3, 2, 0, 1, 0, 80, 20, 5, 0, 0, 600, 1, 5, 10, 30, 1, 0, 0, 0, 0, 0, 0, 1, 0, 3, 1 };
    /// <summary>
    /// Control-point slots: 0 team, 1 scenario, 2–5 hits, 6–9 hold minutes, 10–13 hold seconds (per
    /// team colour), 14–16 radiation minutes, seconds and damage, 17 friendly fire, 18 immunity, 19
    /// LED brightness, 20 power shot, 21 hit mode.
    /// </summary>
    public static int[] defaultConfigCP = { 0, 1, 10, 10, 10, 10, 1, 1, 1, 1, 0, 0, 0, 0, 0, 10, 1, 0, 0, 5, 1, 0, 0, 0, 0, 0 };

    public long UID;
    public int id;
    public string name = "";
    public string comment = "";
    public string createDate = "";
    public presetType type;
    public bool complectPreset;
    public bool defaultPreset;
    public int[] configBand = (int[])defaultConfigBand.Clone();
    public int[] configTag = (int[])defaultConfigTag.Clone();
    public int[] configAdditionalCP = (int[])defaultConfigCP.Clone();

    [NonSerialized] public Action onInfoChange;

    public string Name
    {
        get => name;
        set => name = value;
    }

    /// <summary>
    /// Saves the preset as its own JSON file, named after its UID.
    /// </summary>
    public void SaveConfig()
    {
        Saver.Saver.Save_New(UID.ToString("X"), LOAD_FOLDER, this, "json");
    }

    public void DeleteConfig()
    {
        Saver.Saver.Delete_New(UID.ToString("X"), LOAD_FOLDER, "json");
    }

    public static Translator.HeadbandConfigType From_version_2_to_version_1(HeadbandConfigType_version_2 type)
    {
        return (Translator.HeadbandConfigType)((int)type - 32);
    }

    /// <summary>
    /// The SET_HeadbandConfig payload: the type byte, then the full config or the zombie-mode
    /// packing (with the first tagger's settings for a kit); null without a headband part.
    /// </summary>
    public byte[] GetPacketHeadband(HeadBand band, Translator.HeadbandConfigType configType)
    {
        if (configBand == null || configBand.Length < 26)
        {
            return null;
        }
        int[] b = configBand;
        byte typeByte = (byte)(band.OldRevision ? (int)configType : (int)configType + 32);
        if (configType == Translator.HeadbandConfigType.fullConfig)
        {
            return new byte[]
            {
                typeByte, (byte)b[23], (byte)(b[21] | b[15] << 7), (byte)(b[22] | b[16] << 7), (byte)(b[1] | b[17] << 7),
                (byte)(b[0] >> 8), (byte)b[0], (byte)b[25], (byte)b[2], (byte)(b[3] << 4 | b[14]), (byte)(b[4] | b[18] << 7),
                (byte)b[5], (byte)b[6], (byte)b[7], (byte)b[8], (byte)b[9], (byte)b[10], (byte)b[11], (byte)b[12], (byte)b[13], (byte)b[19]
            };
        }
        byte[] packet = new byte[configType == Translator.HeadbandConfigType.zombieComplect ? 18 : 12];
        packet[0] = typeByte;
        packet[1] = (byte)(b[4] << 2 | (b[0] >> 8) & 0b11);
        packet[2] = (byte)b[0];
        packet[3] = (byte)(b[1] | b[17] << 7);
        packet[4] = (byte)b[5];
        packet[5] = (byte)(b[6] & 0b111111 | band.team << 6);
        packet[6] = (byte)b[7];
        packet[7] = (byte)(b[8] | b[16] << 7);
        packet[8] = (byte)b[22];
        packet[9] = (byte)b[21];
        packet[10] = (byte)b[13];
        if (packet.Length == 18 && configTag != null)
        {
            int[] t = configTag;
            packet[12] = (byte)(t[0] << 4 | t[1]);
            packet[13] = (byte)t[13];
            packet[14] = (byte)t[14];
            packet[15] = (byte)(t[24] << 3 | (t[10] >> 8) & 0b111);
            packet[16] = (byte)t[10];
            packet[17] = (byte)(t[12] | t[22] << 4 | t[3] << 5);
        }
        return packet;
    }

    /// <summary>
    /// The SET_TaggerConfig payload: the type byte, then the weapon-race or the full-config
    /// packing.
    /// </summary>
    public int[] GetPacketTagger(Translator.TaggerConfigScenario scenario, Tagger tag)
    {
        int[] t = configTag;
        if (scenario == Translator.TaggerConfigScenario.weapon_race)
        {
            return new[] { (int)scenario, t[0], t[1], t[13], t[14], t[10] >> 8 & 0xFF, t[10] & 0xFF, t[24], t[12], t[11] };
        }
        int flags = t[25] << 7 | t[16] << 6 | t[4] << 5 | t[21] << 4 | t[22] << 3 | t[23] << 2 | t[17] << 1 | (t[19] > 0 ? 1 : 0);
        return new[]
        {
            (int)scenario, t[0] << 4 | t[1], t[2] << 7 | t[3] << 4 | t[15] << 2, t[11], t[7] << 4 | t[12], flags,
            t[5] >> 8 & 0xFF, t[5] & 0xFF, t[6] >> 8 & 0xFF, t[6] & 0xFF, (t[19] >= 2 ? t[19] : 0) << 4 | t[24], t[13], t[14],
            t[8] << 4 | t[9], t[10] >> 8 & 0xFF, t[10] & 0xFF
        };
    }

    /// <summary>
    /// The control point's SET_Config payload: slots 0–21 as bytes.
    /// </summary>
    public byte[] GetPacketControlPoint(ControlPoint point)
    {
        if (configAdditionalCP == null || configAdditionalCP.Length < 22)
        {
            return null;
        }
        byte[] packet = new byte[22];
        for (int i = 0; i < packet.Length; i++)
        {
            packet[i] = (byte)configAdditionalCP[i];
        }
        return packet;
    }
}
