/*
 * Plays the game's sounds through one scene-wide instance reached by static methods, using the
 * clip tables in SoundContainer and the volumes in SoundSettings. Effects go to effectSource as
 * overlapping one-shots. Announcements go to messageSource and fade in and out, while both
 * background sources duck and then come back. Background music runs from two queues of ten slot
 * indexes, one for the menu and one for the game, each ordered or shuffled. Each track is
 * cross-faded in, and a coroutine waits its length before advancing; GameCycle.gameState picks the
 * queue and source at each step.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;  

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// The static methods dereference this without a null check, so calls need a live SoundManager
    /// in the scene; only Play_accept catches the failure.
    /// </summary>
    public static SoundManager instance;

    [SerializeField] private SoundContainer soundContainer;
    [SerializeField] private SoundSettings soundSettings;

    [SerializeField] private AudioSource backgroundMenuSource;
    [SerializeField] private AudioSource backgroundGameSource;

    [SerializeField] private AudioSource effectSource;
    [SerializeField] private AudioSource messageSource;

    [Header("Background music fade time")]
    [SerializeField] private float background_fade_time = 2.5f;
    [SerializeField] private float start_fade_percent = 0.2f;
    [SerializeField] private float end_fade_percent = 0.2f;

    int[] menuBackgroundMusicQueue;
    int[] gameBackgroundMusicQueue;

    /// <summary>
    /// Next positions in the two queues. They are always reset together, and reaching 10 in either
    /// one rebuilds both queues.
    /// </summary>
    int currentIndexMenuMusic = 0;
    int currentIndexGameMusic = 0;
    /// <summary>
    /// The pending wait for the current track's end. It is stopped before a new one starts, so only
    /// one track timer runs at a time.
    /// </summary>
    Coroutine waitBackground;

    public System.Action onBackgroundSoundEnd;

    private void Awake()
    {
        // A newer instance takes over: the old component is destroyed and the static reference
        // moves here.
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }
    private IEnumerator Start()
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
    }

    public static int[] TimeLastTime => instance.soundContainer.voiceSounds.last_time_time;
    // effects
    public static void Play_select(int index = 0)
    {
        // A null table plays nothing, and an index past the end falls back to slot 0.
        if (instance.soundContainer.effectSounds.click_select == null) return;
        if (index >= instance.soundContainer.effectSounds.click_select.Length) index = 0;
        // With shouldStopPrevious false, clicks layer over whatever effectSource is already
        // playing.
        instance.PlayEffect( instance.soundContainer.effectSounds.click_select[index], instance.effectSource, false);
    }
    public static void Play_select_other_menu(int index = 0)
    {
        if (instance.soundContainer.effectSounds.click_select_other_menu == null) return;
        if (index >= instance.soundContainer.effectSounds.click_select_other_menu.Length) index = 0;
        instance.PlayEffect( instance.soundContainer.effectSounds.click_select_other_menu[index], instance.effectSource, false);
    }
    public static void Play_accept(int index = 0)
    {
        // This call catches any exception and logs which of instance or soundContainer was
        // missing; other failures pass without a log.
        try 
        {
            if (index >= instance.soundContainer.effectSounds.click_accept.Length) index = 0;
            instance.PlayEffect( instance.soundContainer.effectSounds.click_accept[index], instance.effectSource, false); 
        }
        catch
        {
            if (instance == null) Debug.LogError("Instance of Sound Manager is null");
            else if(instance.soundContainer == null) Debug.LogError("Sound Container is null");
        }
    }
    public static void Play_accept_other_menu(int index = 0)
    {
        if (index >= instance.soundContainer.effectSounds.click_accept_other_menu.Length) index = 0;
        instance.PlayEffect(instance.soundContainer.effectSounds.click_accept_other_menu[index], instance.effectSource, false);
    }
    public static void Play_load(int index = 0)
    {
        if (index >= instance.soundContainer.effectSounds.load.Length) index = 0;
        instance.PlayEffect(instance.soundContainer.effectSounds.load[index], instance.effectSource, false);
    }
    public static void Play_player_shuffle(int index = 0)
    {
        if (index >= instance.soundContainer.effectSounds.player_shuffle.Length) index = 0;
        instance.PlayEffect(instance.soundContainer.effectSounds.player_shuffle[index], instance.effectSource, false);
    }
    public static void Play_player_drag()
    {
        instance.PlayEffect(instance.soundContainer.effectSounds.player_drag, instance.effectSource, false);
    }
    public static void Play_player_drop()
    {
        instance.PlayEffect(instance.soundContainer.effectSounds.player_drop, instance.effectSource, false);
    }
    public static void Play_player_revive()
    {
        instance.PlayEffect(instance.soundContainer.effectSounds.player_revive, instance.effectSource, false);
    }
    public static void Play_player_death()
    {
        instance.PlayEffect(instance.soundContainer.effectSounds.player_death, instance.effectSource, false);
    }

    // messages
    public static void Play_bomb_win(int teamID)
    {
        // A team index past the end of the per-team array falls back to team 0.
        if(teamID >= instance.soundContainer.voiceSounds.bomb_win.Length) teamID = 0;
        instance.PlayMessage(instance.soundContainer.voiceSounds.bomb_win[teamID], instance.messageSource);
    }
    public static void Play_bomb_defuse()
    {
        instance.PlayMessage(instance.soundContainer.voiceSounds.bomb_defuse, instance.messageSource);
    }
    public static void Play_bomb_explode()
    {
        instance.PlayMessage(instance.soundContainer.voiceSounds.bomb_explode, instance.messageSource);
    }
    public static void Play_lead_tead(int teamID)
    {
        if (teamID >= instance.soundContainer.voiceSounds.lead_tead.Length) teamID = 0;
        instance.PlayMessage(instance.soundContainer.voiceSounds.lead_tead[teamID], instance.messageSource);
    }
    public static void Play_game_start()
    {
        instance.PlayMessage(instance.soundContainer.voiceSounds.game_start, instance.messageSource);
    }
    /// <summary>
    /// Returns the game start announcement's length in seconds, or 0 when there is no clip.
    /// </summary>
    public static float Get_game_start_time()
    {
        if (instance.soundContainer.voiceSounds.game_start == null) return 0;
        return instance.soundContainer.voiceSounds.game_start.length;
    }
    public static void Play_round_start()
    {
        instance.PlayMessage(instance.soundContainer.voiceSounds.round_start, instance.messageSource);
    }
    public static void Play_round_pause()
    {
        instance.PlayMessage(instance.soundContainer.voiceSounds.round_pause, instance.messageSource);
    }
    public static void Play_round_unPause()
    {
        instance.PlayMessage(instance.soundContainer.voiceSounds.round_unPause, instance.messageSource);
    }
    /// <summary>
    /// Plays the round_stop slot, while Play_round_stop below plays the game_end slot.
    /// </summary>
    public static void Play_round_end()
    {
        instance.PlayMessage(instance.soundContainer.voiceSounds.round_stop, instance.messageSource);
    }
    public static void Play_round_stop()
    {
        instance.PlayMessage(instance.soundContainer.voiceSounds.game_end, instance.messageSource);
    }

    public static void Play_vip_dead(int teamID)
    {
        if (teamID >= instance.soundContainer.voiceSounds.vip_dead.Length) teamID = 0;
        instance.PlayMessage(instance.soundContainer.voiceSounds.vip_dead[teamID], instance.messageSource);
    }
    public static void Play_team_win(int teamID)
    {
        if (teamID >= instance.soundContainer.voiceSounds.team_win.Length) teamID = 0;
        instance.PlayMessage(instance.soundContainer.voiceSounds.team_win[teamID], instance.messageSource);
    }
    public static void Play_mission_complete()
    {
        instance.PlayMessage(instance.soundContainer.voiceSounds.mission_complete, instance.messageSource);
    }

    /// <summary>
    /// Finds the first slot whose trigger time equals time exactly and plays the clip at the same
    /// position. With times {60, 30, 10}, a time of 30 plays last_sound[1]; a time with no match
    /// plays nothing.
    /// </summary>
    public static void Play_last_sound(int time)
    {
        int index = -1;
        for (int i = 0; i < instance.soundContainer.voiceSounds.last_time_time.Length; i++)
        {
            if(instance.soundContainer.voiceSounds.last_time_time[i] == time)
            {
                index = i; 
                break;
            }
        }
        if (index == -1) return;
        instance.PlayMessage(instance.soundContainer.voiceSounds.last_sound[index], instance.messageSource);
    }

    public static void PlayCountDown(float currentTime)
    {
        instance._PlayCountDown(currentTime);
    }
    private void _PlayCountDown(float currentTime)
    {
        // Nothing plays when less than two seconds are left.
        if (currentTime < 2) return;

        AudioClip clip = soundContainer.effectSounds.countdown;
        // The countdown clip is timed to end when the time runs out. With a 5 s clip and 8 s left,
        // it waits 3 s and starts from the beginning; with 3 s left, it starts 2 s into the clip.
        if (currentTime > clip.length)
        {
            StartCoroutine(countDownCoroutine(currentTime - clip.length, clip));
            return;

        }
        float fromSecoonds = clip.length - currentTime;
        _play_countdown_now(clip, fromSecoonds);
    }
    IEnumerator countDownCoroutine(float waitTime, AudioClip clip)
    {
        yield return new WaitForSeconds(waitTime);
        _play_countdown_now(clip, 0);
    }
    /// <summary>
    /// Uses clip and Play rather than PlayOneShot so that the start offset in time applies. This
    /// replaces any announcement on messageSource and fades in over one second from silence to the
    /// messages volume.
    /// </summary>
    void _play_countdown_now(AudioClip clip, float fromSeconds)
    {
        messageSource.Stop();
        messageSource.clip = clip;
        messageSource.time = fromSeconds;
        messageSource.volume = 0;
        messageSource.DOFade(soundSettings.effectSoundSettings.volume_messages, 1.0f);
        messageSource.Play();
    }


    // backgroundMusic
    public static void MenuBackgroundStart()
    {
        if (instance.soundContainer.effectSounds.menu_background == null) return;
        if (instance.soundContainer.effectSounds.menu_background.Length == 0) return;
            
        // Starts the first slot at volume 0, so nothing is heard until a fade such as
        // BackgroundFadeToMenu raises it; unlike the game version, it does not set loop.
        instance.backgroundMenuSource.Stop();
        instance.backgroundMenuSource.volume = 0;
        instance.backgroundMenuSource.clip = instance.soundContainer.effectSounds.menu_background[0];
        instance.backgroundMenuSource.Play();
    }
    public static void GameBackgroundStart()
    {
        if (instance.soundContainer.effectSounds.game_background == null) return;
        if (instance.soundContainer.effectSounds.game_background.Length == 0) return;

        instance.backgroundGameSource.Stop();
        instance.backgroundGameSource.volume = 0;
        instance.backgroundGameSource.clip = instance.soundContainer.effectSounds.game_background[0];
        instance.backgroundGameSource.loop = true;
        instance.backgroundGameSource.Play();
    }
    /// <summary>
    /// Fades the current track out over background_fade_time, then stops it. If clip is given, it
    /// starts clip and fades it up to the menu volume; a null clip leaves the menu source silent.
    /// </summary>
    public static void SwitchMenuBackgroundMusic(AudioClip clip)
    {
        instance.backgroundMenuSource.DOFade(0, instance.background_fade_time).OnComplete(() =>
        {
            instance.backgroundMenuSource.Stop();
            if(clip != null)
            {
                instance.backgroundMenuSource.clip = clip;
                instance.backgroundMenuSource.Play(); 
                instance.backgroundMenuSource.DOFade(instance.soundSettings.backgroundSoundSettings.volume_background_menu, instance.background_fade_time);
            }
        });
    }
    public static void SwitchGameBackgroundMusic(AudioClip clip)
    {
        // Unlike the menu version, a null clip returns before any fade, so the current game track
        // keeps playing.
        if (clip == null) return;
        instance.backgroundGameSource.DOFade(0, instance.background_fade_time).OnComplete(() =>
        {
            instance.backgroundGameSource.Stop();
            if (clip != null)
            {
                instance.backgroundGameSource.clip = clip;
                instance.backgroundGameSource.Play();
                instance.backgroundGameSource.DOFade(instance.soundSettings.backgroundSoundSettings.volume_background_game, instance.background_fade_time);
            }
        });
    }
    public static void BackgroundFadeToMenu()
    {
        instance.backgroundGameSource.DOFade(0, instance.background_fade_time).OnComplete(() => 
        {
            // The stop is skipped if the state went back to Play during the fade, so a quick
            // return does not cut the game track.
            if (GameCycle.gameState != GameState.Play) instance.backgroundGameSource.Stop(); 
        });
        // Rebuilds the queues and switches to the next track for the current state while the menu
        // source fades up.
        UpdateBackgroundSound();
        instance.backgroundMenuSource.DOFade(instance.soundSettings.backgroundSoundSettings.volume_background_menu, instance.background_fade_time);
    }
    public static void BackgroundFadeToGame()
    {
        instance.backgroundMenuSource.DOFade(0, instance.background_fade_time).OnComplete(() => 
        {
            // The menu source is stopped only if the game is still in Play when its fade ends.
            if (GameCycle.gameState == GameState.Play) instance.backgroundMenuSource.Stop(); 
        }); 
        UpdateBackgroundSound();
        instance.backgroundGameSource.DOFade(instance.soundSettings.backgroundSoundSettings.volume_background_game, instance.background_fade_time);
    }

    public static void UpdateBackgroundSound()
    {
        instance._UpdateBackgroundSound();
    }
    /// <summary>
    /// Restarts both playlists: cancels the track timer, resets both positions, builds an ordered
    /// or shuffled queue for each playbackOrder flag, and plays the first entry.
    /// </summary>
    private void _UpdateBackgroundSound()
    {
        if (waitBackground != null) StopCoroutine(waitBackground);
        currentIndexGameMusic = 0;
        currentIndexMenuMusic = 0;
        if (soundSettings.backgroundSoundSettings.playbackOrderMenu)
        {
            menuBackgroundMusicQueue = GetOrderedIndexes();
        }
        else
        {
            menuBackgroundMusicQueue = GetRandomIndexes();
        }
        if (soundSettings.backgroundSoundSettings.playbackOrderGame)
        {
            gameBackgroundMusicQueue = GetOrderedIndexes();
        }
        else
        {
            gameBackgroundMusicQueue = GetRandomIndexes();
        }
        NextBackgroundSound();
    }
    /// <summary>
    /// Builds a permutation of 0 to 9. Each pick starts at a random slot and steps forward,
    /// wrapping after 9, to the first unused one. With 3 used and a roll of 3, the pick is 4. A
    /// free slot is always found because fewer than ten are used at each step.
    /// </summary>
    private int[] GetRandomIndexes()
    {
        bool[] used = new bool[10];
        int[] result = new int[10];
        for (int i = 0; i < 10; i++)
        {
            int randomValue = Random.RandomRange(0, 10);
            int counter = 0;

            int index = randomValue;
            while (counter < 10)
            {
                if (index == 10)
                    index = 0;
                if (used[index] == false)
                {
                    result[i] = index;
                    used[index] = true;
                    break;
                }
                counter++;
                index++;
            }
        }
        return result;
    }
    private int[] GetOrderedIndexes()
    {
        // Queues always hold ten indexes, so each background list needs at least ten slots.
        int[] result = new int[10];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = i;
        }
        return result;
    }

    private void NextBackgroundSound()
    {
        if (waitBackground != null) StopCoroutine(waitBackground);
        if (currentIndexGameMusic >= 10 || currentIndexMenuMusic >= 10)
        {
            UpdateBackgroundSound();
            return;
        }

        AudioClip clip;
        if (GameCycle.gameState == GameState.Play)
        {
            clip = soundContainer.effectSounds.game_background[gameBackgroundMusicQueue[currentIndexGameMusic++]];
             
            SwitchGameBackgroundMusic(clip);
            // When HaveGamebackgroundMusic is false, no timer starts and no further slot is tried,
            // so the chain of steps ends here.
            if (!soundContainer.effectSounds.HaveGamebackgroundMusic) return;
        }
        else
        {
            clip = soundContainer.effectSounds.menu_background[menuBackgroundMusicQueue[currentIndexMenuMusic++]];
            SwitchMenuBackgroundMusic(clip);
            if (!soundContainer.effectSounds.HaveMenuBackgroundMusic) return;
        }
        // An empty slot is skipped at once by moving to the next index; after the tenth, the
        // queues are rebuilt.
        if (clip == null)
        {
            NextBackgroundSound();
            return;
        }
        // The wait equals the clip length, but the clip starts only after the fade-out. With 2.5 s
        // fades, a clip of L seconds starts at 2.5; the next switch begins at L, fades the clip's
        // last 2.5 s and stops it at L + 2.5, its exact end.
        waitBackground = StartCoroutine(waitBackgroundCoroutine(clip.length));
    }

    IEnumerator waitBackgroundCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        NextBackgroundSound();
    }




    /// <summary>
    /// One-shots overlap on the source; shouldStopPrevious stops what it was playing first. Null
    /// clips are ignored.
    /// </summary>
    private void PlayEffect(AudioClip clip, AudioSource audioSource, bool shouldStopPrevious = true)
    {
        if (clip == null) return;
        if (shouldStopPrevious) audioSource.Stop();
        audioSource.PlayOneShot(clip);
    }
    /// <summary>
    /// Cuts the previous announcement, ducks both background sources, and shapes the message volume
    /// in three phases from start_fade_percent and end_fade_percent. A 10 s clip with both at 0.2
    /// gets a 2 s fade in, a 6 s hold and a 2 s fade out, while the background comes back up during
    /// those last 2 s.
    /// </summary>
    private void PlayMessage(AudioClip clip, AudioSource audioSource)
    {
        if (clip == null) return;
        audioSource.Stop();

        float clipLength = clip.length;
        float volume = soundSettings.effectSoundSettings.volume_messages;

        audioSource.volume = 0;
        audioSource.PlayOneShot(clip);

        float fadeTime = clipLength * start_fade_percent;
        float waitTime = clipLength - (clipLength * start_fade_percent) - (clipLength * end_fade_percent);
        float endTime  = clipLength * end_fade_percent;

        backgroundGameSource.DOFade(0, fadeTime);
        backgroundMenuSource.DOFade(0, fadeTime);

        audioSource.DOFade(volume, fadeTime).OnComplete(
            () => {
            // Fading to the volume already reached works as a timer for the hold. The two
            // percentages must sum to at most 1 for this time to be non-negative.
            audioSource.DOFade(volume, waitTime).OnComplete(
            () => {

                // The state is read when the hold ends, so if it changed during the message, the
                // background of the new state is the one restored.
                if (GameCycle.gameState == GameState.Play)
                    backgroundGameSource.DOFade(soundSettings.backgroundSoundSettings.volume_background_game, endTime);
                else
                    backgroundMenuSource.DOFade(soundSettings.backgroundSoundSettings.volume_background_menu, endTime);

                audioSource.DOFade(0, endTime).SetEase(Ease.Linear);
            });
        }).SetEase(Ease.Linear);
    }
}
