/*
 * Builds the clip tables that playback reads: each call of UpdateContainer fills voiceSounds and
 * effectSounds slot by slot from the inspector-set custom clips, the default assets and per-slot
 * enable toggles. Awake creates both tables and adds UpdateContainer to the static onUpdate
 * action, so every later invocation of onUpdate refreshes them in place. The ApplyTo overloads are
 * chosen by argument type. Toggled arrays and single clips prefer custom over default and clear
 * disabled slots. Default-only arrays are plain copies. Integer arrays treat zero as unset and
 * mark disabled entries -1.
 */
using System;
using UnityEngine;

public class SoundContainer : MonoBehaviour
{
    [SerializeField] private DefaultEffectSound effectSoundsDef;
    [SerializeField] private DefaultRusSound rusSoundsDef;
    [SerializeField] private DefaultEngSound engSoundsDef;

    [SerializeField] private CustomVoiceSound customSounds;

    /// <summary>
    /// Static and shared by all subscribers; SoundSettingsUI adds its Init here as well, so one
    /// invocation refreshes both the clip tables and the settings screen.
    /// </summary>
    public static Action onUpdate;
    [HideInInspector]
    public EffectSounds effectSounds;
    [HideInInspector]
    public VoiceSounds voiceSounds;

    private void Awake()
    {
        voiceSounds = new VoiceSounds();
        effectSounds = new EffectSounds();
        onUpdate += UpdateContainer;
    }

    private void Start()
    {

    }

    [ContextMenu("Break point")]
    public void Debug()
    {

    }

    public void UpdateContainer()
    { 
        // Voice slots fall back only to the Russian defaults. Per-team entries take a whole toggle
        // array. Single announcements take one entry of the shared toggles list, and that index is
        // the announcement's slot in the list, not the order of these calls: game_start is 0,
        // round_start 1, round_stop 2.
        ApplyTo(customSounds.bomb_win, rusSoundsDef.bomb_win, ref voiceSounds.bomb_win, customSounds.bomb_win_toggles);
        ApplyTo(customSounds.bomb_defuse, rusSoundsDef.bomb_defuse, ref voiceSounds.bomb_defuse, customSounds.toggles[22]); // приколы с порядком)
        ApplyTo(customSounds.bomb_explode, rusSoundsDef.bomb_explode, ref voiceSounds.bomb_explode, customSounds.toggles[23]); // приколы с порядком)
        ApplyTo(customSounds.lead_tead, rusSoundsDef.lead_tead, ref voiceSounds.lead_tead, customSounds.team_lead_toggles);
        ApplyTo(customSounds.round_start, rusSoundsDef.round_start, ref voiceSounds.round_start, customSounds.toggles[1]);
        ApplyTo(customSounds.round_pause, rusSoundsDef.round_pause, ref voiceSounds.round_pause, customSounds.toggles[3]);
        ApplyTo(customSounds.round_unPause, rusSoundsDef.round_unPause, ref voiceSounds.round_unPause, customSounds.toggles[4]);
        ApplyTo(customSounds.game_end, rusSoundsDef.game_end, ref voiceSounds.game_end, customSounds.toggles[5]);
        ApplyTo(customSounds.game_start, rusSoundsDef.game_start, ref voiceSounds.game_start, customSounds.toggles[0]);
        ApplyTo(customSounds.round_stop, rusSoundsDef.round_stop, ref voiceSounds.round_stop, customSounds.toggles[2]);
        ApplyTo(customSounds.vip_dead, rusSoundsDef.vip_dead, ref voiceSounds.vip_dead, customSounds.vip_dead_toggles);
        ApplyTo(customSounds.team_win, rusSoundsDef.team_win, ref voiceSounds.team_win, customSounds.team_win_toggles);
        ApplyTo(customSounds.mission_complete, rusSoundsDef.mission_complete, ref voiceSounds.mission_complete, customSounds.toggles[13]);
        // last_sound and last_time_time share end_time_toggles, so a disabled slot loses its clip
        // and gets time -1 together. Play_last_sound pairs them by position, so the two arrays
        // must stay parallel.
        ApplyTo(customSounds.last_sound, rusSoundsDef.last_sound, ref voiceSounds.last_sound, customSounds.end_time_toggles);
        ApplyTo(customSounds.last_time_time, rusSoundsDef.last_time_time, ref voiceSounds.last_time_time, customSounds.end_time_toggles);

        // Effect entries have no custom override and no toggle: array slots are copied from the
        // defaults, and single clips are taken as they are, null included.
        ApplyTo(effectSoundsDef.click_select, ref effectSounds.click_select);
        ApplyTo(effectSoundsDef.click_select_other_menu, ref effectSounds.click_select_other_menu);
        ApplyTo(effectSoundsDef.click_accept, ref effectSounds.click_accept);
        ApplyTo(effectSoundsDef.click_accept_other_menu, ref effectSounds.click_accept_other_menu);
        ApplyTo(effectSoundsDef.countdown, ref effectSounds.countdown);
        ApplyTo(effectSoundsDef.load, ref effectSounds.load);
        ApplyTo(effectSoundsDef.player_shuffle, ref effectSounds.player_shuffle);
        ApplyTo(effectSoundsDef.player_drag, ref effectSounds.player_drag);
        ApplyTo(effectSoundsDef.player_drop, ref effectSounds.player_drop);
        ApplyTo(effectSoundsDef.player_revive, ref effectSounds.player_revive);
        ApplyTo(effectSoundsDef.player_death, ref effectSounds.player_death);

        ApplyTo(customSounds.menu_background, effectSoundsDef.menu_background, ref effectSounds.menu_background, customSounds.menu_background_toggles);
        ApplyTo(customSounds.game_background, effectSoundsDef.game_background, ref effectSounds.game_background, customSounds.game_background_toggles);
    }

