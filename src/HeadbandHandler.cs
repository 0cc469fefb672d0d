/*
 * Sends per-headband commands through the ICommander taken from Handler in Start, and turns the
 * replies into changes on HeadBand and Player objects and into caller callbacks. Multi-band
 * operations (indication, firmware update, bulk send) are chained: the next band is sent only from
 * the previous band's reply callback, so they run one after another. Firmware comes either as a
 * byte array or from FileManager. It is checked by Handler.IsValidFirmware and unwrapped by
 * FromValidFirmware before any device is touched. Bulk sends also move each band's connection
 * score by 15 per reply and keep resending failed bands while the score stays positive.
 */
using static LowLevel.Translator;
using static SettingClasses;
using System.Collections.Generic;
using UnityEngine;
using AillieoUtils;
using UnityEngine.Events;

public class HeadbandHandler : MonoBehaviour
{
    /// <summary>
    /// Other code reaches the last-awoken component through this static; Awake destroys the
    /// previous component if one exists.
    /// </summary>
    public static HeadbandHandler instance;
    private ICommander commander;

    private void Awake()
    {
        if (instance != null) Destroy(instance);
        instance = this;
    }

    void Start()
    {
        // commander stays null until Start runs, and the methods here call it without a null
        // check, so they need Start to have run first.
        commander = Handler.instance.commander;
    }

#region Indicate
    public void Indicate(List<HeadBand> bands)
    {
        if (bands == null || bands.Count == 0) return;
        // The chain starts at index 0 with no final callback, so the list finishes silently.
        IndicateRecoursive(0,bands,null);
    }

