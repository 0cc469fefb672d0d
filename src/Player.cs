/*
 * Wraps a player's headband connection together with profile, statistics and status data, and
 * falls back to stored values when no headband is attached. Assigning headband goes through
 * SetNewHeadband, which moves the update subscription from the old band to the new one and copies
 * its health, life and armor limits into info. Later headband updates repeat that copy through
 * UpdatePlayerHeadbandConfig. Properties such as UID, team, id and status read from the headband
 * when there is one. The UpdatePlayerUI delegates let UI code react to team, info, statistic and
 * status changes.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Player
{
    public delegate void UpdatePlayerUI();

    public PlayerStat       statistic;

    public Profile          profile;
    public Information      info;
    public StatsCheck       statsCheck;
    public AdvancedStatistictPlayer advancedStatistic;

    public SpecialScenarioStatistic scenarioStatistic;

    /// <summary>
    /// UID returns this while no headband is attached; it is refreshed from the band whenever a
    /// band is assigned.
    /// </summary>
    public uint             m_uid;
    //команда если хедбэнда нет
    public byte             m_fake_team;

    //private
    private HeadBand        band;

    /// <summary>
    /// Holds the id of the most recently attached band; it is kept after a detach because a null
    /// assignment leaves it unchanged.
    /// </summary>
    public int              m_bandIDLast;

    public UpdatePlayerUI   onTeamUpdate;
    public UpdatePlayerUI   OnPlayerInfoUpdate;
    public UpdatePlayerUI   statUpdate;
    public UpdatePlayerUI   onUpdateStatus;

    public uint UID
    {
        get
        {
            if (headband == null) return m_uid;

            return headband.uid;
        }
    }

    /// <summary>
    /// With a headband attached, reading team also stores the band's team in m_fake_team, so the
    /// last known team survives a later detach.
    /// </summary>
    public byte     team
    {
        get
        {
            if (headband != null)
            {
                fake_team = headband.team;

                return headband.team;
            }

            return m_fake_team;
        }
    }

    /// <summary>
    /// Players without a headband report id 0.
    /// </summary>
    public byte     id
    {
        get
        {
            if (headband != null)
            {
                return headband.id;
            }

            return 0;
        }
    }

    public byte fake_team
    {
        get
        {
            return m_fake_team;
        }

        set
        {
            m_fake_team = value;
        }
    }

    public bool     isDead
    {
        get
        {
            return info.currentHealth == 0;
        }
    }

    public bool     isLastLife
    {
        get
        {
            return info.currentLife == 0;
        }
    }

    public bool     isInGame
    {
        get
        {
            if (status == Status.Game)
            {
                return true;
            }
            return false;
        }
    }
    
    public PlayerUI playerUI;
    public PlayerUIAdmin playerUIAdmin;

    /// <summary>
    /// Holds one kill counter per weapon type index, from 0 through 254.
    /// </summary>
    public uint[]       weaponTypeKills = new uint[255];

    public HeadBand headband
    {
        get
        {
            return band;
        }

        set
        {
            SetNewHeadband(value);
        }
    }

    public int bandIDLast
    {
        get
        {
            return m_bandIDLast;
        }

        private set
        {
            m_bandIDLast = value;
        }
    }

    /// <summary>
    /// Setting OnHeadbandUpdate to null removes every subscriber on the old band, not only this
    /// player's handler. this.band is assigned before m_uid = UID, so UID already reads the new
    /// band's uid.
    /// </summary>
    void SetNewHeadband(HeadBand band)
    {
        if (this.band != null)
        {
            this.band.OnHeadbandUpdate = null;
        }

        this.band = band;
        // A null band only detaches; the stored fallback values keep their last known state.
        if (band == null) return;
        this.band.OnHeadbandUpdate += UpdatePlayerHeadbandConfig;

        m_uid = UID;
        info.maxHealth = band.health;
        info.maxLife = band.life;
        info.maxArmor = band.armor;

        bandIDLast = band.id;
    }

    /// <summary>
    /// Runs on each headband update. A pending team change is applied only when playerUIAdmin is
    /// set: the player is moved to its team, the band and player team callbacks fire, and
    /// _is_team_changed is reset so the same change is not handled twice. The limits in info and
    /// profile.id are then refreshed from the band, and OnPlayerInfoUpdate fires last.
    /// </summary>
    void UpdatePlayerHeadbandConfig()
    {
        if (playerUIAdmin != null && band._is_team_changed)
        {
            Team.PlayerSwitchTo(this, this.team);

            if (band.onTeamUpdate != null)
            {
                band.onTeamUpdate();
            }

            if (onTeamUpdate != null)
            {
                onTeamUpdate();
            }

            band._is_team_changed = false;
        }

        info.maxHealth = band.health;
        info.maxLife = band.life;
        info.maxArmor = band.armor;

        profile.id = band.admin_id;

        if (OnPlayerInfoUpdate != null)
        {
            OnPlayerInfoUpdate();
        }
    }

    /// <summary>
    /// Without a headband a new empty list is returned, so anything added to it is not kept.
    /// </summary>
    public List<Tagger> taggers
    {
        get
        {
            if (headband == null) return new List<Tagger>();

            return (headband.taggers);
        }
    }

    public void ClearWeaponTypeKills()
    {
        for (int a = 0; a < weaponTypeKills.Length; a++)
        {
            weaponTypeKills[a] = 0;
        }
    }

    /// <summary>
    /// Returns the index with the most kills. The strict comparison gives a tie to the lowest
    /// index, and all-zero counts return 0. Example: counts [0, 4, 4] yield 1.
    /// </summary>
    public int GetFavoriteWeapon()
    {
        uint val = 0;
        int favorite = 0;

        for (int a = 0; a < weaponTypeKills.Length; a++)
        {
            if (weaponTypeKills[a] > val)
            {
                val = weaponTypeKills[a];
                favorite = a;
            }
        }

        return favorite;
    }

    /// <summary>
    /// Without a headband this reads Status.NULL and ignores writes; onUpdateStatus fires only when
    /// the value actually changes.
    /// </summary>
    public Status       status
    {
        get
        {
            if (headband == null) return Status.NULL;
            return headband.status;
        }

        set
        {
            if (headband == null) return;

            if (headband.status == value)
            {
                return;
            }

            headband.status = value;

            if (onUpdateStatus != null)
            {
                onUpdateStatus();
            }
        }
    }

    /// <summary>
    /// Indexes the shared colour table by team, which falls back to m_fake_team when no headband is
    /// attached.
    /// </summary>
    public Color teamColor
    {
        get
        {
            return SpawnerSettings.TEAM_COLORS_STATIC[team];
        }
    }

    /// <summary>
    /// Takes over the other player's statistic, profile, info, advanced statistic and stats check
    /// objects by reference, so both players then share them. This player's statistic and profile
    /// callbacks are read before the swap and added to the incoming objects, which also keep their
    /// own subscribers. info, advancedStatistic and statsCheck are taken without carrying any
    /// callbacks over. statUpdate and OnPlayerInfoUpdate fire last so the UI sees the new data.
    /// </summary>
    public void     SetNewPlayer(Player player)
    {
        PlayerStat.StatisticDelegate deleg1 = this.statistic.onInjure;
        PlayerStat.StatisticDelegate deleg2 = this.statistic.onScoreUpdate;
        this.statistic = player.statistic;
        this.statistic.onInjure += deleg1;
        this.statistic.onScoreUpdate += deleg2;

        Profile.UpdatePlayerProfile  updvip = this.profile.updateVip;
        Profile.UpdatePlayerProfile updlsd = this.profile.updateDRADELORProfile;
        Profile.UpdatePlayerProfile updprof = this.profile.updateProfile;
        Profile.UpdatePlayerProfile upd = this.profile.updateAvatar;
        this.profile = player.profile;
        this.profile.updateVip += updvip;
        this.profile.updateDRADELORProfile += updlsd;
        this.profile.updateProfile += updprof;
        this.profile.updateAvatar += upd;
        this.info = player.info;
        this.advancedStatistic = player.advancedStatistic;
        this.statsCheck = player.statsCheck;

        if (statUpdate != null)
        {
            statUpdate();
        }

        if (OnPlayerInfoUpdate != null)
        {
            OnPlayerInfoUpdate();
        }
    }

    /// <summary>
    /// A headband with uid 0 also counts as empty.
    /// </summary>
    public bool     IsEmptyPlayer
    {
        get
        {
            return headband == null || headband.uid == 0;
        }
    }

    
    /// <summary>
    /// The values are copied through SetNewStatistic, and the name and welteVelID setters fire this
    /// profile's update callbacks.
    /// </summary>
    public void     SetPlayer_game(Player_Game gamePlayer)
    {
        this.statistic.SetNewStatistic(gamePlayer.statistic);
        this.profile.name = gamePlayer.name;
        this.profile.welteVelID = gamePlayer.welteVelID;
        this.profile.welteVelID = gamePlayer.welteVelID;
    }
}
