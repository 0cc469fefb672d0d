/*
 * Keeps the enable flags, volumes and playback-order flags for the game and menu background
 * channels, and pushes the effective volume to each AudioSource. The public setters for the enable
 * and order flags also call SoundManager.UpdateBackgroundSound. The settings_ setters change only
 * the field, for bulk loading.
 */
using UnityEngine;

public class SoundSettingsBackground
{
    private AudioSource audioSourse_gameBackground;

    private AudioSource audioSource_menuBackground;

    /// <summary>
    /// Defaults before any settings are applied: menu 0.5, game 0.7, both channels enabled and both
    /// order flags false.
    /// </summary>
    private float m_volume_background_menu = 0.5f;

    private float m_volume_background_game = 0.7f;

    private bool _playbackOrderGame;

    private bool _playbackOrderMenu;

    private bool m_enableMenuMusic = true;

    private bool m_enableGameMusic = true;

    public bool enableMenuMusic
    {
        get
        {
            return m_enableMenuMusic;
        }
        // Only the flag and the SoundManager call change here. The menu AudioSource volume is
        // rewritten only when volume_background_menu is set.
        set
        {
            m_enableMenuMusic = value;
            SoundManager.UpdateBackgroundSound();
        }
    }

    public bool enableGameMusic
    {
        get
        {
            return m_enableGameMusic;
        }
        set
        {
            m_enableGameMusic = value;
            SoundManager.UpdateBackgroundSound();
        }
    }

    public bool settings_enableGameMusic
    {
        set
        {
            m_enableGameMusic = value;
        }
    }

    public bool settings_enableMenuMusic
    {
        set
        {
            m_enableMenuMusic = value;
        }
    }

    /// <summary>
    /// The getter returns the effective volume: the stored value when menu music is enabled,
    /// otherwise 0.
    /// </summary>
    public float volume_background_menu
    {
        get
        {
            if (enableMenuMusic)
            {
                return m_volume_background_menu;
            }
            return 0f;
        }
        // Stores the value without clamping, then writes the effective volume to the source
        // through the getter. Example: setting 0.4 while menu music is disabled stores 0.4 and
        // sets the source volume to 0.
        set
        {
            m_volume_background_menu = value;
            audioSource_menuBackground.volume = volume_background_menu;
        }
    }

    public float settings_volume_background_menu
    {
        get
        {
            return m_volume_background_menu;
        }
    }

    public float volume_background_game
    {
        get
        {
            if (enableGameMusic)
            {
                return m_volume_background_game;
            }
            return 0f;
        }
        // Works the same way as the menu setter and needs the game AudioSource passed to the
        // constructor to be non-null.
        set
        {
            m_volume_background_game = value;
            audioSourse_gameBackground.volume = volume_background_game;
        }
    }

    public float settings_volume_background_game
    {
        get
        {
            return m_volume_background_game;
        }
    }

    public bool playbackOrderGame
    {
        get
        {
            return _playbackOrderGame;
        }
        set
        {
            _playbackOrderGame = value;
            SoundManager.UpdateBackgroundSound();
        }
    }

    public bool settings_playbackOrderGame
    {
        set
        {
            _playbackOrderGame = value;
        }
    }

    public bool playbackOrderMenu
    {
        get
        {
            return _playbackOrderMenu;
        }
        set
        {
            _playbackOrderMenu = value;
            SoundManager.UpdateBackgroundSound();
        }
    }

    public bool settings_playbackOrderMenu
    {
        set
        {
            _playbackOrderMenu = value;
        }
    }

    public SoundSettingsBackground(AudioSource audioSourse_gameBackground, AudioSource audioSource_menuBackground)
    {
        this.audioSourse_gameBackground = audioSourse_gameBackground;
        this.audioSource_menuBackground = audioSource_menuBackground;
    }
}
