using System;
using System.Collections.Generic;

/// <summary>
/// The radio model of one headband: its settings as the configuration reply and the acknowledged
/// commands leave them.
/// </summary>
public class HeadBand : Device
{
    public class AdditionalParameters
    {
        public int configurationFails;
    }

    public int type = (int)TypeTagger.Player;
    public byte team;
    public byte invulnerability;
    public byte shock;
    public byte timerLightingDeath;
    public byte life;
    public ushort health;
    public byte armor;
    public byte armorChance;
    public byte autoReliveSec;
    public byte autoReliveMin;
    public byte restoreClipsByKits;
    public byte imageType;
    public byte regenerationSec;
    public byte regenerationMin;
    public byte regenerationValue;
    public byte bleedingSec;
    public byte bleedingMin;
    public byte bleedingValue;
    public byte brighLed;
    public byte startDelay;
    public byte backLight;
    public byte disconnectDevicesAfterDeath;
    public byte vibroZonality;
    public byte indicateInvertion;
    public byte friendlyHit;
    public byte vibro;
    public byte pauseDelay;
    public byte maxCountTaggers;
    public byte admin_id;
    public int feedback;

    public uint slaveUid;
    public HeadBand slave;
    public HeadBand master;
    public List<Tagger> taggers = new List<Tagger>();
    public Status status = Status.NULL;
    public PresetConfiguration preset;
    public HeadbandUI bandUI;
    public int connection;
    public AdditionalParameters additionalParameters = new AdditionalParameters();
    public bool HaveConfiguration;
    public bool _is_team_changed;

    public Action OnHeadbandUpdate;
    public Action onTeamUpdate;
    public Action onMasterSlaveUpdate;
    public Action onIndicate;
    public Action onTypeImageChanged;
    public Action updateTaggers;
    public Action onDelete;
    public Action<bool> selectConfig;
    public Action<bool> setError;

    /// <summary>
    /// Firmware before version 5 numbers the preset types the first way.
    /// </summary>
    public bool OldRevision => VERSION < 5;
    public bool HaveSlaveOptions => VERSION >= 5;
    public bool CanRestoreClips => VERSION >= 5;

    /// <summary>
    /// 32 bytes: [0] type; [1..20] the full-config packing of SET_HeadbandConfig; [21] team, [22]
    /// imageType, [23] vibroZonality, [24] maxCountTaggers, [25] id, [26] admin_id, [27] VERSION,
    /// [28] REVISION, [29] feedback, [30] charge. Older firmware sends 25 bytes: [21] team, [22]
    /// id, [23] VERSION, [24] REVISION.
    /// </summary>
    public override byte[] config
    {
        set
        {
            m_config = value;
            type = value[0];
            timerLightingDeath = value[1];
            invulnerability = (byte)(value[2] & 0b01111111);
            disconnectDevicesAfterDeath = (byte)(value[2] >> 7);
            shock = (byte)(value[3] & 0b01111111);
            indicateInvertion = (byte)(value[3] >> 7);
            life = (byte)(value[4] & 0b01111111);
            friendlyHit = (byte)(value[4] >> 7);
            health = (ushort)((value[5] << 8) | value[6]);
            restoreClipsByKits = value[7];
            armor = value[8];
            armorChance = (byte)(value[9] >> 4);
            backLight = (byte)(value[9] & 0b00001111);
            vibro = (byte)(value[10] >> 7);
            autoReliveSec = (byte)(value[10] & 0b01111111);
            autoReliveMin = value[11];
            regenerationSec = value[12];
            regenerationMin = value[13];
            regenerationValue = value[14];
            bleedingSec = value[15];
            bleedingMin = value[16];
            bleedingValue = value[17];
            brighLed = value[18];
            startDelay = value[19];
            pauseDelay = value[20];
            team = value[21];
            if (value.Length == 25)
            {
                id = value[22];
                VERSION = value[23];
                REVISION = value[24];
                return;
            }
            imageType = value[22];
            vibroZonality = value[23];
            maxCountTaggers = value[24];
            id = value[25];
            admin_id = value[26];
            VERSION = value[27];
            REVISION = value[28];
            feedback = value[29];
            charge = value[30];
        }
    }

    /// <summary>
    /// Takes the taggers the headband reports: new ones join it, missing ones are deleted, and the
    /// count of all taggers follows. A null list (no answer) changes nothing.
    /// </summary>
    public void SeeTaggers(List<Tagger> found, int connection)
    {
        if (found == null)
        {
            return;
        }
        this.connection = Math.Max(this.connection, connection);
        foreach (Tagger tag in taggers.FindAll(t => !found.Exists(f => f.uid == t.uid)))
        {
            taggers.Remove(tag);
            tag.Delete();
        }
        foreach (Tagger tag in found)
        {
            if (!taggers.Exists(t => t.uid == tag.uid))
            {
                tag.currentBand = this;
                taggers.Add(tag);
            }
        }
        TaggerAdder.instance.UpdateAllTaggers();
        updateTaggers?.Invoke();
    }

    public void DeleteAllTagers()
    {
        foreach (Tagger tag in taggers.ToArray())
        {
            tag.Delete();
        }
        taggers.Clear();
        TaggerAdder.instance.UpdateAllTaggers();
        updateTaggers?.Invoke();
    }

    /// <summary>
    /// Switches the headband off: the base forgets it (with its taggers when asked), then its
    /// player leaves the game and it is deleted.
    /// </summary>
    public void Off(Action<bool> callback, bool withTaggers)
    {
        HeadbandHandler.instance.DeleteHeadband(this, withTaggers, (off) =>
        {
            if (off)
            {
                Gameplay.instance.DeletePlayerFromGame(this);
            }
            callback?.Invoke(off);
        });
    }

    /// <summary>
    /// The headband leaves the console: its taggers, its list entry and card go.
    /// </summary>
    public void Delete()
    {
        DeleteAllTagers();
        HeadbandsAdder.instance.DeleteHeadband(this);
        onDelete?.Invoke();
    }

    public void UpdateConfig()
    {
        OnHeadbandUpdate?.Invoke();
    }
}
