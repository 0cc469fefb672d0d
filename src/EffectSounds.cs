/*
 * Holds the effect and background music clips assigned in the Inspector, and reports whether any
 * game or menu background clip is set.
 */
using UnityEngine;

public class EffectSounds : MonoBehaviour
{
    [Header("Clicks")]
    public AudioClip[] click_select;

    public AudioClip[] click_select_other_menu;

    public AudioClip[] click_accept;

    public AudioClip[] click_accept_other_menu;

    [Header("CountDown")]
    public AudioClip countdown;

    [Header("Load")]
    public AudioClip[] load;

    [Header("Player Shuffle")]
    public AudioClip[] player_shuffle;

    public AudioClip player_drag;

    public AudioClip player_drop;

    public AudioClip player_revive;

    public AudioClip player_death;

    [Header("Menu background music")]
    public AudioClip[] menu_background = new AudioClip[10];

    [Header("Game background music")]
    public AudioClip[] game_background = new AudioClip[10];

    /// <summary>
    /// True as soon as any slot is non-null, while an empty array or one with only unassigned slots
    /// gives false. Unity's overloaded null check also treats a destroyed or missing clip as null.
    /// </summary>
    public bool HaveGamebackgroundMusic
    {
        get
        {
            for (int i = 0; i < game_background.Length; i++)
            {
                if (game_background[i] != null)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Same scan as above, over menu_background.
    /// </summary>
    public bool HaveMenuBackgroundMusic
    {
        get
        {
            for (int i = 0; i < menu_background.Length; i++)
            {
                if (menu_background[i] != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