    /// <summary>
    /// Walks the container's length, so toggles must be at least that long while custom and
    /// defaultSound may be shorter; container must already exist. Example: toggles {true, true,
    /// false}, custom {null, c}, defaults {a, b, x} give {a, c, null}.
    /// </summary>
    private void ApplyTo(AudioClip[] custom, AudioClip[] defaultSound, ref AudioClip[] container, bool[] toggles)
    {
        for (int i = 0; i < container.Length; i++)
        {
            if (toggles[i])
            {
                if (i < custom.Length && custom[i] != null)
                {
                    container[i] = custom[i];
                }
                else if (i < defaultSound.Length && defaultSound[i] != null)
                {
                    container[i] = defaultSound[i];
                }
                else
                {
                    container[i] = null;
                }
            }
            else
            {
                container[i] = null;
            }
        }
    }
    /// <summary>
    /// A null container is sized to the defaults. When the container is longer, slots past the
    /// defaults' end keep their previous clips.
    /// </summary>
    private void ApplyTo(AudioClip[] defaultSound, ref AudioClip[] container)
    {
        if (container == null && defaultSound == null)
        {
            // With neither array present, this logs an error and allocates four empty slots, so
            // later indexing finds an array.
            UnityEngine.Debug.LogError("u don't have container and defaultSound in \"SoundContainer.cs on 194 line\"");
            container = new AudioClip[4];
            return;
        }
        else if(container == null)
        {
            container = new AudioClip[defaultSound.Length];
        }
        
        for (int i = 0; i < container.Length; i++)
        {
            if (i < defaultSound.Length)
            {
                container[i] = defaultSound[i];
            }
        }
    }
    private void ApplyTo(AudioClip defaultSound, ref AudioClip container)
    {
        container = defaultSound;
    }
    /// <summary>
    /// The toggle overrides everything: off clears the slot even when a custom or default clip
    /// exists.
    /// </summary>
    private void ApplyTo(AudioClip custom, AudioClip defaultSound, ref AudioClip container, bool toggle = true)
    {
        if (toggle)
        {
            if (custom != null)
            {
                container = custom;
                return;
            }
            if (defaultSound != null)
            {
                container = defaultSound;
                return;
            }
            container = null;
            return;
        }
        container = null;
    }
    /// <summary>
    /// Loops over defaultSound's length, so custom, toggle and container must be at least that
    /// long. Example: custom {0, 30}, defaults {60, 10}, toggles {true, false} give {60, -1},
    /// because the zero falls back to 60 and the disabled slot gets -1.
    /// </summary>
    private void ApplyTo(int[] custom, int[] defaultSound, ref int[] container, bool[] toggle)
    {
        for (int i = 0; i < defaultSound.Length; i++)
        {
            if (!toggle[i])
            {
                container[i] = -1;
                continue;
            } 
            if (custom[i] != 0)
            {
                container[i] = custom[i];
            }
            else
            {
                container[i] = defaultSound[i];
            }
        }
    }
}
