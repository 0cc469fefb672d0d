using System;
using System.Collections.Generic;
using UnityEngine;
using static LowLevel.Translator;

/// <summary>
/// The bridge between the console and the radio link: it makes the commander and runs every device
/// call through it.
/// </summary>
public class Handler : MonoBehaviour
{
    public static Handler instance;

    public ICommander commander;

    [SerializeField] private RadiobaseAdder radiobaseAdder;
    [SerializeField] private MessagesCofigurator messagesCofigurator;
    [SerializeField] private HeadbandsAdder headbandsAdder;
    [SerializeField] private AdditionalAdder additionalAdder;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
        commander = InterfaceReciever.RecieveIConfForm(gameObject);
    }

    private void Start()
    {
        FindRadiobase();
    }

    #region Radio base and devices
    /// <summary>
    /// Finds the base on the serial ports and shows its info, or the radio-base-not-found message.
    /// </summary>
    public void FindRadiobase()
    {
        commander.FindTranslator((msg, id) =>
        {
            if (msg != Base.OK)
            {
                radiobaseAdder.DeleteRadiobase();
                messagesCofigurator.ShowDeviceMessage(MessagesCofigurator.MessageBlock.RadiobaseNotFound);
                return;
            }
            Radiobase radiobase = new Radiobase();
            commander.GetRadiobaseConfiguration(radiobase, (config) =>
            {
                if (config == Base.OK)
                {
                    radiobaseAdder.AddRadiobase(radiobase);
                    messagesCofigurator.ShowDeviceMessage(MessagesCofigurator.MessageBlock.OK);
                }
                else
                {
                    messagesCofigurator.ShowDeviceMessage(MessagesCofigurator.MessageBlock.RadiobseFail);
                }
            });
        });
    }

    /// <summary>
    /// Lists the devices the base hears and puts each one whose configuration answers in its list.
    /// </summary>
    public void FindAllHeadbands()
    {
        GetAllDevices((devices, msg) =>
        {
            if (msg != Base.OK)
            {
                return;
            }
            foreach (Device device in devices)
            {
                GetDeviceConf(device, (conf) =>
                {
                    if (conf == Base.OK)
                    {
                        PutDeviceInContent(device);
                    }
                });
            }
        });
    }

    public void TestActivate()
    {
        commander.TestActivate(null);
    }

    public void GetAllDevices(Action<List<Device>, Base> callback, Priority priority = Priority.Default)
    {
        commander.FindAllDevices((count, devices, msg) => callback(devices, msg), priority);
    }

    public void GetDeviceConf(Device device, Action<Base> callback, Priority priority = Priority.Default)
    {
        commander.FindDeviceConf(device, callback, priority);
    }

    /// <summary>
    /// A device whose configuration is known goes to the headband or the control-point list; a
    /// control point joins the game, and the listed headband as a player.
    /// </summary>
    public void PutDeviceInContent(Device device)
    {
        if (device.IsControlPoint)
        {
            ControlPoint point = new ControlPoint { uid = device.uid, config = device.config };
            Saver.AdditionalNameSaver.LoadName(point);
            additionalAdder.AddAdditional(point);
            Gameplay.instance.PutAdditionalInGame(point);
        }
        else
        {
            headbandsAdder.AddHeadband(FromDeviceToHeadband(device));
            Gameplay.instance.PutPlayerToGame(headbandsAdder.allHeadBands.Find(band => band.uid == device.uid));
        }
    }

    /// <summary>
    /// A headband stays itself and a tagger is none; a device found undefined becomes a headband
    /// with its configuration.
    /// </summary>
    public static HeadBand FromDeviceToHeadband(Device device)
    {
        if (device is HeadBand || device is Tagger)
        {
            return device as HeadBand;
        }
        HeadBand band = new HeadBand { uid = device.uid };
        if (device.config != null)
        {
            band.config = device.config;
        }
        return band;
    }

    /// <summary>
    /// A tagger stays itself and a headband is none; another device becomes a tagger with its
    /// configuration.
    /// </summary>
    public static Tagger FromDeviceToTagger(Device device)
    {
        if (device is Tagger || device is HeadBand)
        {
            return device as Tagger;
        }
        Tagger tag = new Tagger { uid = device.uid };
        if (device.config != null)
        {
            tag.config = device.config;
        }
        return tag;
    }

    public void SendRadiobaseCommand(RadiobaseCommands command, Action<Base> callback)
    {
        commander.SetRadiobaseCommand(command, callback);
    }
    #endregion

    #region Configurations
    public void GetTaggers(HeadBand band, Action callback, Priority priority = Priority.Default)
    {
        commander.GetTaggers(band, (count, taggers, msg) =>
        {
            band.SeeTaggers(taggers, 25);
            callback?.Invoke();
        }, priority);
    }

    /// <summary>
    /// Reads the headband's configuration; on success its views update.
    /// </summary>
    public void GetHeadBandConf(HeadBand band, Action<Base> callback = null)
    {
        commander.FindDeviceConf(band, (msg) =>
        {
            band.setError?.Invoke(msg != Base.OK);
            if (msg == Base.OK)
            {
                band.HaveConfiguration = true;
                band.UpdateConfig();
            }
            callback?.Invoke(msg);
        });
    }

    /// <summary>
    /// Reads the headband's configuration and shows it in the configurator while it is the one
    /// selected band.
    /// </summary>
    public void GetAndInitHeadBandConf(HeadBand band)
    {
        GetHeadBandConf(band, (msg) =>
        {
            if (msg == Base.OK && HeadBandConfiguration.HaveInSelected(band) && HeadBandConfiguration.instance.selectedHeadbands.Count == 1)
            {
                HeadBandConfiguration.instance.InitHeadBandConfiguration(band);
            }
        });
    }

    /// <summary>
    /// Reads the tagger's configuration through its headband and shows it in the configurator.
    /// </summary>
    public void GetAndInitTaggerConf(HeadBand band, Tagger tag)
    {
        commander.FindTaggerConf(band, tag, (msg) =>
        {
            if (msg == Base.OK)
            {
                TaggerConfiguration.instance.InitTaggerConfiguration(tag);
                tag.onUpdate?.Invoke();
            }
        });
    }
    #endregion

    #region Settings
    /// <summary>
    /// Writes one setting to every headband; Health takes two bytes. The callback gets the last
    /// band's answer.
    /// </summary>
    public void SetValueListHeadbands(List<HeadBand> bands, CommandInfo command, int value, Action<Base> callback = null)
    {
        List<int> values = command == CommandInfo.SET_Health ? new List<int> { value >> 8, value } : new List<int> { value };
        SetValueToListHeadBands1byte(bands, command, values, callback);
    }

    public void SetValueToListHeadBands1byte(List<HeadBand> bands, CommandInfo command, List<int> values, Action<Base> callback = null)
    {
        int answered = 0;
        int count = bands.Count;
        foreach (HeadBand band in bands.ToArray())
        {
            commander.SetIndividual(band, command, values, (msg) =>
            {
                band.setError?.Invoke(msg != Base.OK);
                band.UpdateConfig();
                if (++answered == count)
                {
                    callback?.Invoke(msg);
                }
            });
        }
    }

    public void SetValueToListTaggers1byte(HeadBand band, List<Tagger> taggers, CommandToTagger command, int value)
    {
        SetToTaggers(band, taggers, command, new List<int> { value });
    }

    public void SetValueToListTaggers2byte(HeadBand band, List<Tagger> taggers, CommandToTagger command, int value)
    {
        SetToTaggers(band, taggers, command, new List<int> { value >> 8, value });
    }

    private void SetToTaggers(HeadBand band, List<Tagger> taggers, CommandToTagger command, List<int> values)
    {
        foreach (Tagger tag in taggers.ToArray())
        {
            commander.SetToTagger(tag.currentBand ?? band, tag, command, values, (msg) => tag.onUpdate?.Invoke());
        }
    }

    public void SetTeam(HeadBand band, int team, Action<Base> callback)
    {
        commander.SetIndividual(band, CommandInfo.SET_Color, new List<int> { team }, (msg) =>
        {
            if (msg == Base.OK)
            {
                band.onTeamUpdate?.Invoke();
            }
            callback?.Invoke(msg);
        });
    }
    #endregion

    #region Players and game
    public void StartGame(Player player, uint time, Action<Base> callback, Priority priority = Priority.Default)
    {
        commander.SetIndividual(player.headband, CommandInfo.StartRoundPlayer, new List<int> { (int)(time >> 8), (int)time }, callback, priority);
    }

    public void PauseGame(Player player, Action<Base> callback, Priority priority = Priority.Default)
    {
        commander.SetIndividual(player.headband, CommandInfo.PausePlayer, null, callback, priority);
    }

    public void UnPauseGame(Player player, Action<Base> callback, Priority priority = Priority.Default)
    {
        commander.SetIndividual(player.headband, CommandInfo.PauseOff, null, callback, priority);
    }

    public void StopRound(Player player, Action<Base> callback, Priority priority = Priority.Default)
    {
        commander.SetIndividual(player.headband, CommandInfo.StopRoundPlayer, null, callback, priority);
    }

    public void EndGame(Player player, Action<Base> callback, Priority priority = Priority.Default)
    {
        commander.SetIndividual(player.headband, CommandInfo.EndGamePlayer, null, callback, priority);
    }

    public void StartGameAll(Action<Base> callback)
    {
        commander.StartRoundAll(callback);
    }

    public void PauseGameAll(Action<Base> callback)
    {
        commander.PauseAll(callback);
    }

    public void ResumeAll(Action<Base> callback)
    {
        commander.ResumeAll(callback);
    }

    public void StopRoundAll()
    {
        commander.StopRoundAll();
    }

    public void StopGameAll()
    {
        commander.StopGameAll();
    }

    public void GetStatus(List<Player> players, Action callback)
    {
        commander.GetStatus(players.ConvertAll(p => p.headband), (msg) => callback?.Invoke());
    }

    public void getEvents(List<Device> devices, Action<Base, List<EventPacket>> callback)
    {
        commander.GetMultiEvent(devices, callback);
    }

    /// <summary>
    /// Sends a player's headband a command, trying up to the given number of times until it is
    /// acknowledged.
    /// </summary>
    public void SendSome(Player player, CommandToHeadband command, List<int> values, int tries, Action<Base> callback)
    {
        Send(player, (CommandInfo)command, values, tries, callback, Priority.Default);
    }

    public void SendSome(Player player, CommandList command, List<int> values, int tries, Action<Base> callback)
    {
        Send(player, (CommandInfo)command, values, tries, callback, Priority.Default);
    }

    public void SendSome(Player player, CommandList command, List<int> values, Priority priority)
    {
        Send(player, (CommandInfo)command, values, 1, null, priority);
    }

    public void SendSome(Player player, CommandToHeadband command, Action<Base> callback, Priority priority = Priority.Default)
    {
        Send(player, (CommandInfo)command, null, 1, callback, priority);
    }

    private void Send(Player player, CommandInfo command, List<int> values, int tries, Action<Base> callback, Priority priority)
    {
        commander.SetIndividual(player.headband, command, values, (msg) =>
        {
            if (msg != Base.OK && tries > 1)
            {
                Send(player, command, values, tries - 1, callback, priority);
                return;
            }
            callback?.Invoke(msg);
        }, priority);
    }
    #endregion

    #region Firmware
    /// <summary>
    /// A firmware file is the 2-byte revision header and the image, followed by the big-endian sum
    /// of those bytes.
    /// </summary>
    public static bool IsValidFirmware(byte[] file)
    {
        if (file == null || file.Length < 5)
        {
            return false;
        }
        int sum = 0;
        for (int i = 0; i < file.Length - 2; i++)
        {
            sum += file[i];
        }
        return (sum & 0xFFFF) == (file[file.Length - 2] << 8 | file[file.Length - 1]);
    }

    /// <summary>
    /// The header and image the radio link sends: the file without its checksum.
    /// </summary>
    public static byte[] FromValidFirmware(byte[] file)
    {
        byte[] firmware = new byte[file.Length - 2];
        Array.Copy(file, firmware, firmware.Length);
        return firmware;
    }
    #endregion
}
