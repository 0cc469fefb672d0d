/*
 * Loads, stores and applies user-supplied MP3 files for per-event voice sounds and for numbered
 * menu and game background slots. On startup it waits a frame and anchors the music folder under
 * Application.dataPath. It then gathers every input field into one list whose order matches
 * SoundNameEnum and the toggle indices, and decodes any MP3s found in the preset folder into the
 * shared CustomVoiceSound container. After that it restores toggles, countdown timings and
 * settings from a JSON file. UI actions go through static wrappers to the single instance: each
 * picks a file through FileManager, writes or deletes the MP3 on disk, and refreshes the
 * container. When the linked OnDestroyCallback fires, toggles, timings and settings are written
 * back to JSON, while clips persist only as MP3 files.
 */
using Saver;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Three orderings must stay in step: SoundNameEnum ordinals, the order of allFields built in
/// SoundFieldsInList, and the hardcoded toggle indices in PutSoundInGame and PutParams (0–37 single
/// sounds, 38–47 menu backgrounds, 48–57 game backgrounds). Adding a sound means updating all three
/// plus the +18 check in Start.
/// </summary>
public class CustomSoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static Pick/Set wrapper dereferences it, so calling them before Awake
    /// throws a NullReferenceException.
    /// </summary>
    public static CustomSoundManager instance;

    [Header("Sound inputFields")]
    [SerializeField] SoundInputField startGameSIF;
    [SerializeField] SoundInputField startRoundSIF;
    [SerializeField] SoundInputField stopGameSIF;
    [SerializeField] SoundInputField pauseGameSIF;
    [SerializeField] SoundInputField unPauseGameSIF;
    [SerializeField] SoundInputField endGameSIF;
    /// <summary>
    /// The four end-in fields also show a timing value, pushed in through SetInputFieldParams by
    /// PutParams.
    /// </summary>
    [SerializeField] SoundInputField endIn1SecSIF;
    [SerializeField] SoundInputField endIn2SecSIF;
    [SerializeField] SoundInputField endIn3SecSIF;
    [SerializeField] SoundInputField endIn4SecSIF;
    [SerializeField] SoundInputField winRedSIF;
    [SerializeField] SoundInputField winBlueSIF;
    [SerializeField] SoundInputField winYellowSIF;
    [SerializeField] SoundInputField winGreenSIF;
    [SerializeField] SoundInputField missionCompleteSIF;
    [SerializeField] SoundInputField CPcapturedRedSIF;
    [SerializeField] SoundInputField CPcapturedBlueSIF;
    [SerializeField] SoundInputField CPcapturedYellowSIF;
    [SerializeField] SoundInputField CPcapturedGreenSIF;
    [SerializeField] SoundInputField bombPlantedRedSIF;
    [SerializeField] SoundInputField bombPlantedBlueSIF;
    [SerializeField] SoundInputField bombPlantedYellowSIF;
    [SerializeField] SoundInputField bombPlantedGreenSIF;
    [SerializeField] SoundInputField bombDefusecSIF;
    [SerializeField] SoundInputField bombExplodeSIF;
    [SerializeField] SoundInputField baseCapturedRedSIF;
    [SerializeField] SoundInputField baseCapturedBlueSIF;
    [SerializeField] SoundInputField baseCapturedYellowSIF;
    [SerializeField] SoundInputField baseCapturedGreenSIF;
    [SerializeField] SoundInputField teamLeadRedSIF;
    [SerializeField] SoundInputField teamLeadBlueSIF;
    [SerializeField] SoundInputField teamLeadYellowSIF;
    [SerializeField] SoundInputField teamLeadGreenSIF;
    [SerializeField] SoundInputField vipDeadRedSIF;
    [SerializeField] SoundInputField vipDeadBlueSIF;
    [SerializeField] SoundInputField vipDeadYellowSIF;
    [SerializeField] SoundInputField vipDeadGreenSIF;
    [SerializeField] SoundInputField countDownSIF;

    [Header("BackGround inputFields")]
    [SerializeField] SoundInputField[] menuBackgroundSIF;
    [Header("BackGround inputFields")]
    [SerializeField] SoundInputField[] gameBackgroundSIF;

    [Header("MAGIC")]
    [SerializeField] OnDestroyCallback onDestroyCallback;


    /// <summary>
    /// Built once in Start; index i here is index i of the saved toggles array, so this order is
    /// part of the file format.
    /// </summary>
    List<SoundInputField> allFields;

    /// <summary>
    /// Valid only after Start; before that allFields is null and reading this throws.
    /// </summary>
    public int AllFieldsCount => allFields.Count;

    /// <summary>
    /// Awake subscribes the sound container refresh and SoundManager.UpdateBackgroundSound;
    /// PutParams raises it after a background slot changes unless told not to.
    /// </summary>
    public Action onBackgroundMusicChange;

    [Header("Containers")]
    [SerializeField] CustomVoiceSound customVoiceContainer;
    [SerializeField] SoundContainer soundContainer;
    [SerializeField] SoundSettings soundSettings;

    [Header("Default sound settings")]
    [SerializeField] SoundSaveClass defaultSaveClass;

    private void Awake()
    {
        // Destroy removes the older component, not its GameObject, so the most recently awakened
        // manager becomes the instance.
        if (instance != null) Destroy(instance);
        instance = this;

        // Saving is tied to the lifetime of the callback object rather than this component.
        onDestroyCallback.onDestroyCallback += SaveJson;
        // Both handlers run, in this order, each time PutParams changes a background slot with
        // notification enabled.
        onBackgroundMusicChange += soundContainer.UpdateContainer;
        onBackgroundMusicChange += SoundManager.UpdateBackgroundSound;
    }

    IEnumerator Start()
    {
        // Resumes on the next frame, after the Start methods of this frame have run.
        yield return null; //Если dontDestroyOnLoad то Паузу можно убрать

        // Turns the relative folder into an absolute one under Application.dataPath; any disk
        // access before this line would use the bare relative string. Start runs once, so the
        // prefix is applied once.
        Fullpath = Application.dataPath + Fullpath;

        // Must run before the count check and LoadSoundsJson, both of which index allFields.
        SoundFieldsInList();

        // 40 enum values plus 18 gives 58, the expected 38 single fields plus 10 + 10 background
        // fields: the two background enum values each stand for ten fields, adding 9 + 9. A
        // mismatch only logs; loading continues.
        if (Enum.GetValues(typeof(SoundNameEnum)).Length + 18 != allFields.Count)
        {
            Debug.LogError("allFields array have not some fields");
        }

        // Any exception from loading, such as an index out of range when a saved toggles array is
        // shorter than allFields, is discarded, leaving whatever was applied before the failure in
        // place.
        try
        {
            LoadSoundsJson();
        }
        catch { }

    }

    /// <summary>
    /// JSON shape of the saved settings. toggles is indexed like allFields; lastSoundTime holds the
    /// end-in timings in order endIn1Sec to endIn4Sec; the remaining fields are filled and applied
    /// by SoundSettings.
    /// </summary>
    [Serializable]
    public class SoundSaveClass
    {
        public bool[] toggles;
        public bool playbackOrderMenu;
        public bool enableMenu;
        public float volumeMenu;
        public bool playbackOrderGame;
        public bool enableGame;
        public float volumeGame;
        public bool enableEvents;
        public float volumeEvents;
        public bool enableEffects;
        public float volumeEffects;

        public int[] lastSoundTime;
    }

    /// <summary>
    /// Two passes: first rebuild every clip from MP3 files in the preset folder, then overlay
    /// toggles, timings and settings from JSON. Clips go in with haveToggle false, so the file pass
    /// never touches toggle flags.
    /// </summary>
    private void LoadSoundsJson()
    {
        //Get sounds from files

        foreach (SoundNameEnum soundNameEnum in Enum.GetValues(typeof(SoundNameEnum)))
        {
            // A missing file gives null, which empties the slot and clears its field's name.
            AudioClip clip = GetAudioClip(soundNameEnum);
            // For menuBackground and gameBackground PutSoundInGame has no case and returns false;
            // those are handled by the numbered loop below.
            PutSoundInGame(clip, soundNameEnum, haveToggle: false, toggle: false);
        }


        // Slots 0–9 read files like menuBackground_0.mp3. shouldUpdateContainer is false, so
        // onBackgroundMusicChange is not raised twenty times; one refresh happens at the end. The
        // container's background arrays and both field arrays need at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            AudioClip clip = GetAudioClip(SoundNameEnum.menuBackground.ToString() + "_" + i);
            PutParams(SoundNameEnum.menuBackground, i, clip, false, false, false);
            clip = GetAudioClip(SoundNameEnum.gameBackground.ToString() + "_" + i);
            PutParams(SoundNameEnum.gameBackground, i, clip, false, false, false);
        }

        //Get sounds from json

        SoundSaveClass soundSaveClass = Saver.Saver.LoadSingle<SoundSaveClass>(Fullpath + presetName + "/" + fileName, true);

        // With no saved file every toggle starts enabled, one entry per field (58 when the counts
        // match).
        if (soundSaveClass == null)
        {
            soundSaveClass = defaultSaveClass;

            customVoiceContainer.toggles = new bool[allFields.Count];
            for (int i = 0; i < customVoiceContainer.toggles.Length; i++)
            {
                customVoiceContainer.toggles[i] = true;
            }
        }
        else
        {
            // The loaded array becomes the container's toggles itself, so later writes by
            // PutSoundInGame and PutParams change this same array.
            customVoiceContainer.toggles = soundSaveClass.toggles;
            for (int i = 0; i < allFields.Count; i++)
            {
                // The saved array must have at least allFields.Count entries; a shorter one throws
                // here, Start swallows it, and the timing and settings steps below are skipped.
                allFields[i].ApplyToggle(soundSaveClass.toggles[i], false);
            }

            // An empty array keeps the container's existing timings.
            if (soundSaveClass.lastSoundTime.Length != 0)
            {
                // Assigned by reference; the PutParams calls then write each value back into the
                // same array and push it into the four end-in input fields. At least four entries
                // are required.
                customVoiceContainer.last_time_time = soundSaveClass.lastSoundTime;

                PutParams(SoundNameEnum.endIn1Sec, customVoiceContainer.last_time_time[0]);
                PutParams(SoundNameEnum.endIn2Sec, customVoiceContainer.last_time_time[1]);
                PutParams(SoundNameEnum.endIn3Sec, customVoiceContainer.last_time_time[2]);
                PutParams(SoundNameEnum.endIn4Sec, customVoiceContainer.last_time_time[3]);
            }

            // Settings are applied only when a file was loaded.
            soundSettings.SetSettings(soundSaveClass);
        }

        // One notification after all slots are filled, in place of the per-slot background
        // notifications suppressed above.
        SoundContainer.onUpdate?.Invoke();
        // Called directly because the background slots were loaded without raising
        // onBackgroundMusicChange.
        SoundManager.UpdateBackgroundSound();
    }

    void SoundFieldsInList()
    {
        // Order mirrors SoundNameEnum from startGame to countDown, giving indices 0–37 that match
        // the toggle indices in PutSoundInGame.
        allFields = new List<SoundInputField>
        {
            startGameSIF,
            startRoundSIF,
            stopGameSIF,
            pauseGameSIF,
            unPauseGameSIF,
            endGameSIF,
            endIn1SecSIF,
            endIn2SecSIF,
            endIn3SecSIF,
            endIn4SecSIF,
            winRedSIF,
            winBlueSIF,
            winYellowSIF,
            winGreenSIF,
            missionCompleteSIF,
            CPcapturedRedSIF,
            CPcapturedBlueSIF,
            CPcapturedYellowSIF,
            CPcapturedGreenSIF,
            bombPlantedRedSIF,
            bombPlantedBlueSIF,
            bombPlantedYellowSIF,
            bombPlantedGreenSIF,
            bombDefusecSIF,
            bombExplodeSIF,
            baseCapturedRedSIF,
            baseCapturedBlueSIF,
            baseCapturedYellowSIF,
            baseCapturedGreenSIF,
            teamLeadRedSIF,
            teamLeadBlueSIF,
            teamLeadYellowSIF,
            teamLeadGreenSIF,
            vipDeadRedSIF,
            vipDeadBlueSIF,
            vipDeadYellowSIF,
            vipDeadGreenSIF,
            countDownSIF,
        };

        // Menu fields take the next indices (38 onward), then game fields (48 onward when there
        // are ten menu fields), matching the offsets in PutParams.
        allFields.AddRange(menuBackgroundSIF);
        allFields.AddRange(gameBackgroundSIF);
    }

    /// <summary>
    /// Static entry point for UI; forwards to the single instance.
    /// </summary>
    public static void PickSound(SoundNameEnum soundName, SoundInputField textUI)
    {
        instance._PickSound(soundName, textUI);
    }

    void _PickSound(SoundNameEnum soundName, SoundInputField textUI)
    {
        // All work happens in the callback, once FileManager delivers the chosen clip and its raw
        // bytes.
        FileManager.instance.LoadSound((audioClip, data) =>
        {
            // Both values must be present to keep the pick; otherwise the stored file is deleted
            // and the name cleared, so a null result removes the previous custom sound.
            if (audioClip != null && data != null)
            {
                // Bytes are written as <preset>/<name>.mp3, the same path GetAudioClip reads on
                // the next start.
                SaveSound(data, soundName.ToString());
                textUI.SetName(presetName + "/" + soundName.ToString());
            }
            else
            {
                DeleteSound(soundName.ToString());
                textUI.RemoveName();
            }

            // The toggle flag is left as is; a null clip empties the container slot.
            PutSoundInGame(audioClip, soundName);

            soundContainer.UpdateContainer();

        });
    }

    /// <summary>
    /// shouldupdateContainer lets a caller flipping many toggles skip the container refresh on each
    /// one.
    /// </summary>
    public static void PickToggle(bool value, SoundNameEnum soundName, bool shouldupdateContainer = true)
    {
        instance._PickToggle(value, soundName, shouldupdateContainer);
    }

    void _PickToggle(bool value, SoundNameEnum soundName, bool shouldupdateContainer = true)
    {
        switch (value)
        {
            case true:
                // Enabling reloads and decodes the file from disk. When no file exists nothing
                // changes, including the toggle flag.
                AudioClip clip = GetAudioClip(soundName);
                if (clip != null)
                {
                    PutSoundInGame(clip, soundName, haveToggle: true, toggle: value);
                }
                break;

            case false:
                // Disabling drops the clip from the container but keeps the MP3 on disk, so
                // enabling later restores it.
                PutSoundInGame(null, soundName, haveToggle: true, toggle: value);
                break;
        }

        if(shouldupdateContainer)
            soundContainer.UpdateContainer();
    }

    public static void PicktoggleBackground(bool value, SoundNameEnum soundName, int index)
    {
        instance._PicktoggleBackground(value, soundName, index);
    }

    /// <summary>
    /// Unlike _PickToggle, the enabled path calls PutParams even when the file is missing, so the
    /// toggle flag is set to true with an empty slot.
    /// </summary>
    public void _PicktoggleBackground(bool value, SoundNameEnum soundName, int index)
    {
        switch (value)
        {
            case true:
                AudioClip clip = GetAudioClip(soundName.ToString() + "_" + index);
                // index picks the slot; for example index 2 with gameBackground reads
                // gameBackground_2.mp3 and writes toggles[50].
                PutParams(soundName, index, clip, true, value);
                break;

            case false:
                PutParams(soundName, index, null, true, value);
                break;
        }

        soundContainer.UpdateContainer();
    }

    //Background
    public static void SetParams(SoundNameEnum soundName, int value)
    {
        instance._SetParams(soundName, value);
    }

    /// <summary>
    /// Same flow as PickSound but for a numbered background slot; the file name gets an
    /// _&lt;value&gt; suffix.
    /// </summary>
    public static void SetMusicbackground(SoundNameEnum soundName, int value, SoundInputField textUI)
    {
        instance._SetMusicbackground(soundName, value, textUI);
    }

    public void _SetMusicbackground(SoundNameEnum soundName, int value, SoundInputField textUI)
    {
        FileManager.instance.LoadSound((audioClip, data) =>
        {
            if (audioClip != null && data != null)
            {
                // For example value 4 with menuBackground writes menuBackground_4.mp3 in the
                // preset folder.
                SaveSound(data, soundName.ToString() + "_" + value);
                textUI.SetName(presetName + "/" + soundName.ToString() + "_" + value);
            }
            else
            {
                DeleteSound(soundName.ToString() + "_" + value);
                textUI.RemoveName();
            }

            // haveToggle stays false, so the slot's toggle flag is untouched; PutParams raises
            // onBackgroundMusicChange.
            PutParams(soundName, value, audioClip);

            soundContainer.UpdateContainer();

        });
    }

    /// <summary>
    /// For endIn1Sec–endIn4Sec, value is the timing stored into last_time_time and shown in the
    /// field. For the background names value is a slot index and, since no clip is passed, that
    /// slot is emptied and its name cleared.
    /// </summary>
    void _SetParams(SoundNameEnum soundName, int value)
    {
        PutParams(soundName, value);
        soundContainer.UpdateContainer();
    }


    /// <summary>
    /// Returns null when the file is absent; otherwise reads the whole file, decodes it with
    /// NAudioPlayer.FromMp3Data and logs how long decoding took.
    /// </summary>
    AudioClip GetAudioClip(SoundNameEnum soundName)
    {
        // With the defaults after Start this is <dataPath>/customize/music/default/<enum
        // name>.mp3.
        string file = Fullpath + presetName + "/" + soundName.ToString() + ".mp3";
        if (!File.Exists(file)) return null;

        byte[] data = File.ReadAllBytes(file);

        AudioClip audioClip = null;

        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();

        audioClip = NAudioPlayer.FromMp3Data(data);

        stopWatch.Stop();
        // Get the elapsed time as a TimeSpan value.
        TimeSpan ts = stopWatch.Elapsed;
        // Formats as hours:minutes:seconds.hundredths; 1.234 s becomes 00:00:01.23 because 234 ms
        // / 10 = 23.
        string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
        Debug.Log("RunTime FromMp3Data " + elapsedTime);

        return audioClip;
    }
    /// <summary>
    /// Same as the enum overload but takes a ready-made name, used for numbered background files
    /// such as gameBackground_7.
    /// </summary>
    AudioClip GetAudioClip(string soundName)
    {
        string file = Fullpath + presetName + "/" + soundName + ".mp3";
        if (!File.Exists(file)) return null;

        byte[] data = File.ReadAllBytes(file);

        AudioClip audioClip = null;

        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();

        audioClip = NAudioPlayer.FromMp3Data(data);

        // Get the elapsed time as a TimeSpan value.
        TimeSpan ts = stopWatch.Elapsed;
        string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
        Debug.Log("RunTime FromMp3Data " + elapsedTime);

        return audioClip;
    }


    /// <summary>
    /// Creates the preset folder on first use; an existing file of the same name is overwritten.
    /// fileName is given without the .mp3 extension.
    /// </summary>
    public void SaveSound(byte[] bytes, string fileName)
    {
        string path = Fullpath + presetName + "/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        File.WriteAllBytes(path + fileName + ".mp3", bytes);
    }

    /// <summary>
    /// A missing file is not an error: the method simply returns.
    /// </summary>
    public void DeleteSound(string fileName)
    {
        string path = Fullpath + presetName + "/" + fileName + ".mp3";
        if (!File.Exists(path)) return;
        File.Delete(path);


    }



    /// <summary>
    /// Dual-purpose setter: for the four end-in names value is a timing; for the two background
    /// names value is a slot index 0–9 and clip and toggle fill that slot. Other names match no
    /// case and have no effect.
    /// </summary>
    void PutParams(SoundNameEnum soundName, int value, AudioClip clip = null, bool haveToggle = false, bool toggle = false, bool shouldUpdateContainer = true)
    {
        switch (soundName)
        {
            case SoundNameEnum.endIn1Sec:
                // Indices 0–3 follow endIn1Sec–endIn4Sec; this is the same array SaveJson writes
                // as lastSoundTime.
                customVoiceContainer.last_time_time[0] = value;
                endIn1SecSIF.SetInputFieldParams(value);
                break;

            case SoundNameEnum.endIn2Sec:
                customVoiceContainer.last_time_time[1] = value;
                endIn2SecSIF.SetInputFieldParams(value);
                break;

            case SoundNameEnum.endIn3Sec:
                customVoiceContainer.last_time_time[2] = value;
                endIn3SecSIF.SetInputFieldParams(value);
                break;

            case SoundNameEnum.endIn4Sec:
                customVoiceContainer.last_time_time[3] = value;
                endIn4SecSIF.SetInputFieldParams(value);
                break;

            case SoundNameEnum.menuBackground:
                // value must be a valid index into both the container array and menuBackgroundSIF.
                customVoiceContainer.menu_background[value] = clip;
                if (clip)
                {
                    menuBackgroundSIF[value].SetName(presetName + "/" + soundName.ToString() + "_" + value);
                }
                else
                {
                    menuBackgroundSIF[value].RemoveName();
                }

                if (haveToggle)
                {
                    // Menu toggles sit after the 38 single-sound toggles: slot 3 gives index 41.
                    customVoiceContainer.toggles[38 + value] = toggle;
                }

                // Raising the event runs soundContainer.UpdateContainer and
                // SoundManager.UpdateBackgroundSound; LoadSoundsJson passes false to batch this.
                if (shouldUpdateContainer)
                    onBackgroundMusicChange?.Invoke();

                break;


            case SoundNameEnum.gameBackground:

                customVoiceContainer.game_background[value] = clip;
                if (clip)
                {
                    gameBackgroundSIF[value].SetName(presetName + "/" + soundName.ToString() + "_" + value);
                }
                else
                {
                    gameBackgroundSIF[value].RemoveName();
                }

                if (haveToggle)
                {
                    // Game toggles start at 48: slot 3 gives index 51, which assumes ten menu
                    // slots before them.
                    customVoiceContainer.toggles[48 + value] = toggle;
                }

                if (shouldUpdateContainer)
                    onBackgroundMusicChange?.Invoke();

                break;
        }
    }

    /// <summary>
    /// Each case stores the clip in its container slot, optionally writes the toggle at the index
    /// equal to the enum's ordinal, and sets or clears the field's name. Returns false only for
    /// names with no case (the two background names); the callers shown ignore the result.
    /// </summary>
    bool PutSoundInGame(AudioClip clip, SoundNameEnum soundName, bool haveToggle = false, bool toggle = false)
    {
        switch (soundName)
        {
            case SoundNameEnum.startGame:
                customVoiceContainer.game_start = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[0] = toggle;

                // A null clip tests false, so the field's name is cleared.
                if (clip)
                {
                    // Passes the preset-relative name, for example default/startGame.
                    startGameSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    startGameSIF.RemoveName();
                }
                break;

            case SoundNameEnum.startRound:
                customVoiceContainer.round_start = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[1] = toggle;

                if (clip)
                {
                    startRoundSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    startRoundSIF.RemoveName();
                }
                break;

            case SoundNameEnum.stopGame:
                customVoiceContainer.round_stop = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[2] = toggle;

                if (clip)
                {
                    stopGameSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    stopGameSIF.RemoveName();
                }
                break;

            case SoundNameEnum.pauseGame:
                customVoiceContainer.round_pause = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[3] = toggle;

                if (clip)
                {
                    pauseGameSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    pauseGameSIF.RemoveName();
                }
                break;

            case SoundNameEnum.unPauseGame:
                customVoiceContainer.round_unPause = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[4] = toggle;

                if (clip)
                {
                    unPauseGameSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    unPauseGameSIF.RemoveName();
                }
                break;

            case SoundNameEnum.endGame:
                customVoiceContainer.game_end = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[5] = toggle;

                if (clip)
                {
                    endGameSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    endGameSIF.RemoveName();
                }
                break;

            case SoundNameEnum.endIn1Sec:
                // The four end-in clips use last_sound indices 0–3, matching the timing indices in
                // PutParams.
                customVoiceContainer.last_sound[0] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[6] = toggle;

                if (clip)
                {
                    endIn1SecSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    endIn1SecSIF.RemoveName();
                }
                break;

            case SoundNameEnum.endIn2Sec:
                customVoiceContainer.last_sound[1] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[7] = toggle;

                if (clip)
                {
                    endIn2SecSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    endIn2SecSIF.RemoveName();
                }
                break;

            case SoundNameEnum.endIn3Sec:
                customVoiceContainer.last_sound[2] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[8] = toggle;

                if (clip)
                {
                    endIn3SecSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    endIn3SecSIF.RemoveName();
                }
                break;

            case SoundNameEnum.endIn4Sec:
                customVoiceContainer.last_sound[3] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[9] = toggle;

                if (clip)
                {
                    endIn4SecSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    endIn4SecSIF.RemoveName();
                }
                break;

            case SoundNameEnum.winRed:
                // Team order red, blue, yellow, green maps to indices 0–3 here and in the other
                // four-team arrays.
                customVoiceContainer.team_win[0] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[10] = toggle;

                if (clip)
                {
                    winRedSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    winRedSIF.RemoveName();
                }
                break;

            case SoundNameEnum.winBlue:
                customVoiceContainer.team_win[1] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[11] = toggle;

                if (clip)
                {
                    winBlueSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    winBlueSIF.RemoveName();
                }
                break;

            case SoundNameEnum.winYellow:
                customVoiceContainer.team_win[2] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[12] = toggle;

                if (clip)
                {
                    winYellowSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    winYellowSIF.RemoveName();
                }
                break;

            case SoundNameEnum.winGreen:
                customVoiceContainer.team_win[3] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[13] = toggle;

                if (clip)
                {
                    winGreenSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    winGreenSIF.RemoveName();
                }
                break;

            case SoundNameEnum.missionComplete:
                customVoiceContainer.mission_complete = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[14] = toggle;

                if (clip)
                {
                    missionCompleteSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    missionCompleteSIF.RemoveName();
                }
                break;

            case SoundNameEnum.CPcapturedRed:
                customVoiceContainer.cpCaptured[0] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[15] = toggle;

                if (clip)
                {
                    CPcapturedRedSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    CPcapturedRedSIF.RemoveName();
                }
                break;

            case SoundNameEnum.CPcapturedBlue:
                customVoiceContainer.cpCaptured[1] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[16] = toggle;

                if (clip)
                {
                    CPcapturedBlueSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    CPcapturedBlueSIF.RemoveName();
                }
                break;

            case SoundNameEnum.CPcapturedYellow:
                customVoiceContainer.cpCaptured[2] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[17] = toggle;

                if (clip)
                {
                    CPcapturedYellowSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    CPcapturedYellowSIF.RemoveName();
                }
                break;

            case SoundNameEnum.CPcapturedGreen:
                customVoiceContainer.cpCaptured[3] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[18] = toggle;

                if (clip)
                {
                    CPcapturedGreenSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    CPcapturedGreenSIF.RemoveName();
                }
                break;

            case SoundNameEnum.bombPlantedRed:
                customVoiceContainer.bomb_win[0] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[19] = toggle;

                if (clip)
                {
                    bombPlantedRedSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    bombPlantedRedSIF.RemoveName();
                }
                break;

            case SoundNameEnum.bombPlantedBlue:
                customVoiceContainer.bomb_win[1] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[20] = toggle;

                if (clip)
                {
                    bombPlantedBlueSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    bombPlantedBlueSIF.RemoveName();
                }
                break;

            case SoundNameEnum.bombPlantedYellow:
                customVoiceContainer.bomb_win[2] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[21] = toggle;

                if (clip)
                {
                    bombPlantedYellowSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    bombPlantedYellowSIF.RemoveName();
                }
                break;

            case SoundNameEnum.bombPlantedGreen:
                customVoiceContainer.bomb_win[3] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[22] = toggle;

                if (clip)
                {
                    bombPlantedGreenSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    bombPlantedGreenSIF.RemoveName();
                }
                break;

            // Enum name bomdDefused maps to the bombDefusecSIF field and toggle 23.
            case SoundNameEnum.bomdDefused:
                customVoiceContainer.bomb_defuse = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[23] = toggle;

                if (clip)
                {
                    bombDefusecSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    bombDefusecSIF.RemoveName();
                }
                break;

            case SoundNameEnum.bombExplode:
                customVoiceContainer.bomb_explode = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[24] = toggle;

                if (clip)
                {
                    bombExplodeSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    bombExplodeSIF.RemoveName();
                }
                break;

            case SoundNameEnum.baseCapturedRed:
                customVoiceContainer.baseCaptured[0] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[25] = toggle;

                if (clip)
                {
                    baseCapturedRedSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    baseCapturedRedSIF.RemoveName();
                }
                break;

            case SoundNameEnum.baseCapturedBlue:
                customVoiceContainer.baseCaptured[1] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[26] = toggle;

                if (clip)
                {
                    baseCapturedBlueSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    baseCapturedBlueSIF.RemoveName();
                }
                break;

            case SoundNameEnum.baseCapturedYellow:
                customVoiceContainer.baseCaptured[2] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[27] = toggle;

                if (clip)
                {
                    baseCapturedYellowSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    baseCapturedYellowSIF.RemoveName();
                }
                break;

            case SoundNameEnum.baseCapturedGreen:
                customVoiceContainer.baseCaptured[3] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[28] = toggle;

                if (clip)
                {
                    baseCapturedGreenSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    baseCapturedGreenSIF.RemoveName();
                }
                break;

            case SoundNameEnum.teamLeadRed:
                customVoiceContainer.lead_tead[0] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[29] = toggle;

                if (clip)
                {
                    teamLeadRedSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    teamLeadRedSIF.RemoveName();
                }
                break;

            case SoundNameEnum.teamLeadBlue:
                customVoiceContainer.lead_tead[1] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[30] = toggle;

                if (clip)
                {
                    teamLeadBlueSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    teamLeadBlueSIF.RemoveName();
                }
                break;

            case SoundNameEnum.teamLeadYellow:
                customVoiceContainer.lead_tead[2] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[31] = toggle;

                if (clip)
                {
                    teamLeadYellowSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    teamLeadYellowSIF.RemoveName();
                }
                break;

            case SoundNameEnum.teamLeadGreen:
                customVoiceContainer.lead_tead[3] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[32] = toggle;

                if (clip)
                {
                    teamLeadGreenSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    teamLeadGreenSIF.RemoveName();
                }
                break;

            case SoundNameEnum.vipDeadRed:
                customVoiceContainer.vip_dead[0] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[33] = toggle;

                if (clip)
                {
                    vipDeadRedSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    vipDeadRedSIF.RemoveName();
                }
                break;

            case SoundNameEnum.vipDeadBlue:
                customVoiceContainer.vip_dead[1] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[34] = toggle;

                if (clip)
                {
                    vipDeadBlueSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    vipDeadBlueSIF.RemoveName();
                }
                break;

            case SoundNameEnum.vipDeadYellow:
                customVoiceContainer.vip_dead[2] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[35] = toggle;

                if (clip)
                {
                    vipDeadYellowSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    vipDeadYellowSIF.RemoveName();
                }
                break;

            case SoundNameEnum.vipDeadGreen:
                customVoiceContainer.vip_dead[3] = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[36] = toggle;

                if (clip)
                {
                    vipDeadGreenSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    vipDeadGreenSIF.RemoveName();
                }
                break;

            // countDown is the last single sound; its toggle 37 is the final index before the
            // background block.
            case SoundNameEnum.countDown:
                customVoiceContainer.countdown = clip;
                if (haveToggle)
                    customVoiceContainer.toggles[37] = toggle;

                if (clip)
                {
                    countDownSIF.SetName(presetName + "/" + soundName.ToString());
                }
                else
                {
                    countDownSIF.RemoveName();
                }
                break;

            // menuBackground and gameBackground land here.
            default:
                return false;
        }

        return true;
    }

    //SaveClass
    //Sounds don't save in json file because if we want to save sound in json file we have to save sound bytes. It closed to 1 minute less value of sound quality

    string Fullpath = "/customize/music/",
           path = "customize/music/",
           presetName = "default",
           fileName = "customMusicSettings.json";

    /// <summary>
    /// Ordinal order is the index scheme for allFields and toggles; reordering or inserting values
    /// shifts saved toggle positions and breaks the hardcoded indices.
    /// </summary>
    public enum SoundNameEnum
    {
        startGame, startRound,
        stopGame, pauseGame, unPauseGame, endGame,
        endIn1Sec, endIn2Sec, endIn3Sec, endIn4Sec,
        winRed, winBlue, winYellow, winGreen,
        missionComplete,
        CPcapturedRed, CPcapturedBlue, CPcapturedYellow, CPcapturedGreen,
        bombPlantedRed, bombPlantedBlue, bombPlantedYellow, bombPlantedGreen, bomdDefused, bombExplode,
        baseCapturedRed, baseCapturedBlue, baseCapturedYellow, baseCapturedGreen,
        teamLeadRed, teamLeadBlue, teamLeadYellow, teamLeadGreen,
        vipDeadRed, vipDeadBlue, vipDeadYellow, vipDeadGreen,
        countDown,
        /// <summary>
        /// These two stand for ten slots each and are handled by PutParams rather than
        /// PutSoundInGame.
        /// </summary>
        menuBackground, gameBackground,
    }

    /// <summary>
    /// Runs from onDestroyCallback and relies on Start having built allFields. Toggles are read
    /// from each field's toggle value, not from customVoiceContainer.toggles.
    /// </summary>
    void SaveJson()
    {
        // Only logs; saving continues.
        if (allFields[0] == null)
        {
            Debug.LogError("allFields[0] is disable");
        }

        SoundSaveClass soundSaveClass = new SoundSaveClass();

        // SoundSettings fills the enable and volume fields of the new object.
        soundSettings.GetSettings(soundSaveClass);
        // Stored by reference and written out as the four end-in timings.
        soundSaveClass.lastSoundTime = customVoiceContainer.last_time_time;
        soundSaveClass.toggles = new bool[allFields.Count];
        for (int i = 0; i < allFields.Count; i++)
        {
            soundSaveClass.toggles[i] = allFields[i].toggle;
        }

        // Writes <Fullpath><preset>/customMusicSettings.json, the file LoadSoundsJson reads on the
        // next start.
        Saver.Saver.SaveSinglePath(Fullpath + presetName + "/", fileName, soundSaveClass);
    }
}
