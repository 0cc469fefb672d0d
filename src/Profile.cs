/*
 * Holds a player's display profile: id, name, avatar, welteVel link and VIP flag, with setters
 * that each fire a matching update callback. Both avatar setters replace null with the default
 * avatar. UnLinkPlayerDRADELOR resets the link fields through those setters, so every affected
 * callback fires.
 */
using UnityEngine;
using System;

[Serializable]
public class Profile {
	    
    public delegate void UpdatePlayerProfile();

    public int          id;
    public string       m_name;

    /// <summary>
    /// One texture backs both avatar and DRADELOR_Avatar; isDRADELORAvatar records which setter assigned it
    /// last.
    /// </summary>
    Texture             _avatar;
    public bool isDRADELORAvatar { get; private set; }
    public int welteVelRating;
    /// <summary>
    /// -1 marks an unlinked profile; UnLinkPlayerDRADELOR sets this value.
    /// </summary>
    public int          m_welteVelID = -1;

    public bool         m_vip;

    public UpdatePlayerProfile updateVip;
    public UpdatePlayerProfile updateDRADELORProfile;
    public UpdatePlayerProfile updateProfile;
    public UpdatePlayerProfile updateAvatar;

    public string       name
    {
        get
        {
            return m_name;
        }

        set
        {
            m_name = value;

            if (updateProfile != null)
            {
                updateProfile();
            }
        }
    }

    public Texture      avatar
    {
        get
        {
            return _avatar;
        }

        set
        {
            _avatar = value;

            if (_avatar == null)
            {
                _avatar = SpawnerSettings.GetDefaultAvatar();
            }
            isDRADELORAvatar = false;
            if (updateAvatar != null)
            {
                updateAvatar();
            }
        }
    }

    public Texture DRADELOR_Avatar {
        get {
            return _avatar;
        }

        set {
                _avatar = value;

                if (_avatar == null) {
                    _avatar = SpawnerSettings.GetDefaultAvatar();
                }
                isDRADELORAvatar = true;
                if (updateAvatar != null) {
                    updateAvatar();
                }
        }
    }

    public int          welteVelID
    {
        get
        {
            return m_welteVelID;
        }

        set
        {
            m_welteVelID = value;

            if (updateDRADELORProfile != null) updateDRADELORProfile();
        }
    }

    public bool VIP
    {
        get
        {
            return m_vip;
        }

        set
        {
            m_vip = value;
            if (updateVip != null) updateVip();
        }
    }

    /// <summary>
    /// Resets the link to its unlinked defaults; only an avatar from DRADELOR_Avatar is replaced.
    /// </summary>
    public void     UnLinkPlayerDRADELOR()
    {
        this.welteVelRating = 0;
        this.welteVelID = -1;
        if (isDRADELORAvatar)
        {
            avatar = null;
        }
        // Example: id 7 gives the name Player 7.
        this.name = String.Format("Player {0}", id);
    }
}
