/*
 * Declares the callback-based contract for driving a radio base and the devices reached through
 * it, together with the window, result, priority, command and update-status enums it uses. Every
 * ICommander operation returns void. Most report their outcome through an Action that carries a
 * Base result code, so callers continue their work inside that callback rather than after the call
 * returns. Many operations also take an optional Priority that defaults to Default.
 * SetRadiobaseSettings is the only member with neither a callback nor a priority.
 */
using static LowLevel.Translator;
using Debug = UnityEngine.Debug;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// NULL is -1, so it sits below every real window value, which run from 0 to 5.
/// </summary>
public enum WindowOpen
{
    NULL = -1,
    MainMenu = 0,
    Configurator = 1,
    AdminMenu = 2,
    Scenario = 3,
    FinalStatistic = 4,
    Updating = 5
}

/// <summary>
/// Result codes start at 1, so a default-initialised Base, which is 0, matches no named member.
/// </summary>
public enum Base
{
    OK = 1,
    Fail = 2,
    BaseConnectionFail = 3,
    Busy = 4,
    UndefinedCommand = 5,
    Dunno = 6,
    UIDUndefined = 7
}

/// <summary>
/// Values rise from Low at 0 to Hight at 2, so comparing the numbers orders the priorities.
/// </summary>
public enum Priority
{
    Low = 0,
    Default = 1,
    Hight = 2
}

/// <summary>
/// Values are explicit and not contiguous. 4 to 15 have no member here, and each disable/enable
/// pair takes two adjacent numbers from 16 to 19.
/// </summary>
public enum RadiobaseCommands
{
    RadiobaseInfo = 1,
    requestFrequency = 2,
    changeFrequency = 3,
    search_players_disable = 16,
    search_players_enable = 17,
    feedBack_disable = 18,
    feedBack_enable = 19,
    rnd_number = 20
}

public interface ICommander
{
    void CheckConnection(Action<Base> callback, Priority priority = Priority.Default);
    void FindTranslator(Action<Base, string> callback);
    void GetRadiobaseConfiguration(Radiobase Base, Action<Base> callback);
    void SetRadiobaseCommand(RadiobaseCommands command, Action<Base> callback, Priority priority = Priority.Default);
    /// <summary>
    /// This overload sends a list of int values and hands the caller a byte list alongside the
    /// result code.
    /// </summary>
    void SetRadiobaseCommand(RadiobaseCommands command, List<int> values, Action<Base, List<byte>> callback, Priority priority = Priority.Default);
    void SetRadiobaseSettings(SettingClasses.TranslatorSettings settings);

    /// <summary>
    /// The result code comes last in this callback, after an int and the device list, unlike the
    /// callbacks that lead with Base.
    /// </summary>
    void FindAllDevices(Action<int, List<Device>, Base> callback, Priority priority = Priority.Default);
    void FindDeviceConf(Device device, Action<Base> callback, Priority priority = Priority.Default);

    /// <summary>
    /// Reports only through a string, with no Base code and no priority.
    /// </summary>
    void FindAllDevicesConf(List<Device> bands, Action<string> callback);
    void TestActivate(Action<Base> callback);

    // Headband commands
    void SetIndividual(HeadBand band, CommandInfo command, List<int> values, Action<Base> callback = null, Priority priority = Priority.Default);

    /// <summary>
    /// values and callback both default to null, so a call may pass only the band, tagger and
    /// command.
    /// </summary>
    void SetToTagger(HeadBand band, Tagger tag, LowLevel.Translator.CommandToTagger command, List<int> values = null, Action<Base> callback = null, 
            Priority priority = Priority.Default);

    void SetPresetTagger(TaggerConfigScenario type, HeadBand band, Tagger tag, PresetConfiguration preset, Action<Base> callback, Priority priority = Priority.Default);

    void GetTaggers(HeadBand band, Action<int, List<Tagger>, Base> callback = null, Priority priority = Priority.Default);

    void FindTaggerConf(HeadBand band, Tagger tag, Action<Base> callback, Priority priority = Priority.Default);

    // to control point
    void SetIndividual(ControlPoint point, CommandToControlPoint command, List<int> values, Action<Base> callback = null, Priority priority = Priority.Default);

    void StartRoundAll(Action<Base> callback = null);
    void StopRoundAll(Action<Base> callback = null);

    void StopGameAll(Action<Base> callback = null);
    
    void PauseAll(Action<Base> callback = null);

    void ResumeAll(Action<Base> callback = null);

    void GeneralCommand(CommandInfo command, List<int> values, Action<Base> callback = null);

    void GeneralIndividualCommands(CommandInfo command, List<int> values, List<HeadBand> bands, Action<Base> callback = null);

    /// <summary>
    /// Progress and outcome arrive as an UpdateStatus plus a string, not as a Base code.
    /// </summary>
    void UpdateDevice(Device band, byte[] file, bool shouldWait, Action<UpdateStatus, string> callback);

    void UpdateTagger(HeadBand band, Tagger tag, byte[] file, Action<UpdateStatus, string> callback);

    /// <summary>
    /// Three GetStatus overloads cover a list of bands, a single band and a list of additional
    /// devices, all reporting through a Base callback.
    /// </summary>
    void GetStatus(List<HeadBand> bands, Action<Base> callback);
    void GetStatus(HeadBand band, Action<Base> callback);

    void GetStatus(List<AdditionalDevice> device, Action<Base> callback);

    void ReadEvents(HeadBand band, int timeout, Action<Base, EventPacket> callback);

    void GetMultiEvent(List<Device> devs, Action<Base, List<EventPacket>> callback);
    void SendMultiEvent(List<HeadBand> bands, Action<Base> callback);

    void CheckStatistic(HeadBand band, Action<Base, bool> callback);
}

/// <summary>
/// No explicit values are given, so members number from Loading at 0 to Log at 7 in declaration
/// order. Reordering them changes their numbers.
/// </summary>
public enum UpdateStatus
{
    Loading,
    Completed,
    Error,
    Usb_is_dead,
    RadioBase_is_dead,
    Bad_revision,
    CompletedAll,
    Log,
}
