/*
 * Owns the background and effect settings objects and copies their values to and from a
 * CustomSoundManager.SoundSaveClass. Awake wraps the four serialized AudioSources in those
 * objects. Unless they are assigned elsewhere, the settings fields stay null until Awake has run,
 * so SetSettings and GetSettings rely on Awake running first.
 */
using UnityEngine;

public class SoundSettings : MonoBehaviour
{
    public SoundSettingsBackground backgroundSoundSettings;

    public SoundSettingsEffect effectSoundSettings;

    [Header("Audio sources")]
    [SerializeField]
    private AudioSource audioSource_volumeGame;

    [SerializeField]
    private AudioSource audioSource_volumeMenu;

    [SerializeField]
    private AudioSource audioSourse_volumeEffects;

    [SerializeField]
    private AudioSource audioSourse_volumeMessages;

    /// <summary>
    /// The game source and the menu source are passed in the constructor's parameter order.
    /// Swapping them would send each channel's volume to the other source.
    /// </summary>
    private void Awake()
    {
        backgroundSoundSettings = new SoundSettingsBackground(audioSource_volumeGame, audioSource_volumeMenu);
        effectSoundSettings = new SoundSettingsEffect(audioSourse_volumeEffects, audioSourse_volumeMessages);
    }

    private void Start()
    {
    }

    /// <summary>
    /// Enable and playback-order values go through the settings_ setters, so loading does not call
    /// SoundManager.UpdateBackgroundSound once per field. The flags are set before the volumes, so
    /// the volume setters write 0 to the audio source of a channel that is switched off.
    /// </summary>
    public void SetSettings(CustomSoundManager.SoundSaveClass settings)
    {
        backgroundSoundSettings.settings_enableGameMusic = settings.enableGame;
        backgroundSoundSettings.settings_enableMenuMusic = settings.enableMenu;
        backgroundSoundSettings.volume_background_game = settings.volumeGame;
        backgroundSoundSettings.volume_background_menu = settings.volumeMenu;
        backgroundSoundSettings.settings_playbackOrderGame = settings.playbackOrderGame;
        backgroundSoundSettings.settings_playbackOrderMenu = settings.playbackOrderMenu;
        effectSoundSettings.effectsEnable = settings.enableEffects;
        effectSoundSettings.messagesEnable = settings.enableEvents;
        effectSoundSettings.volume_effects = settings.volumeEffects;
        effectSoundSettings.volume_messages = settings.volumeEvents;
    }

    /// <summary>
    /// Volumes are read through the settings_ getters, which return the stored value even when a
    /// channel is off; the public volume getters would return 0. Example: with game music off and a
    /// stored 0.7, volumeGame is saved as 0.7, so turning the channel back on after loading
    /// restores 0.7 rather than silence.
    /// </summary>
    public void GetSettings(CustomSoundManager.SoundSaveClass settings)
    {
        settings.volumeGame = backgroundSoundSettings.settings_volume_background_game;
        settings.volumeMenu = backgroundSoundSettings.settings_volume_background_menu;
        settings.enableGame = backgroundSoundSettings.enableGameMusic;
        settings.enableMenu = backgroundSoundSettings.enableMenuMusic;
        settings.playbackOrderGame = backgroundSoundSettings.playbackOrderGame;
        settings.playbackOrderMenu = backgroundSoundSettings.playbackOrderMenu;
        settings.enableEffects = effectSoundSettings.effectsEnable;
        settings.enableEvents = effectSoundSettings.messagesEnable;
        settings.volumeEffects = effectSoundSettings.settings_volume_effects;
        settings.volumeEvents = effectSoundSettings.settings_volume_messages;
    }
}
