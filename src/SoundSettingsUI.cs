/*
 * Links the sound settings screen to a SoundSettings object in both directions. Init runs on each
 * SoundContainer.onUpdate and copies stored values into the sliders and steppers; AddEvents makes
 * every control write its changes back. Sliders read the settings_volume_* fields but write the
 * volume_* ones, and steppers carry booleans as 0 and 1.
 */
using Parameters;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class SoundSettingsUI : MonoBehaviour
{
    [Header("Menu background settings UI")]
    [SerializeField] private Slider menuVolume;
    [SerializeField] private StringStepperParameter menuOrderMusic;
    [SerializeField] private StringStepperParameter menuMusicEnable;

    [Header("Game background settings UI")]
    [SerializeField] private Slider gameVolume;
    [SerializeField] private StringStepperParameter gameOrderMusic;
    [SerializeField] private StringStepperParameter gameMusicEnable;

    [Header("Game event settings UI")]
    [SerializeField] private Slider eventVolume;
    [SerializeField] private Slider effectVolume;
    [SerializeField] private StringStepperParameter eventMusicEnable;
    [SerializeField] private StringStepperParameter effectMusicEnable;

    [SerializeField] private SoundSettings soundSettings;

    private void Awake()
    {
    }

    private void Start()
    {
        // The sound manager loads the saved values a frame after the start, when the steppers have
        // started too, so the screen is filled then; a slider set then writes back the same value.
        SoundContainer.onUpdate += Init;

        AddEvents();
    }

    private void OnDestroy()
    {
        // onUpdate is static, so without this removal it would keep calling Init on a destroyed
        // screen.
        SoundContainer.onUpdate -= Init;
    }

    private void Init()
    {
        // AddEvents has already run in Start, so a changed slider value here also reaches
        // volume_background_menu through its listener.
        menuVolume.value = soundSettings.backgroundSoundSettings.settings_volume_background_menu;
        // Convert.ToInt32 turns false into 0 and true into 1 for the stepper.
        menuOrderMusic.Value = Convert.ToInt32(soundSettings.backgroundSoundSettings.playbackOrderMenu);
        menuMusicEnable.Value = Convert.ToInt32(soundSettings.backgroundSoundSettings.enableMenuMusic);

        gameVolume.value = soundSettings.backgroundSoundSettings.settings_volume_background_game;
        gameOrderMusic.Value = Convert.ToInt32(soundSettings.backgroundSoundSettings.playbackOrderGame);
        gameMusicEnable.Value = Convert.ToInt32(soundSettings.backgroundSoundSettings.enableGameMusic);

        effectVolume.value = soundSettings.effectSoundSettings.settings_volume_effects;
        eventVolume.value = soundSettings.effectSoundSettings.settings_volume_messages;

        effectMusicEnable.Value = Convert.ToInt32(soundSettings.effectSoundSettings.effectsEnable);
        eventMusicEnable.Value = Convert.ToInt32(soundSettings.effectSoundSettings.messagesEnable);
    }

    private void AddEvents()
    {
        // Listeners are added once, in Start. Convert.ToBoolean maps 0 to false and any other
        // stepper value to true.
        menuVolume.onValueChanged.AddListener((value) => { soundSettings.backgroundSoundSettings.volume_background_menu = value; });
        menuOrderMusic.onValueChanged += (value) => { soundSettings.backgroundSoundSettings.playbackOrderMenu = Convert.ToBoolean(value); };
        menuMusicEnable.onValueChanged += (value) => { soundSettings.backgroundSoundSettings.enableMenuMusic = Convert.ToBoolean(value); };

        gameVolume.onValueChanged.AddListener((value) => { soundSettings.backgroundSoundSettings.volume_background_game = value; });
        gameOrderMusic.onValueChanged += (value) => { soundSettings.backgroundSoundSettings.playbackOrderGame = Convert.ToBoolean(value); };
        gameMusicEnable.onValueChanged += (value) => { soundSettings.backgroundSoundSettings.enableGameMusic = Convert.ToBoolean(value); };

        // The event slider sets volume_messages, the field SoundManager uses as the announcement
        // volume.
        eventVolume.onValueChanged.AddListener((value) => { soundSettings.effectSoundSettings.volume_messages = value; });
        effectVolume.onValueChanged.AddListener((value) => { soundSettings.effectSoundSettings.volume_effects = value; });
        eventMusicEnable.onValueChanged += (value) => { soundSettings.effectSoundSettings.messagesEnable = Convert.ToBoolean(value); };
        effectMusicEnable.onValueChanged += (value) => { soundSettings.effectSoundSettings.effectsEnable = Convert.ToBoolean(value); };
    }
    
    private void DeleteEvents()
    {
    }
}