    private void IndicateRecoursive(int index, List<HeadBand> bands, System.Action callback)
    {
        // Past the last band the chain ends by invoking the caller's callback, if any.
        if (index >= bands.Count) {callback?.Invoke(); return;}
        // The next band is indicated only from this band's reply callback, so indications go out
        // one at a time in list order.
        Indicate(bands[index],()=>{
            IndicateRecoursive(++index,bands, callback);
        });
    }
    /// <summary>
    /// Индикация по bluetooth/radiobase
    /// </summary>
    /// <param name="band"></param>
    /// <param name="callback"></param>
    public void Indicate(HeadBand band, System.Action callback = null)
    {
        List<int> content = new List<int>();
                // The indication command carries an empty payload.
                commander.SetIndividual(band, CommandInfo.indication, content, (msg) =>
                {
                    switch (msg)
                    {
                        case (Base.OK):
                            {
                                // onIndicate fires only on an OK reply, while the callback below
                                // runs for every reply, so a chain never stalls on a failed band.
                                band.onIndicate?.Invoke();
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    callback?.Invoke();
                });
    }
#endregion

    public void PlaySound(Player player, byte soundID)
    {
        List<int> content = new List<int>();
        // PlaySound, TestHeadband and SetVampireMode all use the sounds command. The first payload
        // value selects the action (1 here, 3 for the test, 2 for vampire mode) and the second is
        // its argument.
        content.Add(1);
        content.Add(soundID);
        // No reply handler is given, so the outcome is not observed.
        commander.SetIndividual(player.headband, CommandInfo.sounds, content, null, Priority.Hight);
    }

#region Test Headbands
    public void TestHeadband(HeadBand band, System.Action callback = null)
    {
        List<int> content = new List<int>();
        content.Add(3);
        content.Add(1);
        commander.SetIndividual(band, CommandInfo.sounds, content, (msg) =>
        {
            Debug.Log(msg);
        }, Priority.Hight);
    }

    /// <summary>
    /// Only the HeadbandConfigType overload of SetConfig reads these, writing them into packet slot
    /// 11 and the top two bits of slot 5.
    /// </summary>
    [SerializeField] private int soundNumber_test = 85;
    [SerializeField] private int teamNumber_test = 3;
#endregion

#region Vampire Mode
    public void SetVampireMode(Player player, byte value, System.Action<Base> callback)
    {
        List<int> content = new List<int>();
        content.Add(2);
        content.Add(value);
        commander.SetIndividual(player.headband, CommandInfo.sounds, content, (msg) =>
        {
            Debug.Log(msg);
            if (msg == Base.OK)
            {
                // The player's recorded infection type takes the value only after an OK; any other
                // reply resets it to 0.
                player.scenarioStatistic.vampires_mode_infectionType = value;
            }
            else
            {
                player.scenarioStatistic.vampires_mode_infectionType = 0;
            }

            callback?.Invoke(msg);
        }, Priority.Hight);
    }
#endregion

#region HeadbandUpdate
    public void UpdateHeadbands(HeadBand[] bands, byte[] res1,System.Action<float,int,UpdateStatus> callback)
    {
        // Null or invalid firmware returns without calling callback, so the caller gets no
        // completion report.
        if (res1 == null)
        {
            return;
        }

        if (!Handler.IsValidFirmware(res1)) return;

        byte[] file = Handler.FromValidFirmware(res1);
        MultiUpdate(bands,0,file,callback);
    }
    public void UpdateHeadbands(HeadBand[] bands,System.Action<float,int,UpdateStatus> callback)
    {
        // Firmware is fetched asynchronously, and the checks below match the byte-array overload.
        FileManager.instance.GetBin_1((res1) => {
            if (res1 == null)
            {
                return;
            }

            if (!Handler.IsValidFirmware(res1)) return;

            byte[] file = Handler.FromValidFirmware(res1);
            MultiUpdate(bands,0,file,callback);
        });
    }

    private void MultiUpdate(HeadBand[] bands, int index,byte[] file,System.Action<float,int,UpdateStatus> callback)
    {
        // Reaching the end reports CompletedAll with progress 0 and index 0, and an empty array
        // reports it at once. callback is invoked without a null check, so it must be supplied.
        if(index == bands.Length)
        {
            callback.Invoke(0f,0,UpdateStatus.CompletedAll);
            return;
        }
        // Multi-band updates pass true for this flag, while UpdateHeadband passes false.
        commander.UpdateDevice(bands[index], file, true, (status, msg) =>
        {
            switch (status)
            {
                case (UpdateStatus.Loading):
                    {
                        // A Loading reply carries the progress as text in msg, which is parsed to
                        // a float and forwarded with the band's index. Returning here skips the
                        // per-band event and does not advance to the next band.
                        callback.Invoke(float.Parse(msg),index,UpdateStatus.Loading);
                        Debug.Log("Load status : " + msg);
                        return;
                    }
                case (UpdateStatus.Log):
                    // Log replies are ignored entirely.
                    return;
                case (UpdateStatus.Completed):
                    {
                        callback.Invoke(0f,index,UpdateStatus.Completed);
                        // Both a completed and a failed band advance the chain, so one failure
                        // does not stop the rest. The next UpdateDevice call is issued before this
                        // band's OnHeadbandUpdate fires below.
                        MultiUpdate(bands,index+1,file,callback);
                        break;
                    }
                default:
                    {
                        callback.Invoke(0f,index,UpdateStatus.Error);
                        MultiUpdate(bands,index+1,file,callback);
                        break;
                    }
            }
            if (bands[index].OnHeadbandUpdate != null)
                bands[index]?.OnHeadbandUpdate.Invoke();
            Debug.Log(msg);
        });
    }

    public void UpdateHeadband(HeadBand band)
    {
        FileManager.instance.GetBin_1((res1) =>
        {
            if (res1 == null)
            {
                return;
            }

            if (!Handler.IsValidFirmware(res1)) return;

            byte[] res = Handler.FromValidFirmware(res1);
            // The loading panel appears only after the firmware has passed the checks.
            LoadingUpdatesManager.instance.Show();

            commander.UpdateDevice(band, res, false, (status, msg) =>
            {
                switch (status)
                {
                    case (UpdateStatus.Loading):
                        {
                            // Progress text drives the panel's bar. As in MultiUpdate, Loading and
                            // Log return before the final handling below.
                            LoadingUpdatesManager.instance.loadingPanel.SetValue(float.Parse(msg));
                            Debug.Log("Load status : " + msg);
                            return;
                        }
                    case (UpdateStatus.Log):
                        return;
                    default:
                        {
                            if (status == UpdateStatus.Completed)
                            {
                                LoadingUpdatesManager.instance.SetComplete();
                            }
                            else
                            {
                                // Bad_revision gets a fixed message; other failures show msg.
                                LoadingUpdatesManager.instance.SetError(status == UpdateStatus.Bad_revision ? "bad revision" : msg);
                            }
                            break;
                        }
                }

                band.OnHeadbandUpdate?.Invoke();
                Debug.Log(msg);

            });
        });
    }
#endregion

#region DeleteHeadband
    public void DeleteHeadband(HeadBand band, bool withTaggers, System.Action<bool> callback = null, bool shouldDeleteUI = true)
    {
        List<int> content = new List<int>();

        // Bands with VERSION 5 or above encode the taggers choice as 204 or 170, older ones as 1
        // or 0.
        if (band.VERSION >= 5)
        {
            if (withTaggers) content.Add(204);
            else content.Add(170);
        }
        else
        {
            if (withTaggers) content.Add(1);
            else content.Add(0);
        }
        commander.SetIndividual(band, CommandInfo.replaceHeadband, content, (msg) =>
        {
            if (msg == Base.OK)
            {
                // callback runs before band.Delete. Delete is skipped when shouldDeleteUI is
                // false, so the band object can be kept after a successful removal.
                callback?.Invoke(true);
                if (shouldDeleteUI) band.Delete();
            }
            else
            {
                callback?.Invoke(false);
            }
        });
    }

#endregion
#region SetConfig
    public void SetConfig(HeadBand band, PresetConfiguration preset, System.Action<Base> callback, TaggerConfigScenario type = TaggerConfigScenario.fullConfig)
    {
        // A null preset is reported as OK without sending anything.
        if (preset == null)
        {
            Debug.Log("Preset is NULL");
            callback?.Invoke(Base.OK);
            return;
        }
        // The headband packet is always built as fullConfig; this overload's type parameter goes
        // only to the tagger preset below.
        byte[] pack = preset.GetPacketHeadband(band, LowLevel.Translator.HeadbandConfigType.fullConfig);
        if (pack == null)
        {
            Debug.Log("Undefined preset or Verison and Revision");
            callback?.Invoke(Base.UndefinedCommand);
            return;
        }
        // Bytes are widened into a List<int> of the same length because SetIndividual takes int
        // payloads.
        var packet = new List<int>(new int[pack.Length]);
        for (int i = 0; i < pack.Length; i++)
        {
            packet[i] = pack[i];
        }
        commander.SetIndividual(band, LowLevel.Translator.CommandInfo.writeConfig, packet, (msg) =>
        {
            // For a set preset the headband reply msg is not checked, and the first tagger is
            // configured next.
            if (preset.complectPreset)
            {
                if (band.taggers.Count == 0)
                {
                    // With no taggers, the caller receives the headband's own reply.
                    NotificationManager.CreateNotification(NotificationsUI.NotificationType.warning,
                                                           "Предупреждение",
                                                           NotificationManager.NotificationTranslation.GetTranslation(6, ""));
                    Debug.Log("У игрока нет тагеров, чтобы применить пресет для комплекта");
                    callback?.Invoke(msg);
                    return;
                }
                commander.SetPresetTagger(type, band, band.taggers[0], preset, (a) =>
                {
                    // OK and UIDUndefined both count as tagger success and fire its onUpdate.
                    // Every tagger outcome reaches the caller as OK, with a warning shown only for
                    // UndefinedCommand.
                    if (a == Base.OK || a == Base.UIDUndefined)
                    {
                        band.taggers[0].onUpdate?.Invoke();
                        callback?.Invoke(Base.OK);
                    }
                    else
                    {
                        if (a == Base.UndefinedCommand)
                        {
                            NotificationManager.CreateNotification(NotificationsUI.NotificationType.warning,
                                                                   "Предупреждение",
                                                                   NotificationManager.NotificationTranslation.GetTranslation(7, ""));
                        }
                        callback?.Invoke(Base.OK);
                    }
                });
            }
            else {callback?.Invoke(msg);}
        });
    }
    public void SetConfig(HeadBand band, PresetConfiguration preset, System.Action<Base> callback, LowLevel.Translator.HeadbandConfigType type)
    {
        if (preset == null)
        {
            Debug.Log("Preset is NULL");
            callback?.Invoke(Base.OK);
            return;
        }
        // Unlike the other overload, the requested type is used to build the packet.
        byte[] pack = preset.GetPacketHeadband(band, type);
        if (pack == null)
        {
            Debug.Log("Undefined preset or Verison and Revision");
            callback?.Invoke(Base.UndefinedCommand);
            return;
        }
        var packet = new List<int>(new int[pack.Length]);
        for (int i = 0; i < pack.Length; i++)
        {
            packet[i] = pack[i];
        }

        // The packet needs at least 12 entries for this index. Slot 11 is replaced by
        // soundNumber_test.
        packet[11] = soundNumber_test;
        // Example: slot 5 at 173 (0b10101101) masked with 0b111111 gives 45, teamNumber_test 3
        // shifted by 6 gives 192, and OR gives 237. The low six bits are kept and the team lands
        // in bits 6–7, so only team values 0–3 survive the byte cast.
        packet[5] = (byte)((packet[5] & 0b111111) | (teamNumber_test<<6));
        commander.SetIndividual(band, LowLevel.Translator.CommandInfo.writeConfig, packet, (msg) =>
        {
            callback?.Invoke(msg);
        },Priority.Hight);
    }

    public void SetPreset(HeadBand band, List<int> presetConfigInt, System.Action<Base> callback)
    {
        // presetConfigInt is sent as given at high priority, with no checks here.
        commander.SetIndividual(band, CommandInfo.writeConfig, presetConfigInt, (msg) =>
        {
            callback?.Invoke(msg);
        },Priority.Hight);
    }
#endregion

#region Send
    public void SendSome(List<HeadBand> bands, CommandInfo command, List<int> values = null, System.Action<HeadBand,Base> callback = null)
    {
        // Null or empty input reports (null, OK) at once, the same signal the chain gives when it
        // ends.
        if (bands == null || bands.Count == 0) {callback?.Invoke(null,Base.OK);return;}
        SendSomeRecoursive(0,bands,command,values,callback);
    }
    public void Send (HeadBand band,CommandInfo command, List<int> values = null, System.Action<Base> callback = null)
    {
        // Each reply moves connection by 15: up on OK, down on any failure except
        // UndefinedCommand, which leaves it unchanged.
        commander.SetIndividual(band, command, values, (msg) =>
        {
            if (msg == Base.OK)
            {
                band.connection += 15;
            }
            else if (msg != Base.UndefinedCommand)
            {
                band.connection -= 15;
            }
            callback?.Invoke(msg);

        });
    }
    private void SendSomeRecoursive(int index, List<HeadBand> bands, CommandInfo command, List<int> values,System.Action<HeadBand,Base> callback)
    {
        // Completion is signalled as a null band with OK, after all per-band callbacks.
        if (index >= bands.Count) {callback?.Invoke(null,Base.OK); return;}
        commander.SetIndividual(bands[index], command, values, (msg) =>
        {
            if (msg == Base.OK)
            {
                bands[index].connection += 15;
            }
            else if (msg != Base.UndefinedCommand)
            {
                bands[index].connection -= 15;
                if (bands[index].connection > 0)
                {
                    // A failed band is resent with no callback while its connection is positive,
                    // and the chain also moves on to the next index, so the retries and the main
                    // chain run side by side.
                    RetrySend(bands[index], command, values);
                }
            }
            // The per-band callback and the next index run for every reply, so a failed band does
            // not stop the chain.
            callback?.Invoke(bands[index],msg);
            SendSomeRecoursive(index + 1, bands, command, values, callback);
        });
    }

    private void RetrySend(HeadBand band, CommandInfo command, List<int> values)
    {
        Send(band, command, values, (msg) =>
        {
            // Retries stop on OK, on UndefinedCommand, or once connection is 0 or less. Example: a
            // band at 45 fails in the chain (30) and is retried, fails again (15) and is retried,
            // then fails once more (0) and stops, giving two resends.
            if (msg != Base.OK && msg != Base.UndefinedCommand && band.connection > 0) RetrySend(band, command, values);
        });
    }
#endregion

#region Statistic
    public void CheckForStatistic(Player player,System.Action<Base, bool>callback)
    {
        // lastEmptyPacket changes only on OK, while callback receives the reply and flag for every
        // reply.
        commander.CheckStatistic(player.headband, (msg,haveStat) =>
        {
            if (msg == Base.OK)
            {
                player.statsCheck.lastEmptyPacket = !haveStat;
            }
            callback?.Invoke(msg,haveStat);
        });
    }
#endregion
}
