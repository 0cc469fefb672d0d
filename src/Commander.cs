/*
 * Serializes every request to the radio base through one serial-port translator. Each public
 * method takes a turn with WaitQueue, talks to MainTranslator, reports a Base result through its
 * callback and hands the turn back with EndSelfQueue. The ticket counters are static, so all
 * instances share one line, and a pending high-priority ticket holds back new default-priority
 * turns until its counter drains to zero. Set commands retry and, once a device acknowledges, copy
 * the accepted values into the local HeadBand, Tagger or ControlPoint through the ChangeSettings
 * helpers, so those objects mirror the hardware. Statistic reads send a per-device parity bit that
 * the reading methods toggle after accepting a reply, and firmware updates hold the queue for the
 * whole flash.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using TELLANO.Logger;
using static LowLevel.Translator;
using  Debug = UnityEngine.Debug;
using Stopwatch = System.Diagnostics.Stopwatch;

/// <summary>
/// Its methods block the calling thread. Queue waits poll every 10 ms, serial calls wait out their
/// timeouts, and several paths sleep for seconds.
/// </summary>
public class Commander  : ICommander
{
    private Thread UpdInfoThread;

    /// <summary>
    /// Pause in milliseconds. UpdateDevice takes it before flashing when asked to wait, and both
    /// update methods take it after reporting while still holding the queue. It is public and
    /// mutable, so callers can change it.
    /// </summary>
    public int SLEEP_AFTER_UPDATE = 4000;
    /// <summary>
    /// Number of send attempts the SetIndividual overloads, SetPresetTagger and SetToTagger make. A
    /// two-byte feedback reply ending in 0xB0 gives its attempt back up to four times, so a loop
    /// can run longer than this count.
    /// </summary>
    public const int TRY_COUNT_SET_INDIVIDUAL = 5;
    
    /// <summary>
    /// Общие небазовые запросы
    /// </summary>
    private const int COUNT_GENERAL = 1;
    
    /// <summary>
    ///Таймаут принятия запроса
    /// </summary>
    private int COUNT_ERROR_WAIT_QUEUE = 6000;

    /// <summary>
    /// Per-instance lock held for the whole of WaitQueue, including its polling loop. On one
    /// Commander only one caller at a time can take a ticket or wait for its turn. Others block at
    /// the lock until that caller gets through or gives up after COUNT_ERROR_WAIT_QUEUE polls of 10
    /// ms (6000 × 10 ms = 60 s).
    /// </summary>
    private readonly object threadLock = new object();
    /// <summary>
    /// Static lock around the ticket counters. Taking a ticket in WaitQueue and advancing or
    /// resetting counters in EndSelfQueue never interleave, even across instances.
    /// </summary>
    private static readonly object queueLock = new object();
    /// <summary>
    /// Holder for a log text and a status string; UpdateDevice creates one with only Log set.
    /// </summary>
    public class UpdateLog
    {
        public string Log;
        public string status;
    }

    private static volatile bool m_join;
    /// <summary>
    /// Value Join held before the latest assignment, kept so the setter can detect a repeated
    /// value.
    /// </summary>
    private static volatile bool mLast_join;
    
    /// <summary>
    /// Set when a caller is granted its turn, and cleared by EndSelfQueue and
    /// EndSelfStatisticQueue. A high-priority waiter keeps polling while it is true, so it never
    /// starts during another call's exchange with the port.
    /// </summary>
    private static volatile bool ahShitHereWeGoAgain;
    
    /// <summary>
    /// Next default-priority ticket to hand out, which equals the number of tickets issued since
    /// the queue last drained.
    /// </summary>
    private static volatile int lastQuery;
    /// <summary>
    /// Next high-priority ticket. While it is non-zero, default-priority waiters don't proceed, so
    /// any pending or running high-priority call holds back the normal line.
    /// </summary>
    private static volatile int lastQueryHightPriority;
    /// <summary>
    /// Default-priority ticket currently allowed to run; when it catches up with lastQuery, both
    /// reset to zero.
    /// </summary>
    private static volatile int currentQuery;
    /// <summary>
    /// High-priority ticket currently allowed to run; it resets to zero together with
    /// lastQueryHightPriority once they meet.
    /// </summary>
    private static volatile int currentQueryHightPriority;
    
    /// <summary>
    /// Marks a multi-exchange section as open or closed: the ControlPoint SetIndividual,
    /// SetPresetTagger and both GetMultiEvent methods. It only logs and gates nothing. Assigning
    /// the value it already has, such as true twice with no false between, logs an error showing an
    /// overlapping or unclosed section.
    /// </summary>
    private static bool Join
    {
        get
        {
            return m_join;
        }
        set
        {
            // The old value is saved first so the comparison below sees old against new.
            mLast_join = m_join;
            m_join= value;
            if (mLast_join == m_join)
            {
                Debug.LogError($"JOIN AGAN {m_join}!!!!!!!!");
            }
        }
    }
    
    /// <summary>
    /// The single translator every queued method talks through. FindTranslator binds it to the port
    /// it finds, and SetRadiobaseSettings passes settings to it.
    /// </summary>
    LowLevel.Translator MainTranslator = new LowLevel.Translator();
    
    /// <summary>
    /// -1 until FindTranslator finds a responding port, then that port's number.
    /// </summary>
    private int ComPortNumber = -1;
    
    public void SetRadiobaseSettings(SettingClasses.TranslatorSettings settings)
    {
        MainTranslator.SetTranslatorSettings(settings);
    }
    
    /// <summary>
    /// Sends the NULL command with uid 0, no payload and a 1000 ms timeout. Any non-empty reply
    /// counts as a live connection, whatever its bytes, and an empty reply maps to
    /// BaseConnectionFail. The callback runs before the turn is released, so it must not start
    /// another queued call on this thread. That call would wait for a turn that only comes after
    /// this method returns, then time out as Busy.
    /// </summary>
    public void CheckConnection(Action<Base> callback, Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback(Base.Busy); return;}

        var res = MainTranslator.SendCommand(CommandInfo.NULL, 0, null, 1000);
        string stringCon = Encoding.ASCII.GetString(res.data.ToArray());
        if (stringCon == null || stringCon == "")
        {
            callback(Base.BaseConnectionFail);
        }
        else
        {
            callback(Base.OK);
        }
        
        EndSelfQueue(priority);
    }

    /// <summary>
    /// Always queues at default priority. A null or empty configuration clears the radiobase
    /// through FillNull and reports Fail. Otherwise FillValues takes the bytes and the radiobase is
    /// given the translator's port.
    /// </summary>
    public void GetRadiobaseConfiguration(Radiobase _Base, Action<Base> callback)
    {
        if (!WaitQueue()) { callback(Base.Busy); return;}

        byte[] config = MainTranslator.GetRadiobaseConfig();
        if (config == null)
        {
            _Base.FillNull();
            callback(Base.Fail);
        }
        else if (config.Length == 0)
        {
            _Base.FillNull();
            callback(Base.Fail);
        }
        else
        {
            _Base.FillValues(config);
            _Base.serialPort = MainTranslator.ComPort;
            callback(Base.OK);
        }
        EndSelfQueue();
    }
    
    /// <summary>
    /// Sends the command code as the only payload value with a 100 ms timeout. Only a status of
    /// exactly -1 maps to BaseConnectionFail; any other non-OK reply, including other negative
    /// statuses, is Fail.
    /// </summary>
    public void SetRadiobaseCommand(RadiobaseCommands command, Action<Base> callback, Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback(Base.Busy); return; }

        var v = new List<int>() { (int)command };
        var res = MainTranslator.SendCommand(CommandInfo.GET_Radiobase_, 0, v, 100);

        if (res.command == CommandFromInfo.OK) callback(Base.OK);
        else if (res.status == -1) callback(Base.BaseConnectionFail);
        else  callback(Base.Fail);
        
        EndSelfQueue(priority);
    }
    
    /// <summary>
    /// Appends values after the command code, so the payload is [code, v1, v2, ...]; a null values
    /// list sends just the code.
    /// </summary>
    public void SetRadiobaseCommand(RadiobaseCommands command, List<int> values, Action<Base, List<byte>> callback,  Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback(Base.Busy, null); return; }

        var v = new List<int>() { (int)command };
        if (values != null) v.AddRange(values);
        var res = MainTranslator.SendCommand(CommandInfo.GET_Radiobase_, 0, v, 100);

        // A reply carrying any data counts as success even when its command isn't OK, so read
        // requests get their bytes back. The failure paths pass null data.
        if (res.command == CommandFromInfo.OK || res.data.Count > 0) callback(Base.OK, res.data);
        else if (res.status == -1) callback(Base.BaseConnectionFail, null);
        else  callback(Base.Fail, null);
        
        EndSelfQueue(priority);
    }
    
    /// <summary>
    /// Probes each port from GetComPorts with a throwaway Translator, 5 ms apart, and stops at the
    /// first one whose GetTranslator returns a string. MainTranslator is then opened on that port
    /// and the string goes to the callback. No responding port gives BaseConnectionFail. Any
    /// exception, including a null port list, gives Fail. EndSelfQueue sits after the try/catch, so
    /// every path past the queue check releases the turn.
    /// </summary>
    public void FindTranslator(Action<Base, string> callback)
    {
        if (!WaitQueue()) { callback(Base.Busy, null); return;}
        try
        {
            var devsFinded = false;
            string translatorString = null;
            int[] comPorts = GetComPorts();
            int correctPort = 0;
            for (int i = 0; i < comPorts.Length; i++)
            {
                Thread.Sleep(5);
                LowLevel.Translator translator = new LowLevel.Translator();
                // Closes any port the new translator already holds before it opens the candidate.
                if(translator.ComPort != null) translator.ComPort.Close();
                correctPort = comPorts[i];
                translator.InitComPort(correctPort);

                translatorString = translator.GetTranslator();

                // Each probe port is closed before the next is tried, so MainTranslator can reopen
                // the winning port afterwards.
                translator.ComPort.Close();

                // Copies the probe's sent and received log entries into MainTranslator's logs.
                // Traffic from every tried port appears there, including ports that never
                // answered.
                for (int j = 0; j < translator.LogTo.Count; j++)
                {
                    MainTranslator.LogTo.Add(translator.LogTo[j]);
                }
                for (int j = 0; j < translator.LogFrom.Count; j++)
                {
                    MainTranslator.LogFrom.Add(translator.LogFrom[j]);
                }
                
                if (translatorString != null)
                {
                    devsFinded = true;
                    break;
                }
            }

            if (devsFinded)
            {
                // correctPort still holds the port of the iteration that broke out of the loop.
                ComPortNumber = correctPort;
                MainTranslator.InitComPort(ComPortNumber);
                callback(Base.OK, translatorString);
            }
            else
            {
                callback(Base.BaseConnectionFail, null);
            }
        }
        catch (Exception e)
        {
            callback(Base.Fail, null);
        }
        EndSelfQueue();
    }
    
    /// <summary>
    /// Sends the same fixed payload 1000 times with a 100 ms timeout, then sleeps 25 s. Each time
    /// it logs the status and the reply bytes as decimal numbers with no separator, so bytes 1 and
    /// 23 print as "123". It takes no queue turn.
    /// </summary>
    private void TestTranslator()
    {
        List<int> v = new List<int>(); //Добавляем список устройств
        v.Add(37);
        v.Add(206);
        v.Add(215);
        v.Add(83);
        v.Add(147);
        v.Add(213);
        v.Add(212);
        v.Add(49);
        v.Add(2);
        v.Add(77);
        v.Add(184);
        v.Add(149);
        v.Add(27);
        v.Add(195);
        v.Add(139);
        v.Add(215);
        v.Add(57);
        v.Add(198);
        v.Add(246);
        v.Add(241);  //Список устройств
        for (int i = 0; i < 1000; i++)
        {
            var res = MainTranslator.SendCommand(CommandInfo.GET_Radiobase_, 0, v, 100);

            var d = String.Format("Status = {0} ", res.status);
            if (res.data != null)
            {
                d += "Data = ";
                for (int j = 0; j < res.data.Count; j++)
                {
                    d += res.data[j].ToString();
                }
            }
            Debug.Log(d);
            
        }
        Thread.Sleep(25000);
        
    }
    
    /// <summary>
    /// Turns serial port names into numbers by removing "COM" and parsing the rest, so COM7 gives
    /// 7. The number is added before the open-and-close test, so that test doesn't affect the list.
    /// A name that doesn't parse throws inside the inner try and is left out. The result is null
    /// only if the outer enumeration itself throws.
    /// </summary>
    int[] GetComPorts()
    {
        List<int> allComports = new List<int>();
        SerialPort serial;
        int[] res = null;
        try
        {
            foreach (var s in SerialPort.GetPortNames())
            {
                try
                {
                    serial = new SerialPort(s);
                    var n = Convert.ToInt32(s.Replace("COM", ""));
                    allComports.Add(n);
                    serial.Open();
                    if (serial.IsOpen)
                    {
                        serial.Close();
                    }
                }
                catch (Exception e)
                {
                }
            }

            res = new int[allComports.Count];
            for (int i = 0; i < allComports.Count; i++)
            {
                res[i] = Convert.ToInt32(allComports[i]);
            }
        }
        catch (Exception e)
        {
        }

        return res;
    }
    
    /// <summary>
    /// Asks the translator for connected devices and builds each uid from four bytes, most
    /// significant first: 0xAB, 0xCD, 0x01, 0x02 gives 0xABCD0102. Any exception, such as an entry
    /// shorter than four bytes, reports count -1 with BaseConnectionFail.
    /// </summary>
    public void FindAllDevices(Action<int, List<Device>, Base> callback, Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback(0, null, Base.Busy); return;}
        try
        {
            var tempDevices = new List<Device>();
            var devs = MainTranslator.GetDevices();
            for (int i = 0; i < devs.Count; i++)
            {
                tempDevices.Add(new Device());
                // The shifted int is cast to uint, so a leading byte of 0x80 or more, which makes
                // the int negative, keeps its bit pattern.
                tempDevices[i].uid =
                    (uint)((devs[i][0] << 24) | (devs[i][1] << 16) | (devs[i][2] << 8) | (devs[i][3]));
            }
            callback(devs.Count, tempDevices, Base.OK);
        }
        catch (Exception)
        {
            callback(-1, null, Base.BaseConnectionFail);
        }
        EndSelfQueue(priority);
    }
    
    /// <summary>
    /// Takes no turn itself; each FindDeviceConf queues separately, so other calls can run between
    /// devices. FindDeviceConf calls back synchronously on every path, including Busy. The counter
    /// therefore reaches devices.Count once every device has been tried, whatever each result, and
    /// only then is "end find conf" sent. An empty list reports at once.
    /// </summary>
    public void FindAllDevicesConf(List<Device> devices, Action<string> callback)
    {
        try
        {
            int countDev = 0;
            if (devices.Count == 0) callback("end find conf");
            foreach (var device in devices)
            {
                FindDeviceConf(device, 
                    (msg)=>
                    {
                        // The counter lives in the closure, so every device's callback increments
                        // the same variable.
                        if (++countDev == devices.Count)
                        {
                            callback("end find conf");
                        }
                    }
                    );
            }
        }
        catch (Exception)
        {
            callback("end find conf");
        }
    }
    
    /// <summary>
    /// A null or empty configuration is Fail; otherwise the raw bytes are stored on the device
    /// without parsing. Unlike most methods here, the turn is released before the callback, so the
    /// callback can start another queued call.
    /// </summary>
    public void FindDeviceConf(Device device, Action<Base> callback, Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback(Base.Busy); return;}

        byte[] config = MainTranslator.GetDeviceConf(device.uid);
        Base res = Base.Dunno;
        if (config == null)
        {
            res = Base.Fail;
        }
        else if (config.Length == 0)
        {
            res = Base.Fail;
        }
        else
        {
            try
            {
                device.config = config;
                
                res = Base.OK;
            }
            catch
            {
                res = Base.Fail;
            }
        }
        EndSelfQueue(priority);
        callback(res);
    }

    /// <summary>
    /// Sends one command to one headband, retrying up to TRY_COUNT_SET_INDIVIDUAL times with a 2000
    /// ms timeout and the band's VERSION. Replies are checked in a fixed order. Timeouts and
    /// undefined-command replies only report on the last try. A lost connection, UIDnotConnected
    /// and CommandFailed (reported as UndefinedCommand) stop at once. OK copies the values into the
    /// band through ChangeSettings. The callback is optional throughout.
    /// </summary>
    public void SetIndividual(HeadBand band, CommandInfo command, List<int> values, Action<Base> callback = null,  Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback?.Invoke(Base.Busy);  return; }
        
        int FeedBackCount = 0;
        for (int j = 0; j < TRY_COUNT_SET_INDIVIDUAL; j++)
        {
            // listVal exists only for the log line; values 3 and 10 become "3-10-".
            string listVal = "";
            if (values != null)
                for (int i = 0; i < values.Count; i++)
                {
                    listVal += values[i] + "-";
                }

            Debug.Log($"Try number {j} for {band.admin_id}     {command}       {listVal}");
            var res = MainTranslator.SendCommand(command, band.uid, values, 2000, band.VERSION);
            
            // A 12-byte reply has the length GetMultiEvent decodes as a statistic packet, so it
            // isn't taken as the answer. Both port buffers are emptied and the try is spent.
            if (res != null && res.data.Count == 12)
            {
                MainTranslator.ComPort.DiscardInBuffer();
                MainTranslator.ComPort.DiscardOutBuffer();
                Debug.Log(" res != null && res.data.Count == 12 ");
                continue;
            }

            // A negative status is taken as a lost connection to the base, so retrying is
            // pointless and the loop ends.
            if (res.status < 0)
            {
                Debug.Log(" callback?.Invoke(Base.BaseConnectionFail);");
                callback?.Invoke(Base.BaseConnectionFail);
                break;
            }

            if (res.command == CommandFromInfo.Timeout)
            {
                Debug.Log("timeout");
                if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                {
                    callback?.Invoke(Base.Fail);
                }
                continue;
            }
            
            if (res.command == CommandFromInfo.OK)
            {
                // ChangeSettings runs only after OK, so the local band changes only once the
                // device has accepted the value.
                ChangeSettings(band, command, values); //Сохраняем в piu
                Debug.Log("OK");
                callback?.Invoke(Base.OK);
                break;
            }

            if (res.command == CommandFromInfo.CRC_Error)
            {
                Debug.Log("CRC_Error");
                callback?.Invoke(Base.Fail);
                continue;
            }
            
            if(res.command == CommandFromInfo.UndefinedCommand)
            {
                Debug.Log($"{command} Get Undefined command");
                if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                {
                    Debug.Log("callback?.Invoke(Base.UndefinedCommand);");
                    callback?.Invoke(Base.UndefinedCommand);
                }

                continue;
            }
            
            if(res.command == CommandFromInfo.UIDnotConnected)
            {
                Debug.Log($"{command} Get UIDnotConnected");
                callback?.Invoke(Base.UIDUndefined);
                break;
            }
            
            if(res.command == CommandFromInfo.CommandFailed)
            {
                Debug.Log($"{command} Get CommandFailed");
                callback?.Invoke(Base.UndefinedCommand);
                break;
            }

            string valuesString = "";
            for (int i = 0; i < res.data.Count; i++)
            {
                valuesString += res.data[i].ToString("X") + " ";
            }
            Debug.Log(($"Dunno Values {valuesString}     Try Count: {j}    FeedbackFails: {FeedBackCount}"));
            // A two-byte reply whose second byte is 0xB0 gives its try back with j--, but only
            // while FeedBackCount is 0 to 3. At most four such replies are absorbed; the fifth is
            // handled like any unrecognised answer.
            if (res.data != null && res.data.Count == 2 && res.data[1] == 0xb0 && FeedBackCount <= 3)
            {
                Debug.Log("Its headband feedback, not a answer");
                FeedBackCount++;
                j--;
                continue;
            }

            // An unrecognised reply reports Dunno only on the last try; earlier ones just move on
            // to the next try.
            if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
            {
                Debug.Log("callback?.Invoke(Base.Dunno);");
                callback?.Invoke(Base.Dunno);
            }
        }

        EndSelfQueue(priority);
    }

    /// <summary>
    /// Same retry loop as the headband overload, but sent through SendCommandAdditional and framed
    /// by Join. The undefined-command check comes first. A 12-byte reply triggers one immediate
    /// resend within the same try, and the new reply is then classified. PLZwait sleeps 400 ms
    /// before spending the try.
    /// </summary>
    public void SetIndividual(ControlPoint point, CommandToControlPoint command, List<int> values, Action<Base> callback = null,  Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback?.Invoke(Base.Busy);  return; }

        Join = true;
         int FeedBackCount = 0;
        for (int j = 0; j < TRY_COUNT_SET_INDIVIDUAL; j++)
        {
            string listVal = "";
            if (values != null)
                for (int i = 0; i < values.Count; i++)
                {
                    listVal += values[i] + "-";
                }

            Debug.Log($"Try number {j} for {point.id}     {command}       {listVal}");
            var res = MainTranslator.SendCommandAdditional(command, point.uid, values, 2000, point.VERSION);
            
            // Checked before the 12-byte test, so an undefined-command reply to the first send is
            // retried until the last try. The later UndefinedCommand check only sees the reply to
            // a resend and stops at once.
            if (res.command == CommandFromInfo.UndefinedCommand)
            {
                Debug.Log($"{command} Get Undefined command");
                if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                {
                    Debug.Log("callback?.Invoke(Base.UndefinedCommand);");
                    callback?.Invoke(Base.UndefinedCommand);
                }

                continue;
            }
            
            if (res != null && res.data.Count == 12)
            {
                Debug.Log("Это пакет на статистику от " + res.data[0].ToString());
                MainTranslator.ComPort.DiscardInBuffer();
                MainTranslator.ComPort.DiscardOutBuffer();
                // The resend replaces res, so every check below judges the second reply like any
                // other reply.
                res = MainTranslator.SendCommandAdditional(command, point.uid, values, 2000, point.VERSION);
            }

            if (res.status < 0)
            {
                callback?.Invoke(Base.BaseConnectionFail);
                break;
            }

            if (res.command == CommandFromInfo.Timeout)
            {
                Debug.Log("timeout");
                if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                {
                    callback?.Invoke(Base.Fail);
                }
                continue;
            }
            
            if (res.command == CommandFromInfo.OK)
            {
                // Only status, scenario and hit mode are mirrored locally for control points.
                ChangeSettings(point, command, values); //Сохраняем в piu
                Debug.Log("OK");
                callback?.Invoke(Base.OK);
                break;
            }
            
            if(res.command == CommandFromInfo.UndefinedCommand)
            {
                callback?.Invoke(Base.UndefinedCommand);
                break;
            }
            
            // Sleeps 400 ms, and the try still counts toward TRY_COUNT_SET_INDIVIDUAL.
            if (res.command == CommandFromInfo.PLZwait)
            {
                Debug.Log("Please wait 300 ms" );
                Thread.Sleep(400);
                continue;
            }
            
            if(res.command == CommandFromInfo.UIDnotConnected)
            {
                Debug.Log($"{command} Get UIDnotConnected");
                callback?.Invoke(Base.UIDUndefined);
                break;
            }
            
            if(res.command == CommandFromInfo.CommandFailed)
            {
                Debug.Log($"{command} Get CommandFailed");
                callback?.Invoke(Base.UndefinedCommand); 
                break;
            }
            
            string valuesString = "";
            for (int i = 0; i < res.data.Count; i++)
            {
                valuesString += res.data[i].ToString("X") + " ";
            }
            Debug.Log(($"Dunno Values {valuesString}     Try Count: {j}    FeedbackFails: {FeedBackCount}"));
            if (res.data != null && res.data.Count == 2 && res.data[1] == 0xb0 && FeedBackCount <= 3)
            {
                Debug.Log("Its headband feedback, not a answer");
                FeedBackCount++;
                j--;
                continue;
            }

            if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
            {
                Debug.Log("callback?.Invoke(Base.Dunno);");
                callback?.Invoke(Base.Dunno);
            }
        }

        Join = false;
        EndSelfQueue(priority);
    }
    
    /// <summary>
    /// Builds the tagger configuration packet once from the preset, then sends that same packet
    /// through the headband to the tagger up to TRY_COUNT_SET_INDIVIDUAL times. On OK,
    /// ChangeSettingsPreset decodes the packet into the tagger's fields, so the local tagger
    /// matches what was sent. An unrecognised reply on the last try reports Fail rather than Dunno.
    /// </summary>
    public void SetPresetTagger(TaggerConfigScenario type, HeadBand band, Tagger tag, PresetConfiguration preset,
        Action<Base> callback, Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority))
        {
            callback?.Invoke(Base.Busy);
            return;
        }

        Join = true;
        int[] packet = preset.GetPacketTagger(type, tag);
        int FeedBackCount = 0;
        for (int j = 0; j < TRY_COUNT_SET_INDIVIDUAL; j++)
        {
            string listVal = "";
            if (packet != null)
                for (int i = 0; i < packet.Length; i++)
                {
                    listVal += packet[i] + "-";
                }

            Debug.Log($"Try Preset tagger {band.admin_id}      " + listVal);
            var res = MainTranslator.SendToTagger(CommandToTagger.SET_TaggerConfig, band.uid, tag.uid, packet.ToList());

            // As in the control-point loop, the undefined-command check runs before the connection
            // check.
            if (res.command == CommandFromInfo.UndefinedCommand)
            {
                Debug.Log("SetPreset Get Undefined command");
                if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                    callback?.Invoke(Base.UndefinedCommand);
                continue;
            }

            if (res.status < 0)
            {
                callback?.Invoke(Base.BaseConnectionFail);
                break;
            }

            if (res.command == CommandFromInfo.Timeout)
            {
                Debug.Log("timeout");
                if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                {
                    callback?.Invoke(Base.Fail);
                }
                continue;
            }

            if (res.command == CommandFromInfo.OK)
            {
                ChangeSettingsPreset(tag, type, packet); //Сохраняем в piu
                Debug.Log("OK");
                callback?.Invoke(Base.OK);
                break;
            }

            string valuesString = "";
            for (int i = 0; i < res.data.Count; i++)
            {
                valuesString += res.data[i].ToString("X") + " ";
            }

            Debug.Log(
                ($"Dunno Values {valuesString}     Try Count: {j}    FeedbackFails: {FeedBackCount}"));
            if (res.data != null && res.data.Count == 2 && res.data[1] == 0xb0 && FeedBackCount <= 3)
            {
                Debug.Log("Its headband feedback, not a answer");
                FeedBackCount++;
                j--;
                continue;
            }

            if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
            {
                callback?.Invoke(Base.Fail);
            }
        }

        Join = false;
        EndSelfQueue(priority);
    }
    
    /// <summary>
    /// Reads a tagger's configuration through its headband and stores the raw reply bytes on the
    /// tagger. A missing band or tagger reports Dunno, and a null or empty reply reports Fail.
    /// Every exit releases the turn itself, because there is no shared release at the end.
    /// </summary>
    public void FindTaggerConf(HeadBand band, Tagger tag, Action<Base> callback, Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback(Base.Busy); return;}
        
        if (band == null || tag == null)
        {
            callback?.Invoke(Base.Dunno);
            EndSelfQueue(priority);
            return;
        }
        
        var res = MainTranslator.GetTaggerConf(band.uid, tag.uid);
        if (res == null)
        {
            callback?.Invoke(Base.Fail);
            EndSelfQueue(priority);
            return;
        }
        
        if (res.data.Count == 0)
        {
            callback?.Invoke(Base.Fail);
            EndSelfQueue(priority);
            return;
        }
        
        try
        {
            tag.config = res.data.ToArray();
            callback?.Invoke(Base.OK);
            EndSelfQueue(priority);
        }
        catch
        {
            callback?.Invoke(Base.UndefinedCommand);
            EndSelfQueue(priority);
        }
    }
    
    /// <summary>
    /// Lists the taggers paired with a headband and builds each uid from four bytes, most
    /// significant first, as FindAllDevices does. The count passed back is the number of entries
    /// the translator returned. Any exception reports -1 with Fail.
    /// </summary>
    public void GetTaggers(HeadBand band, Action<int, List<Tagger>, Base> callback,  Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback(0, null, Base.Busy); return; }

        try
        {
            var p = MainTranslator.GetTaggers(band);
            var taggers = new List<Tagger>();
            for (int i = 0; i < p.Count; i++)
            {
                taggers.Add(new Tagger());
                taggers[i].uid = (UInt32) ((p[i][0] << 24) | (p[i][1] << 16) | (p[i][2] << 8) | (p[i][3]));
            }

            taggers.Distinct();
            callback(p.Count, taggers, Base.OK);
            EndSelfQueue(priority);
        }
        catch (Exception e)
        {
            callback(-1, null, Base.Fail);
            EndSelfQueue(priority);
        }
    }
    
    /// <summary>
    /// Sends one tagger setting through the headband with SendCommandTagger. A null band is Fail,
    /// and OK mirrors the value into the tagger through ChangeSettings. Compared with the headband
    /// SetIndividual, a CRC error retries without calling back. CommandFailed is retried and
    /// reports UndefinedCommand only on the last try.
    /// </summary>
    public void SetToTagger(HeadBand band, Tagger tag, CommandToTagger command, List<int> values, Action<Base> callback, Priority priority = Priority.Default)
    {
        if (!WaitQueue(priority)) { callback(Base.Busy); return;}
        
        if (band == null)
        {
            callback?.Invoke(Base.Fail);
            EndSelfQueue(priority);
            return;
        }
        int FeedBackCount = 0;
        for (int j = 0; j < TRY_COUNT_SET_INDIVIDUAL; j++)
        {
            string listVal = "";
            if (values != null)
                for (int i = 0; i < values.Count; i++)
                {
                    listVal += values[i] + "-";
                }

            Debug.Log($"Try {band.admin_id}     {command}       {listVal}");
            var res = MainTranslator.SendCommandTagger(command, band.uid, tag.uid, values);

            if (res.status < 0)
            {
                callback?.Invoke(Base.BaseConnectionFail);
                break;
            }

            if (res.command == CommandFromInfo.Timeout)
            {
                Debug.Log("timeout");
                if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                {
                    callback?.Invoke(Base.Fail);
                }
                continue;
            }
            
            if (res.command == CommandFromInfo.OK)
            {
                Debug.Log("OK");
                ChangeSettings(tag, command, values); //Сохраняем в piu
                callback?.Invoke(Base.OK);
                break;
            }

            if (res.command == CommandFromInfo.CRC_Error)
            {
                continue;
            }
            
            if(res.command == CommandFromInfo.UndefinedCommand)
            {
                Debug.Log($"{command} Get Undefined command");
                if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                    callback?.Invoke(Base.UndefinedCommand);

                continue;
            }
            
            if(res.command == CommandFromInfo.UIDnotConnected)
            {
                Debug.Log($"{command} Get UIDnotConnected");
                callback?.Invoke(Base.UIDUndefined);
                break;
            }

            
            
            if(res.command == CommandFromInfo.CommandFailed)
            {
                Debug.Log($"{command} Get CommandFailed");
                if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                    callback?.Invoke(Base.UndefinedCommand);
                continue;
            }

            string valuesString = "";
            for (int i = 0; i < res.data.Count; i++)
            {
                valuesString += res.data[i].ToString("X") + " ";
            }

            Debug.Log(($"Dunno Values {valuesString}     Try Count: {j}    FeedbackFails: {FeedBackCount}"));
            if (res.data != null && res.data.Count == 2 && res.data[1] == 0xb0 && FeedBackCount <= 3)
            {
                Debug.Log("Its headband feedback, not a answer");
                FeedBackCount++;
                j--;
                continue;
            }

            if (j == TRY_COUNT_SET_INDIVIDUAL - 1)
                callback?.Invoke(Base.Dunno);
        }
        EndSelfQueue(priority);
    }
    
    /// <summary>
    /// Reports OK whatever the translator does; only the queue check can turn it into Busy.
    /// </summary>
    public void TestActivate(Action<Base> callback)
    {
        if (!WaitQueue()) { callback(Base.Busy); return;}
        
        MainTranslator.TestActivate();
        callback(Base.OK);
        
        EndSelfQueue();
    }

    /// <summary>
    /// Запросы не уникальные для поясов
    /// </summary>
    /// <param name="command"></param>
    /// <param name="values"></param>
    /// <param name="callback"></param>
    public void GeneralCommand (CommandInfo command, List<int> values, Action<Base> callback = null)
    {
        // Sends with uid 0 and a 300 ms timeout, COUNT_GENERAL times (currently once). Replies are
        // ignored and the result is always OK once a turn is granted.
        if (!WaitQueue()) { callback?.Invoke(Base.Busy);  return; }
        
        for (int i = 0; i < COUNT_GENERAL; i++)
        {
            MainTranslator.SendCommand(command, 0, values, 300);
        }

        callback?.Invoke(Base.OK);
        EndSelfQueue();
    }

    /// <summary>
    /// Sends the command to each band with a 1 ms timeout, so no reply is awaited per band. It then
    /// sleeps 100 ms per band, so 8 bands give 800 ms, and empties the input buffer. Late
    /// acknowledgements are therefore not read as the answer to the next queued command. Always
    /// reports OK.
    /// </summary>
    public void GeneralIndividualCommands(CommandInfo command, List<int> values, List<HeadBand> bands, Action<Base> callback = null)
    {
        if (!WaitQueue()) { callback?.Invoke(Base.Busy);  return; }
        
        foreach (var b in bands)
        {
            MainTranslator.SendCommand(command, b.uid, values, 1);
        }
        Thread.Sleep(bands.Count * 100);
        MainTranslator.ComPort.DiscardInBuffer();
        callback?.Invoke(Base.OK);
        EndSelfQueue();
    }
    
    /// <summary>
    /// Broadcasts with uid 0 and a zero timeout, COUNT_GENERAL times, and reads no answer, so OK
    /// here only means the send ran. The stop, end, pause and resume broadcasts below follow the
    /// same pattern.
    /// </summary>
    public void StartRoundAll(Action<Base> callback)
    {
        if (!WaitQueue()) { callback(Base.Busy); return;}
        
        for (int i = 0; i < COUNT_GENERAL; i++)
        {
            Debug.Log("Start command");
            MainTranslator.SendCommand(CommandInfo.StartRound_All, 0, null, 0);
        }
        callback?.Invoke(Base.OK);
        EndSelfQueue();
    }
    
    /// <summary>
    /// Same broadcast pattern with StopRound_All.
    /// </summary>
    public void StopRoundAll(Action<Base> callback)
    {
        if (!WaitQueue()) { callback(Base.Busy); return;}
        
        for (int i = 0; i < COUNT_GENERAL; i++)
        {
            MainTranslator.SendCommand(CommandInfo.StopRound_All, 0, null, 0);
        }
        callback?.Invoke(Base.OK);
        EndSelfQueue();
    }
    
    /// <summary>
    /// Same broadcast pattern with END_All.
    /// </summary>
    public void StopGameAll(Action<Base> callback)
    {
        if (!WaitQueue()) { callback(Base.Busy); return;}
        
        
        for (int i = 0; i < COUNT_GENERAL; i++)
        {
            MainTranslator.SendCommand(CommandInfo.END_All, 0, null, 0);
        }
        callback?.Invoke(Base.OK);
        EndSelfQueue();
    }
    
    /// <summary>
    /// Same broadcast pattern with PauseOn_All.
    /// </summary>
    public void PauseAll(Action<Base> callback)
    {
        if (!WaitQueue()) { callback(Base.Busy); return;}
        
        for (int i = 0; i < COUNT_GENERAL; i++)
        {
            MainTranslator.SendCommand(CommandInfo.PauseOn_All, 0, null, 0);
        }
        callback?.Invoke(Base.OK);
        EndSelfQueue();
    }
    
    /// <summary>
    /// Same broadcast pattern with PauseOff_All.
    /// </summary>
    public void ResumeAll(Action<Base> callback)
    {
        if (!WaitQueue()) { callback(Base.Busy); return;}
        
        for (int i = 0; i < COUNT_GENERAL; i++)
        {
            MainTranslator.SendCommand(CommandInfo.PauseOff_All, 0, null, 0);
        }
        callback?.Invoke(Base.OK);
        EndSelfQueue();
    }

    /// <summary>
    /// Polls each band in list order with a 300 ms timeout and stores the first reply byte as its
    /// Status without range checking. The first lost connection or timeout ends the whole pass. The
    /// timed-out band becomes Status.NULL, earlier bands keep their new status and later ones are
    /// untouched. An exception, such as a reply with no data, reports Fail.
    /// </summary>
    public void GetStatus(List<HeadBand> bands, Action<Base> callback)
    {
        if (!WaitQueue()) { callback?.Invoke(Base.Busy); return; }
        try
        {
            foreach (var b in bands)
            {
                var res = MainTranslator.SendCommand(CommandInfo.GET_HeadbandStatus, b.uid, null, 300);
                // The early exits release the turn themselves, since they return before the
                // EndSelfQueue at the end.
                if (res.status < 0)
                {
                    callback?.Invoke(Base.BaseConnectionFail);
                    EndSelfQueue();
                    return;
                }

                if (res.command == CommandFromInfo.Timeout)
                {
                    b.status = Status.NULL;
                    callback?.Invoke(Base.Fail);
                    EndSelfQueue();
                    return;
                }

                b.status = (Status) res.data[0];
            }

            callback?.Invoke(Base.OK);
        }
        catch
        {
            callback?.Invoke(Base.Fail);
        }

        EndSelfQueue();
    } 
    /// <summary>
    /// Same pass as the headband list, using the headband status command for additional devices.
    /// </summary>
    public void GetStatus(List<AdditionalDevice> device, Action<Base> callback)
    {
        if (!WaitQueue()) { callback?.Invoke(Base.Busy); return; }
        try
        {
            foreach (var b in device)
            {
                var res = MainTranslator.SendCommand(CommandInfo.GET_HeadbandStatus, b.uid, null, 300);
                if (res.status < 0)
                {
                    callback?.Invoke(Base.BaseConnectionFail);
                    EndSelfQueue();
                    return;
                }

                if (res.command == CommandFromInfo.Timeout)
                {
                    b.status = Status.NULL;
                    callback?.Invoke(Base.Fail);
                    EndSelfQueue();
                    return;
                }

                b.status = (Status) res.data[0];
            }
            callback?.Invoke(Base.OK);
        }
        catch
        {
            callback?.Invoke(Base.Fail);
        }
        EndSelfQueue();
    }
    
    /// <summary>
    /// Single-band status check.
    /// </summary>
    public void GetStatus(HeadBand band, Action<Base> callback)
    {
        if (!WaitQueue()) { callback?.Invoke(Base.Busy); return; }
        var res = MainTranslator.SendCommand(CommandInfo.GET_HeadbandStatus, band.uid, null, 300);
        if (res.status < 0)
        {
            callback?.Invoke(Base.BaseConnectionFail);
        }
        else if (res.command == CommandFromInfo.Timeout)
        {
            callback?.Invoke(Base.Fail);
        }
        else
        {
            // Only a byte naming a defined Status is stored. Anything else is logged and the old
            // status kept, yet the call still reports OK.
            if (System.Enum.IsDefined(typeof(Status), (int)res.data[0]))
            {
                band.status = (Status) res.data[0];
            }
            else
            {
                Debug.Log("-------------------------------------------------------------ПРишло что-то странное на статус -------------------------------------------------------------");
                Debug.Log(res.data[0]);
            }

            callback?.Invoke(Base.OK);
        }
        EndSelfQueue();
    }
    
    /// <summary>
    /// Mirrors a command the band has just accepted into the local HeadBand. Most settings take
    /// values[0] as a byte, and two-byte settings are big-endian, so health [0x01, 0x2C] gives 300.
    /// Status commands set the matching Status, queries and actions change no field, and unlisted
    /// commands are only logged. Every command except SET_HeadbandConfig ends by clearing
    /// band.preset, so after a single setting change the band no longer refers to a preset.
    /// </summary>
    private void ChangeSettings(HeadBand band, CommandInfo command, List<int> values)
    {
        bool isPreset = false;
        switch (command)
        {
            case CommandInfo.SET_Color:
                band.team = (byte) values[0];
                break;
            case CommandInfo.SET_Invulnerability:
                band.invulnerability = (byte) values[0];
                break;
            case CommandInfo.SET_Shock:
                band.shock = (byte) values[0];
                break;
            case CommandInfo.SET_DeathSignalOffTime:
                band.timerLightingDeath = (byte) values[0];
                break;
            case CommandInfo.SET_Life:
                band.life = (byte) values[0];
                break;
            case CommandInfo.SET_Health:
                band.health = (ushort)((values[0] << 8) | values[1]);
                break;
            case CommandInfo.SET_Armor:
                band.armor = (byte) values[0];
                break;
            case CommandInfo.SET_ArmorHitChance:
                band.armorChance = (byte) values[0];
                break;
            case CommandInfo.SET_AutoRespawnSec:
                band.autoReliveSec = (byte) values[0];
                break;
            case CommandInfo.SET_AutoRespawnMin:
                band.autoReliveMin = (byte) values[0];
                break;
            case CommandInfo.SET_AutoRegenerationSec:
                band.regenerationSec = (byte) values[0];
                break;
            case CommandInfo.SET_AutoRegenerationMin:
                band.regenerationMin = (byte) values[0];
                break;
            case CommandInfo.SET_AutoRegenerationValue:
                band.regenerationValue = (byte) values[0];
                break;
            case CommandInfo.SET_BleedingSec:
                band.bleedingSec = (byte) values[0];
                break;
            case CommandInfo.SET_BleedingMin:
                band.bleedingMin = (byte) values[0];
                break;
            case CommandInfo.SET_BleedingValue:
                band.bleedingValue = (byte) values[0];
                break;
            case CommandInfo.SET_BrightnessLEDsHeadband:
                band.brighLed = (byte) values[0];
                break;
            case CommandInfo.SET_DelayBeforeTaggerActivation:
                band.startDelay = (byte) values[0];
                break;
            case CommandInfo.SET_UnlinkAllDevicesAfterDeath:
                band.disconnectDevicesAfterDeath = (byte) values[0];
                break;
            case CommandInfo.SET_DefeatFromTheir:
                band.friendlyHit = (byte) values[0];
                break;
            case CommandInfo.SET_Vibro:
                band.vibro = (byte) values[0];
                break;
            case CommandInfo.SET_DelayTimeAfterPause:
                band.pauseDelay = (byte) values[0];
                break;
            case CommandInfo.Set_MaxTaggersCount:
                band.maxCountTaggers = (byte) values[0];
                break;
            case CommandInfo.SET_Restore_Clips:
                band.restoreClipsByKits = (byte) values[0];
                break;
            case CommandInfo.SET_DisplayInversion:
                band.indicateInvertion = (byte) values[0];
                break;
            case CommandInfo.SET_Vibro_Zonality:
                band.vibroZonality = (byte) values[0];
                break;
            case CommandInfo.SET_BackgroundGlow:
                band.backLight = (byte) values[0];
                break;

            case CommandInfo.SET_Image_Type:
                band.imageType = (byte) values[0];
                break;
                
            // A whole-configuration packet: values[0] selects the layout, and the following values
            // are unpacked by bit position. Bands that aren't OldRevision send a version-2 layout
            // code that is converted to HeadbandConfigType; old revisions send the code directly.
            case CommandInfo.SET_HeadbandConfig:

                isPreset = true;
                HeadbandConfigType headbandConfigType = HeadbandConfigType.fullConfig;
                if (!band.OldRevision)
                {
                    headbandConfigType = PresetConfiguration.From_version_2_to_version_1((PresetConfiguration.HeadbandConfigType_version_2)values[0]);
                    
                }
                else
                {
                    headbandConfigType = (HeadbandConfigType) values[0];
                }

                try
                {
                    if (headbandConfigType == HeadbandConfigType.fullConfig)
                    {
                        // The inner catch swallows index errors, so a short packet fills fields up
                        // to the first missing index and leaves the rest as they were.
                        try
						{
							band.timerLightingDeath = (byte) values[1];
							// values[2] packs two fields: the low seven bits are invulnerability
							// and bit 7 is disconnect-after-death, so 0x85 gives 5 and 1.
							// values[3], values[4] and values[10] use the same seven-plus-one
							// split.
							band.invulnerability = (byte) (values[2] & 0b01111111);
							band.disconnectDevicesAfterDeath = (byte) (values[2] >> 7);
							band.shock = (byte) (values[3] & 0b01111111);
							band.indicateInvertion = (byte) (values[3] >> 7);
							band.life = (byte) (values[4] & 0b01111111);
							band.friendlyHit = (byte) (values[4] >> 7);
							band.health = (ushort) ((values[5] << 8) | values[6]);
							band.restoreClipsByKits = (byte) values[7];
							band.armor = (byte) values[8];
							// values[9] splits into nibbles, armor hit chance high and background
							// light low, so 0x52 gives 5 and 2.
							band.armorChance = (byte) (values[9] >> 4);
							band.backLight = (byte) (values[9] & 0b00001111);
							band.vibro = (byte) (values[10] >> 7);
							band.autoReliveSec = (byte) (values[10] & 0b01111111);
							band.autoReliveMin = (byte) values[11];
							band.regenerationSec = (byte) values[12];
							band.regenerationMin = (byte) values[13];
							band.regenerationValue = (byte) values[14];
							band.bleedingSec = (byte) values[15];
							band.bleedingMin = (byte) values[16];
							band.bleedingValue = (byte) values[17];
							band.brighLed = (byte) values[18];
							band.startDelay = (byte) values[19];
							band.pauseDelay = (byte) values[20];
						}
						catch
						{
							
						}
                        
                    }
                    else if (headbandConfigType == HeadbandConfigType.zombieComplect)
                    {
                        // Health is ten bits: the low two bits of values[1] plus all of values[2].
                        // The top six bits of values[1] are autoReliveSec. With 0x15 and 0x2C,
                        // health = 0x152C & 0x3FF = 300 and autoReliveSec = 0x15 >> 2 = 5.
                        band.health = (ushort) (((byte)values[1] << 8 | (byte)values[2]) & 0b00000011_11111111);
                        band.autoReliveSec = (byte)(values[1] >> 2);

                        band.life = (byte) (values[3] & 0b01111111);
                        band.friendlyHit = (byte) (values[3] >> 7);

                        band.autoReliveMin = (byte) (values[4]);

                        band.regenerationSec = (byte) (values[5] & 0b00111111);
                        // values[5] holds regeneration seconds in its low six bits and team in its
                        // top two, so 0xC5 gives 5 and team 3.
                        band.team = (byte) (values[5] >> 6);
                        band.regenerationMin = (byte) (values[6]);
                        band.regenerationValue = (byte) (values[7] & 0b01111111);
                        band.indicateInvertion = (byte) (values[7] >> 7);
                        band.shock = (byte) (values[8]);
                        band.invulnerability = (byte) (values[9]);
                        band.startDelay = (byte) (values[10]);
                        
                        // Tagger fields are unpacked only when the band has exactly one tagger;
                        // values[11] isn't read in this layout.
                        if (band.taggers.Count == 1)
                        {
                            band.taggers[0].damage = (byte)((values[12])>>4);
                            band.taggers[0].shotPower = (byte)((values[12]) & 0b00001111);
                            band.taggers[0].clipsCount = (byte)(values[13]);
                            band.taggers[0].bulletCount = (byte)(values[14]);
                            // Fire rate is eleven bits: the low three bits of values[15] plus
                            // values[16]. The top five bits of values[15] are reload time. With
                            // 0x0A and 0x58, fireRate = 0x0A58 & 0x7FF = 600 and reloadTime = 0x0A
                            // >> 3 = 1.
                            band.taggers[0].fireRate = (ushort)(((values[15]) << 8 | (values[16])) & 0b00000111_11111111);
                            band.taggers[0].reloadTime = (byte)((values[15]) >> 3);
                            // values[17] holds volume in its low nibble, auto reload in bit 4 and
                            // smart LED in bits 5 and up.
                            band.taggers[0].volume = (byte)((values[17]) & 0b00001111);
                            band.taggers[0].autoReload = (byte)((values[17] >> 4) & 0b1);
                            band.taggers[0].smartLed = (byte)((values[17] >> 5));
                        }
                    }
                    else if (headbandConfigType == HeadbandConfigType.zombieHeadband)
                    {
                        // Same headband bit layout as zombieComplect, with no tagger part.
                        band.health = (ushort) (((byte)values[1] << 8 | (byte)values[2]) & 0b00000011_11111111);
                        band.autoReliveSec = (byte)(values[1] >> 2);

                        band.life = (byte) (values[3] & 0b01111111);
                        band.friendlyHit = (byte) (values[3] >> 7);

                        band.autoReliveMin = (byte) (values[4]);

                        band.regenerationSec = (byte) (values[5] & 0b00111111);
                        band.team = (byte) (values[5] >> 6);
                        band.regenerationMin = (byte) (values[6]);
                        band.regenerationValue = (byte) (values[7] & 0b01111111);
                        band.indicateInvertion = (byte) (values[7] >> 7);
                        band.shock = (byte) (values[8]);
                        band.invulnerability = (byte) (values[9]);
                        band.startDelay = (byte) (values[10]);
                        
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Error in commander /1176 - " + e.Message);
                }

                break;
            
            case CommandInfo.StartRoundPlayer:
                band.status = Status.Game;
                break;
            
            case CommandInfo.StopRoundPlayer:
                band.status = Status.Stop;
                break;
            
            case CommandInfo.EndGamePlayer:
                band.status = Status.End;
                break;
            
            case CommandInfo.PausePlayer:
                band.status = Status.Pause;
                break;
            
            case CommandInfo.PauseOff:
                band.status = Status.UnPause;
                break;
            
            // values[0] is a sub-code. Sub-code 4 stores values[1] as admin_id. Sub-code 6 with
            // values[1] of 76 or 163 sets feedback to 1 or 0; any other second value leaves it.
            // Other sub-codes change nothing locally.
            case CommandInfo.Group_1Byte:
                if (values[0] == 4)
                    band.admin_id = (byte) values[1];

                if (values[0] == 6)
                {
                    if (values[1] == 76)
                    {
                        band.feedback = 0x01;
                    }
                    else if (values[1] == 163)
                    {
                        band.feedback = 0x00;
                    }
                }
                    
                break;
            
            case CommandInfo.Statistic_Reset:
                // Clears the parity bit, so the next statistic request for this band goes out with
                // parity false.
                band.parityBit = false;
                break;
            
            // One-value form: 0x1C clears slaveUid and sets type 30, 0xE3 sets type 1, and 0x33
            // clears slaveUid. Five-value form: starting with 0xCC, it sets slaveUid from the next
            // four values, most significant first. Other shapes change nothing.
            case CommandInfo.GroupMasterSlave:
                if (values.Count == 1)
                {
                    if (values[0] == 0x1C)
                    {
                        band.slaveUid = 0;
                        band.type = 30;
                    }
                    else if (values[0] == 0xE3)
                    {
                        band.type = 1;
                    }
                    else if (values[0] == 0x33)
                    {
                        band.slaveUid = 0;
                    }
                }
                else if (values.Count == 5)
                {
                    if (values[0] == 0xCC)
                    {
                        band.slaveUid = (UInt32) ((values[1] << 24) | (values[2] << 16) | (values[3] << 8) | (values[4]));
                    }
                        
                }
                break;
            
            // Queries and one-off actions leave the band's fields alone but still fall through to
            // the preset clearing below.
            case CommandInfo.Respawn:
            case CommandInfo.GET_HeadbandConfig:
            case CommandInfo.GET_HeadbandStatus:
            case CommandInfo.GET_Statistics:
            case CommandInfo.GET_ListOfConnectedTaggers:
            case CommandInfo.DeleteHeadband:
            case CommandInfo.Indicate:
                break;
            
            default:
                Debug.Log($"undefined rewrite parameter {command}");
                break;
        }

        if (isPreset == false)
        {
            band.preset = null;
        }

    }
    
    /// <summary>
    /// Mirrors an accepted tagger command. Single-byte settings read values[0]. The two
    /// temperatures and fire rate combine values[0] and values[1] big-endian, so [0x02, 0x58] gives
    /// 600. Unknown commands are logged as errors and change nothing; the tagger has no preset to
    /// clear here.
    /// </summary>
    private void ChangeSettings(Tagger tag, CommandToTagger command, List<int> values)
    {
        switch (command)
        {
            case CommandToTagger.SET_DAMAGE:
                tag.damage = (byte) values[0];
                break;
            case CommandToTagger.SET_FIREPOWER:
                tag.shotPower = (byte) values[0];
                break;
            case CommandToTagger.SET_SHOTCOLOR:
                tag.shotColor = (byte) values[0];
                break;
            case CommandToTagger.SET_SMARTLED:
                tag.smartLed = (byte) values[0];
                break;
            case CommandToTagger.SET_VIBRO:
                tag.vibro = (byte) values[0];
                break;
            case CommandToTagger.SET_FRIENDLYFIRE:
                tag.friendlyHit = (byte) values[0];
                break;
            case CommandToTagger.SET_OVERHIT:
                tag.overHeat = (byte) values[0];
                break;
            case CommandToTagger.SET_START_RELOAD:
                tag.startReload = (byte) values[0];
                break;
            case CommandToTagger.SET_REALISTIC_RELOAD:
                tag.realisticReload = (byte) values[0];
                break;
            case CommandToTagger.SET_SECOND_HAND:
                tag.secondHand = (byte) values[0];
                break;
            case CommandToTagger.SET_SEMI_AUTO:
                tag.semi_automatic = (byte) values[0];
                break;
            case CommandToTagger.SET_MAX_TEMPERATURE:
                tag.maxTemperature = (ushort) ((values[0] << 8) | values[1]);
                break;
            case CommandToTagger.SET_MIN_TEMPERATURE:
                tag.minTemperature = (ushort)((values[0] << 8) | values[1]);
                break;
            case CommandToTagger.SET_SEMI_SHOTS_COUNT:
                tag.countSemiShots = (byte) values[0];
                break;
            case CommandToTagger.SET_RELOAD_DELAY:
                tag.reloadTime = (byte) values[0];
                break;
            case CommandToTagger.SET_CLIPS_COUNT:
                tag.clipsCount = (byte) values[0];
                break;
            case CommandToTagger.SET_BULLET_COUNT:
                tag.bulletCount = (byte) values[0];
                break;
            case CommandToTagger.SET_BREAKDOWN_DELAY:
                tag.breakdownTime = (byte) values[0];
                break;
            case CommandToTagger.SET_DISCONNECT_DELAY:
                tag.disconnectTime = (byte) values[0];
                break;
            case CommandToTagger.SET_FIRE_RATE:
                tag.fireRate = (ushort) ((values[0] << 8) | values[1]);
                break;
            case CommandToTagger.SET_WEAPON_TYPE:
                tag.weaponType = (byte) values[0];
                break;
            case CommandToTagger.SET_HIT_SENSOR:
                tag.hitSensor = (byte) values[0];
                break;
            case CommandToTagger.SET_VOLUME:
                tag.volume = (byte) values[0];
                break;
            case CommandToTagger.SET_AUTO_RELOAD:
                tag.autoReload = (byte) values[0];
                break;
            case CommandToTagger.SET_BRIGHT_LED:
                tag.brightLed = (byte) values[0];
                break;
            
            default:
                Debug.LogError("Have not this parameter " + command);
                break;
        }
    }
    
    /// <summary>
    /// Decodes the packet that was sent to the tagger, not a reply, into the tagger's fields;
    /// neither layout reads conf[0]. Other scenario types change nothing. An exception, such as a
    /// packet shorter than the layout, is logged and leaves the fields assigned before it.
    /// </summary>
    private void ChangeSettingsPreset(Tagger tag, TaggerConfigScenario type, int[] conf)
    {
        try
        {
            if (type == TaggerConfigScenario.weapon_race)
            {
                // weapon_race uses whole values, with fire rate big-endian from conf[5] and
                // conf[6].
                tag.damage = (byte)conf[1];
                tag.shotPower =  (byte)conf[2];
                tag.clipsCount =  (byte)conf[3];
                tag.bulletCount =  (byte)conf[4];
                tag.fireRate = (ushort)((conf[5] << 8) | conf[6]);
                tag.reloadTime =  (byte)conf[7];
                tag.volume =  (byte)conf[8];
                tag.weaponType =  (byte)conf[9];
            }

            else if (type == TaggerConfigScenario.fullConfig)
            {
                // conf[1] splits into nibbles, damage high and shot power low, so 0x35 gives 3 and
                // 5. conf[4], conf[10] and conf[13] use the same nibble split.
                tag.damage = (byte) (conf[1] >> 4);
                tag.shotPower = (byte) (conf[1] & 0b00001111);
                tag.shotColor = (byte) (conf[2] >> 7);
                tag.smartLed = (byte) ((conf[2] >> 4) & 0b0011);
                tag.hitSensor = (byte) ((conf[2] >> 3) & 0b0011);
                tag.vibro = (byte) ((conf[2] >> 2) & 0b0011);
                tag.weaponType = (byte) conf[3];
                tag.brightLed = (byte) (conf[4] >> 4);
                tag.volume = (byte) (conf[4] & 0b00001111);
                // conf[5] holds eight one-bit flags from bit 7 down to bit 0, so 0b1000_0001 sets
                // hitSensor and semi_automatic to 1 and the other six to 0.
                tag.hitSensor = (byte)((conf[5] >> 7) & 0b1);
                tag.friendlyHit = (byte)((conf[5] >> 6) & 0b1);
                tag.overHeat = (byte)((conf[5] >> 5) & 0b1);
                tag.startReload = (byte)((conf[5] >> 4) & 0b1);
                tag.autoReload = (byte)((conf[5] >> 3) & 0b1);
                tag.realisticReload = (byte)((conf[5] >> 2) & 0b1);
                tag.secondHand = (byte)((conf[5] >> 1) & 0b1);
                tag.semi_automatic = (byte)((conf[5]) & 0b1);
                // Temperatures are big-endian pairs: conf[6] and conf[7] for the maximum, conf[8]
                // and conf[9] for the minimum.
                tag.maxTemperature = (ushort)((conf[6] << 8) | conf[7]);
                tag.minTemperature = (ushort)((conf[8] << 8) | conf[9]);
                tag.countSemiShots = (byte)(conf[10] >> 4);
                tag.reloadTime = (byte)(conf[10] & 0b00001111);
                tag.clipsCount = (byte)conf[11];
                tag.bulletCount = (byte)conf[12];
                tag.breakdownTime = (byte)(conf[13] >> 4);
                tag.disconnectTime = (byte)(conf[13] & 0b00001111);
                tag.fireRate = (ushort) ((conf[14] << 8) | conf[15]);
            }
        }
        catch (Exception e)
        {
			
			Debug.LogError(e.Message);
        }
        
    }

    /// <summary>
    /// Mirrors an accepted control-point command. Round commands set the matching Status, scenario
    /// and hit mode take values[0], Indicate and Group_1Byte change nothing, and anything else is
    /// logged.
    /// </summary>
    private void ChangeSettings(ControlPoint point, CommandToControlPoint command, List<int> values)
    {
        switch (command)
        {
            case CommandToControlPoint.StartRoundPlayer:
                point.status = Status.Game;
                break;
            
            case CommandToControlPoint.StopRoundPlayer:
                point.status = Status.Stop;
                break;
            
            case CommandToControlPoint.EndGamePlayer:
                point.status = Status.End;
                break;
            
            case CommandToControlPoint.PausePlayer:
                point.status = Status.Pause;
                break;
            
            case CommandToControlPoint.PauseOff:
                point.status = Status.UnPause;
                break;
            
            case CommandToControlPoint.SET_SCENARIO:
                point.scenario = (byte)values[0];
                break;
            
            case CommandToControlPoint.SET_HIT_MODE:
                point.hitMode = (byte)values[0];
                break;
            case CommandToControlPoint.Indicate:
                break;
            
            case CommandToControlPoint.Group_1Byte:
                break;
            
            default:
                Debug.Log($"Undefined command for ChangeSettings= {command}");
                break;
        }
    }
    
    /// <summary>
    /// Assync
    /// </summary>
    /// <param name="device"></param>
    /// <param name="file"></param>
    /// <param name="shouldWait"></param>
    /// <param name="callback"></param>
    public void UpdateDevice(Device device, byte[] file, bool shouldWait, Action<UpdateStatus,string> callback)
    {
        // The whole flash runs on the calling thread inside one queue turn. It takes an optional
        // SLEEP_AFTER_UPDATE pause, then runs UpdateFirmware, passing progress on as Loading and
        // log lines as Log. It then sends one final status with an empty message and takes another
        // SLEEP_AFTER_UPDATE before releasing the turn.
        WaitQueue();
        
        int revCode = (file[0] << 8) | (file[1]);

        if (shouldWait)
            Thread.Sleep(SLEEP_AFTER_UPDATE);
        
        UpdateLog log = new UpdateLog();
        log.Log = "Test Log";
        UpdateReturn compReturn = MainTranslator.UpdateFirmware(device, null, file, 
                    (loadStatus) =>
                        {
                            // Progress values reach the callback as text through ToString.
                            callback(UpdateStatus.Loading, loadStatus.ToString());
                        },
                   (msg)=>
                    {
                    callback(UpdateStatus.Log, msg);
                    }
                    
                    );
        UpdateStatus updateStatus = UpdateStatus.Error;
        
        // Only OK and BadRevision get their own status; every other firmware result is reported as
        // Error.
        if (compReturn == UpdateReturn.OK)
        {
            updateStatus = UpdateStatus.Completed;
        }
        else if (compReturn == UpdateReturn.BadRevision)
        {
            updateStatus = UpdateStatus.Bad_revision;
        }
        else
        {
            updateStatus = UpdateStatus.Error;
        }
        
        callback(updateStatus, "");
        // The turn is held through this pause, so queued commands wait until it ends.
        Thread.Sleep(SLEEP_AFTER_UPDATE);
        EndSelfQueue();
    }
    
    /// <summary>
    /// Assync
    /// </summary>
    /// <param name="band"></param>
    /// <param name="tag"></param>
    /// <param name="file"></param>
    /// <param name="callback"></param>
    public void UpdateTagger(HeadBand band, Tagger tag, byte[] file, Action<UpdateStatus, string> callback)
    {
        // Same flow as UpdateDevice, but it goes through the band to the tagger and has no opening
        // pause. taggerConnectionFailed and every other failure map to Error.
        WaitQueue();

        int revCode = (file[0] << 8) | (file[1]);

        UpdateReturn compReturn = MainTranslator.UpdateFirmware(band, tag, file, 
                    (loadStatus) =>
                    {
                        callback(UpdateStatus.Loading, loadStatus.ToString());
                    },
                    (msg)=>
                    {
                        callback(UpdateStatus.Log, msg);
                    }
                    );
        UpdateStatus updateStatus = UpdateStatus.Error;
        switch (compReturn)
        {
            case UpdateReturn.OK:
                updateStatus = UpdateStatus.Completed;
                break;
            case UpdateReturn.BadRevision:
                updateStatus = UpdateStatus.Bad_revision;
                break;
            case UpdateReturn.taggerConnectionFailed:
                updateStatus = UpdateStatus.Error;
                break;
            default:
                updateStatus = UpdateStatus.Error;
                break;
        }
        
        callback(updateStatus, "");
        Thread.Sleep(SLEEP_AFTER_UPDATE);
        EndSelfQueue();
    }
    
    /// <summary>
    /// Asks a band for its statistic packet without toggling its parity bit, so calling it again
    /// sends the same request. The payload is the parity as 0 or 1, prefixed by 0xCA for VERSION 5
    /// and later. A lost connection, timeout or undefined command reports false with
    /// BaseConnectionFail or Fail.
    /// </summary>
    public void CheckStatistic(HeadBand band, Action<Base, bool> callback)
    {
        if (!WaitQueue()) { callback?.Invoke(Base.Busy, false);  return; }
        
        List<int> v = new List<int>();
        if (band.VERSION >= 5)
            v.Add(0xCA);
        
        v.Add(Convert.ToInt32(band.parityBit));
        
        
        var res = MainTranslator.SendCommand(CommandInfo.GET_Statistics, band.uid, v, 220);
        if (res.status < 0)
        {
            callback(Base.BaseConnectionFail, false);
        }
        else if (res.command == CommandFromInfo.Timeout)
        {
            callback(Base.Fail, false);
        }
        else if(res.command == CommandFromInfo.UndefinedCommand)
        {
            callback(Base.Fail, false);
        }
        else
        {
            // A 14-byte reply carries its checksum and is decoded as GetMultiEvent does.
            byte[] data = res.data.ToArray();
            var packet = new EventPacket(data.Length == 14 ? EventPacket.FromCRC(data) ?? data : data);
            // An empty packet means there is no pending statistic, so the callback reports false.
            if (packet.isEmpty)
            {
                callback(Base.OK, false);
            }
            else
            {
                callback(Base.OK, true);
            }
        }
        EndSelfQueue();
    }
    
    /// <summary>
    /// Reads one statistic packet from a band after sleeping timeout ms. It takes no queue turn, so
    /// it must not overlap queued calls on the same port. Only VERSION 5 and up gets the 0xCA
    /// prefix, and REVISION isn't considered.
    /// </summary>
    public void ReadEvents(HeadBand band, int timeout, Action<Base, EventPacket> callback)
    {
        Thread.Sleep(timeout);
        List<int> v = new List<int>();
        if (band.VERSION >= 5)
            v.Add(0xCA);
        v.Add(Convert.ToInt32(band.parityBit));

        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();
        
        var res = MainTranslator.SendCommand(CommandInfo.GET_Statistics, band.uid, v, 220);
        
        stopWatch.Stop();
        
        TimeSpan ts = stopWatch.Elapsed;
        // Round-trip time is logged as hh:mm:ss.cc; milliseconds are divided by 10, so 1.234 s
        // prints as 00:00:01.23.
        string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
            ts.Hours, ts.Minutes, ts.Seconds,
            ts.Milliseconds / 10);
        Debug.Log("RunTime " + elapsedTime);
        
        if (res.status < 0)
        {
            callback(Base.BaseConnectionFail, null);
            return;
        }

        if (res.command == CommandFromInfo.Timeout)
        {
            callback(Base.Fail, null);
            return;
        }
        
        byte[] array = res.data.ToArray();

        // Parity toggles after any reply that is neither a lost connection nor a timeout, empty
        // packets included. The bytes go to EventPacket as received, with no FromCRC step.
        band.parityBit = !band.parityBit;
            
        var packet = new EventPacket(array);

        callback(Base.OK, packet);
    }
    
    /// <summary>
    /// Sends nothing. It takes a turn and gives it straight back, so it returns only after earlier
    /// queued calls have finished, then reports OK.
    /// </summary>
    public void SendMultiEvent(List<HeadBand> bands, Action<Base> callback)
    {
        WaitQueue();
        EndSelfQueue();
        callback(Base.OK);
    }
    
    
    /// <summary>
    /// Polls devices one at a time: each gets its own statistic request and one read of up to 200
    /// ms. Decoded packets are collected and handed to the callback at the end. A problem with one
    /// device is logged and the pass moves on. Only an exception while checking the port ends the
    /// pass early, with BaseConnectionFail and the packets gathered so far.
    /// </summary>
    public void GetMultiEvent(List<Device> devs, Action<Base, List<EventPacket>> callback)
    {
        WaitQueue();
        Join = true;
        List<EventPacket> toReturn = new List<EventPacket>();
            Debug.Log("_event_: =============== Запрашиваю статистику ===============");
            foreach (var dev in devs)
            {
                if (dev != null)
                {
                    List<int> v = new List<int>();
                    // New request format for VERSION 5 and up, or VERSION 3 and up with REVISION
                    // 200 and up: 0xCA followed by 0x66 for parity true or 0x73 for false. Older
                    // devices get the parity as 0 or 1.
                    if (dev.VERSION >= 5 || (dev.REVISION >= 200 && dev.VERSION >= 3))
                    {
                        v.Add(0xCA);
                        if (dev.parityBit)
                        {
                            v.Add(0x66);
                        }
                        else
                        {
                            v.Add(0x73);
                        }
                    }
                    else
                    {
                        v.Add(Convert.ToInt32(dev.parityBit));
                    }

                    var res = MainTranslator.Opros_to(CommandInfo.GET_Statistics, dev.uid, v, dev.id);
                    // A negative result means the request didn't go out, so that device is skipped
                    // without a read.
                    if (res < 0)
                    {
                        Debug.Log("_event_: Проблема с отправкой пакета на базу");
                        continue;
                    }

                    List<CommandFromInfo> expectedAnswers = new List<CommandFromInfo>();

                    // The two reply codes the statistic read accepts for this request.
                    expectedAnswers.Add((CommandFromInfo) 0x92);
                    expectedAnswers.Add((CommandFromInfo) 0x90);



                    // Runs once per device; each wait reply repeats the read after 300 ms, undoing
                    // its increment with tryCount--.
                    for (int tryCount = 0; tryCount < 1; tryCount++)
                    {
                        var responseFromManyTaggers = MainTranslator.Opros_From_Statistic(expectedAnswers,
                            200, dev.id);

                        try
                        {
                            // Bytes still waiting after the read must form whole 12- or 14-byte
                            // packets. Otherwise they are read out, logged and the device
                            // abandoned. 26 leftover bytes trigger this (26 % 12 = 2, 26 % 14 =
                            // 12), while 24, 28 or 0 don't.
                            if ((MainTranslator.ComPort.BytesToRead % 12 != 0 &&
                                 MainTranslator.ComPort.BytesToRead % 14 != 0))
                            {
                                byte[] array = new byte[MainTranslator.ComPort.BytesToRead];
                                MainTranslator.ComPort.Read(array, 0, MainTranslator.ComPort.BytesToRead);
                                String k = "";
                                for (int m = 0; m < array.Length; m++)
                                {
                                    k += array[m] + (" ");
                                }
                                TELLANO_Logger.Test_FromStatistic("_event_: Какие-то лишние байты " + k, dev.id);
                                Debug.Log("_event_: Какие-то лишние байты " + k);
                                break;
                            }
                        }
                        catch (Exception e)
                        {
                            Join = false;
                            EndSelfQueue();
                            callback?.Invoke(Base.BaseConnectionFail, toReturn);
                            return;
                        }

                        if (responseFromManyTaggers.status < 0)
                        {
                            Debug.Log($"_event_: (res.status < 0) status = {responseFromManyTaggers.status} index = {tryCount}");
                            TELLANO_Logger.Test_FromStatistic($"_event_: (res.status < 0) status = {responseFromManyTaggers.status} index = {tryCount}", dev.id);
                            break;
                        }

                        if (responseFromManyTaggers.command == CommandFromInfo.Timeout)
                        {
                            Debug.Log("_event_: Пришел таймаут от базы");
                            TELLANO_Logger.Test_FromStatistic("_event_: Пришел таймаут от базы", dev.id);
                            break;
                        }

                        // A first byte of 0x96 is the wait reply, which repeats the read without
                        // moving on.
                        if (responseFromManyTaggers.data[0] == 0x96)
                        {
                            Debug.Log("_event_: PLZwait");
                            TELLANO_Logger.Test_FromStatistic("_event_: PLZwait", dev.id);
                            Thread.Sleep(300);
                            tryCount--;
                            continue;
                        }

                        // Once the wait check has passed, any first byte above 0x7F is logged as
                        // garbage and the device is dropped.
                        if (responseFromManyTaggers.data[0] > 0x7F)
                        {
                            Debug.Log("_event_: (res.data[0] > 127)");
                            TELLANO_Logger.Test_FromStatistic("_event_: (res.data[0] > 127)", dev.id);
                            String k = "";
                            for (int m = 0; m < responseFromManyTaggers.data.Count; m++)
                            {
                                k += responseFromManyTaggers.data[m] + (" ");
                            }
                            Debug.Log("_event_: Пришёл мусор " + k);
                            TELLANO_Logger.Test_FromStatistic("_event_: Пришёл мусор " + k, dev.id);
                            break;
                        }

                        if (responseFromManyTaggers.data.Count == 12)
                        {
                            EventPacket pack1 = new EventPacket(responseFromManyTaggers.data.ToArray());
                            

                            // Connection-lost packets are still returned but never toggle parity.
                            if (!pack1.isConnectionLost)
                            {
                                // A packet carrying another player's id toggles that device's
                                // parity instead, under the same empty-packet rule, since that
                                // device's packet has now been received.
                                if (dev.id != pack1.playerID)
                                {
                                    Debug.Log("Почему-то пришел пакет статистики не той повязки");
                                    TELLANO_Logger.Test_FromStatistic("Почему-то пришел пакет статистики не той повязки", dev.id);
                                    foreach (var device in devs)
                                    {
                                        if (device.id == pack1.playerID)
                                        {
                                            if(pack1.isEmpty && device.isNewStatisticReader)
                                                break;
                                            device.parityBit = !device.parityBit;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // The polled device toggles unless the packet is empty and the
                                    // device is a new statistic reader. An empty reply from such a
                                    // reader leaves its parity for the next request.
                                    if (!pack1.isEmpty || !dev.isNewStatisticReader)
                                    {
                                        dev.parityBit = !dev.parityBit;
                                    }
                                }
                            }
                            
                            toReturn.Add(pack1);


                        }
                        else if (responseFromManyTaggers.data.Count == 14)
                        {
                            // FromCRC gives the packet bytes for a valid 14-byte reply and null
                            // for a bad checksum; a bad one is logged and not returned.
                            byte[] array = EventPacket.FromCRC(responseFromManyTaggers.data.ToArray());
                            if (array != null)
                            {
                                EventPacket pack3 = new EventPacket(array);

                                if (!pack3.isConnectionLost)
                                {
                                    if (dev.id != pack3.playerID)
                                    {
                                        Debug.Log("Почему-то пришел пакет статистики не той повязки");
                                        TELLANO_Logger.Test_FromStatistic("Почему-то пришел пакет статистики не той повязки", dev.id);
                                        foreach (var device in devs)
                                        {
                                            if (device.id == pack3.playerID)
                                            {
                                                if (pack3.isEmpty && device.isNewStatisticReader)
                                                    break;
                                                device.parityBit = !device.parityBit;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!pack3.isEmpty || !dev.isNewStatisticReader)
                                        {
                                            dev.parityBit = !dev.parityBit;
                                        }
                                    }
                                }
                                toReturn.Add(pack3);
                            }
                            else
                            {
                                String k = ListExtensions.GetByteString(responseFromManyTaggers.data);
                                Debug.Log("_event_: Не верный CRC для 14 байт " + k);
                                TELLANO_Logger.Test_FromStatistic("_event_: Не верный CRC для 14 байт " + k, dev.id);
                            }
                        }
                        else
                        {
                            // Any other length is logged with its bytes and produces no packet.
                            String k = "";
                            for (int m = 0; m < responseFromManyTaggers.data.Count; m++)
                            {
                                k += responseFromManyTaggers.data[m] + (" ");
                            }
                            Debug.Log("_event_: Пришло неверное кол-во байт на статистику! " + k);
                            TELLANO_Logger.Test_FromStatistic("_event_: Пришло неверное кол-во байт на статистику! " + k, dev.id);
                        }
                    }
                }
            }

            Debug.Log("_event_: =============== Закончил ===============");
            // Join and the turn are released before the callback, so the callback may start
            // another queued call.
            Join = false;
            EndSelfQueue();

            if (callback != null)
            {
                callback(Base.OK, toReturn);
            }
    }
    
    
    /// <summary>
    /// Broadcast variant. It sends requests to every device first, then makes up to devs.Count
    /// reads of up to 300 ms each and matches each packet to a device by the player id it carries.
    /// The first failed or timed-out read ends collection. An exception while checking the port
    /// releases the turn, reports BaseConnectionFail, and then calls FindTranslator to search the
    /// ports again.
    /// </summary>
    public void GetMultiEvent1(List<Device> devs, Action<Base, List<EventPacket>> callback)
    {
        WaitQueue();
        Join = true;
        Debug.Log("=============== Запрашиваю статистику ===============");
        foreach (var dev in devs)
        {
            if (dev != null)
            {
                List<int> v = new List<int>();
                // Only VERSION 5 and up gets the 0xCA format here; REVISION isn't considered.
                if (dev.VERSION >= 5)
                {
                    v.Add(0xCA);
                    if (dev.parityBit)
                    {
                        v.Add(0x66);
                    }
                    else
                    {
                        v.Add(0x73);
                    }
                }
                else
                {
                    v.Add(Convert.ToInt32(dev.parityBit));
                }
                    
                MainTranslator.Opros_to(CommandInfo.GET_Statistics, dev.uid, v, dev.id);
            }
        }
        
        List<CommandFromInfo> expectedAnswers = new List<CommandFromInfo>();
        expectedAnswers.Add((CommandFromInfo) 0x92);
        expectedAnswers.Add((CommandFromInfo) 0x90);
        List<EventPacket> toReturn = new List<EventPacket>();

            int timeoutCount = 0;
            int normalCount = 0;
            int errorCount = 0;
            // tryCount counts reads, one per entry in devs, null entries included. Wait and
            // garbage replies undo their increment so they don't use up a read.
            for (int tryCount = 0; tryCount < devs.Count; tryCount++)
            {
                var responseFromManyTaggers = MainTranslator.Opros_From_Statistic(expectedAnswers, 300, 0);

                try
                {
                    // Leftover bytes that don't form whole packets are drained and logged, but
                    // unlike GetMultiEvent the current reply is still processed.
                    if ((MainTranslator.ComPort.BytesToRead % 12 != 0 &&
                         MainTranslator.ComPort.BytesToRead % 14 != 0))
                    {
                        byte[] array = new byte[MainTranslator.ComPort.BytesToRead];
                        MainTranslator.ComPort.Read(array, 0, MainTranslator.ComPort.BytesToRead);
                        String k = "";
                        for (int m = 0; m < array.Length; m++)
                        {
                            k += array[m] + (" ");
                        }

                        Debug.Log("Какие-то лишние байты " + k);
                    }
                }
                catch (Exception e)
                {
                    // The turn is released before FindTranslator, which takes its own turn.
                    // Otherwise it would wait behind this call until timing out.
                    EndSelfQueue();
                    callback?.Invoke(Base.BaseConnectionFail, toReturn);
                    FindTranslator((msg,s) =>
                        {
                        }
                    );
                    return;
                }

                if (responseFromManyTaggers.status < 0)
                {
                    errorCount++;
                    Debug.Log($"_event_: (res.status < 0) status = {responseFromManyTaggers.status} index = {tryCount}");
                    break;
                }

                if (responseFromManyTaggers.command == CommandFromInfo.Timeout)
                {
                    timeoutCount++;
                    Debug.Log("_event_: Пришел таймаут от базы");
                    break;
                }

                if (responseFromManyTaggers.data[0] == 0x96)
                {
                    Debug.Log("_event_: PLZwait");
                    Thread.Sleep(300);
                    tryCount--;
                    continue;
                }

                if (responseFromManyTaggers.data[0] > 0x7F)
                {
                    Debug.Log("_event_: (res.data[0] > 127)");
                    String k = "";
                    for (int m = 0; m < responseFromManyTaggers.data.Count; m++)
                    {
                        k += responseFromManyTaggers.data[m] + (" ");
                    }

                    Debug.Log("Пришёл мусор " + k);
                    timeoutCount++;
                    tryCount--;
                    continue;
                }

                switch (responseFromManyTaggers.data.Count)
                {
                    case 12:
                        normalCount++;
                        EventPacket pack1 = new EventPacket(responseFromManyTaggers.data.ToArray());
                        if (!pack1.isConnectionLost)
                        {
                            // Parity toggles on the device whose id matches the packet, except for
                            // an empty packet from a new statistic reader.
                            foreach (var device in devs)
                            {
                                if (device.id == pack1.playerID)
                                {
                                    if(pack1.isEmpty && device.isNewStatisticReader)
                                        break;

                                    device.parityBit = !device.parityBit;
                                    break;
                                }
                            }
                        }
                        toReturn.Add(pack1);
                        break;

                    case 14:
                        normalCount++;
                        byte[] array = EventPacket.FromCRC(responseFromManyTaggers.data.ToArray());
                        if (array != null)
                        {
                            EventPacket pack3 = new EventPacket(array);
                            if (!pack3.isConnectionLost)
                            {
                                foreach (var device in devs)
                                {
                                    if (device.id == pack3.playerID)
                                    {
                                        if(pack3.isEmpty && device.isNewStatisticReader)
                                            break;
                                        device.parityBit = !device.parityBit;
                                        break;
                                    }
                                }
                            }

                            toReturn.Add(pack3);
                        }
                        else
                        {
                            String k = ListExtensions.GetByteString(responseFromManyTaggers.data);
                            Debug.Log("Не верный CRC для 14 байт " + k);
                        }

                        break;

                    default:
                        String k1 = "";
                        for (int i = 0; i < responseFromManyTaggers.data.Count; i++)
                        {
                            k1 += responseFromManyTaggers.data[i] + (" ");
                        }

                        Debug.Log("_event_: Пришло много байт на статистику! " + k1);
                        break;
                }
            }

            Debug.Log("=============== Закончил ===============");
            Join = false;
            EndSelfQueue();

            // если задан callback - вернем
            if (callback != null)
            {
                callback(Base.OK, toReturn);
            }
    }
    
    /// <summary>
    /// Ticket queue. A default caller takes the next number from lastQuery and polls every 10 ms
    /// until currentQuery reaches it and no high-priority ticket is outstanding. A high-priority
    /// caller takes a number from its own counter and waits for its turn and for
    /// ahShitHereWeGoAgain to be false. On success the flag is set, and the caller must later call
    /// EndSelfQueue with the same priority or no later ticket is ever reached. After
    /// COUNT_ERROR_WAIT_QUEUE polls it returns false, which callers report as Busy.
    /// </summary>
    private bool WaitQueue(Priority priority = Priority.Default)
    {
        lock (threadLock)
        {
            if (priority == Priority.Default)
            {
                int queryNum;
                // With lastQuery at 2, this caller gets ticket 2 and lastQuery becomes 3; it runs
                // once the holders of 0 and 1 have ended.
                lock (queueLock)
                {
                    queryNum = lastQuery;
                    lastQuery++;
                }
                int count = 0;
                // A non-zero lastQueryHightPriority means a high-priority call is waiting or
                // running, so default callers yield until that counter drains back to zero.
                while ((queryNum != currentQuery) || (lastQueryHightPriority != 0))
                {
                    Thread.Sleep(10);
                    count++;
                    if (count >= COUNT_ERROR_WAIT_QUEUE)
                    {
                        Debug.LogError("Кручусь в очереди уже минуту, где-то видимо забыл закончить очередь");
                        return false;
                    }
                }
                ahShitHereWeGoAgain = true;
                
                return true;
            }


            // Reached only when priority isn't Priority.Default but equals the enum's zero value.
            // It grants a turn without waiting, and only when both queues are empty.
            if (priority == default(Priority))
            {
                if ((lastQuery == 0) && (lastQueryHightPriority == 0))
                {
                    lastQuery++;
                    
                    ahShitHereWeGoAgain = true;
                    return true;
                }

                return false;
            }

            if (priority == Priority.Hight)
            {
                int queryNum;
                lock (queueLock)
                {
                    queryNum = lastQueryHightPriority;
                    lastQueryHightPriority++;
                }
                int count = 0;
                // High priority skips ahead of waiting default tickets but still waits for
                // ahShitHereWeGoAgain to clear, so it never interrupts a running call.
                while ((queryNum != currentQueryHightPriority) || ahShitHereWeGoAgain)
                {
                    Thread.Sleep(10);
                    count++;
                    if (count >= COUNT_ERROR_WAIT_QUEUE)
                    {
                        Debug.Log("Кручусь в очереди уже 30 секунд, где-то видимо забыл закончить очередь для приоритетных");
                        return false;
                    }
                }
                ahShitHereWeGoAgain = true;
                return true;
            }
            
            // Any other priority value is refused.
            Debug.Log("Что, как я сюда вообще попал?");
            
            
            return false;
        }
    }
    
    /// <summary>
    /// Advances the counter of the given priority under queueLock and clears ahShitHereWeGoAgain.
    /// When the counter catches up with the last issued ticket, both reset to zero. After tickets 0
    /// and 1, ending the second gives currentQuery 2 == lastQuery 2, and numbering restarts from 0.
    /// For high priority, this reset is what lets waiting default callers continue.
    /// </summary>
    private void EndSelfQueue(Priority priority = Priority.Default)
    {
        if (priority == Priority.Default)
        {
            lock (queueLock)
            {
                currentQuery++;
                if (currentQuery == lastQuery)
                {
                    lastQuery = 0;
                    currentQuery = 0;
                }
            }

            ahShitHereWeGoAgain = false;
            return;
        }

        // Mirrors the zero-value branch of WaitQueue and releases a default-queue turn.
        if (priority == default(Priority))
        {
            lock (queueLock)
            {
                currentQuery++;
                if (currentQuery == lastQuery)
                {
                    lastQuery = 0;
                    currentQuery = 0;
                }
            }
            ahShitHereWeGoAgain = false;
            return;
        }            

        if (priority == Priority.Hight)
        {
            lock (queueLock)
            {
                currentQueryHightPriority++;
                if (currentQueryHightPriority == lastQueryHightPriority)
                {
                    lastQueryHightPriority = 0;
                    currentQueryHightPriority = 0;
                }
            }
            ahShitHereWeGoAgain = false;
            return;
        }

        // Other priority values advance nothing.
        Debug.Log("Не знаю ,как я сюда попал!");
    }
    /// <summary>
    /// Milliseconds between buffer checks in EndSelfStatisticQueue.
    /// </summary>
    private int ERROR_PACKETS_TIME_AFTER_STATISTIC =  30;
    /// <summary>
    /// Alternative release for the default queue. If this is the last issued ticket it just
    /// advances. Otherwise it spends 100 × 30 ms = 3 s emptying both port buffers whenever input is
    /// waiting, then advances. Unlike EndSelfQueue, it never resets the counters to zero.
    /// </summary>
    private void EndSelfStatisticQueue(int error_packs)
    {
        if ((currentQuery + 1) == lastQuery)
        {
            currentQuery++;
        }
        else
        {
            for (int i = 0; i < 100; i++)
            {
                if (MainTranslator.ComPort.BytesToRead > 0)
                {
                    MainTranslator.ComPort.DiscardInBuffer();
                    MainTranslator.ComPort.DiscardOutBuffer();
                }
                Thread.Sleep(ERROR_PACKETS_TIME_AFTER_STATISTIC);
            }

            currentQuery++;
        }

        ahShitHereWeGoAgain = false;
    }
}
