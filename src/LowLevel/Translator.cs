/*
 * Drives a serial link to a radio base. It frames commands for headbands, control points and
 * taggers into byte packets, writes them to the COM port and reads back one reply, whose first
 * byte is matched against a list of expected reply codes chosen for each call. Public Send and Get
 * methods pair one of the Opros_to writers with an Opros_From reader. Every writer discards
 * pending input before writing, so a reply must be read after the write that prompted it. Firmware
 * updates send a header packet, then stream the image in fixed-size chunks and retry each chunk on
 * the replies they can recover from. All methods share the ComPort field, which InitComPort
 * creates and opens, and they block the calling thread while they poll.
 */
namespace LowLevel
{
    using System.Collections.Generic;
    using System;
    using System.Threading;
    using System.IO.Ports;
    using System.IO;
    using UnityEngine;
    using static SettingClasses;
    using System.Linq;


    /// <summary>
    /// Holds one SerialPort together with the retry counts and timeouts the request methods use;
    /// SetTranslatorSettings can replace the counts and INTERVAL_GET.
    /// </summary>
    public class Translator
    {
        private const int STATISTIC_PACKET_LENGTH = 14;
        /// <summary>
        /// Exact byte count, reply code included, that GetRadiobaseConfig requires of a reply.
        /// </summary>
        private const int RADIOBASE_CONFIG_LENGTH = 8;
        /// <summary>
        /// Milliseconds InitComPort waits after closing an open port, before it creates the new
        /// one.
        /// </summary>
        private const int CLOSE_COMPORT_TIMING = 100;
        /// <summary>
        /// Shared by every reader and writer here. It is null until InitComPort assigns it, and
        /// each call assumes it exists.
        /// </summary>
        public SerialPort ComPort;

        /// <summary>
        /// Number of probes GetTranslator makes. SetTranslatorSettings does not change it.
        /// </summary>
        private int COUNT_SEARCH_RADIOBASE_LOOP = 1;
        /// <summary>
        /// Milliseconds that GetTranslator and GetTaggers sleep between request and read;
        /// GetDevices also uses it as the read timeout for each reply chunk.
        /// </summary>
        public int INTERVAL_GET = 300;
        /// <summary>
        /// Copies four values from the settings object, and the other timing fields keep their
        /// initial values. It must be called before an update or a config read for the new counts
        /// to apply there.
        /// </summary>
        public void SetTranslatorSettings(TranslatorSettings settings)
        {
            COUNT_LOOP_CHECK_CONFIG = settings.count_loop_check_config;
            COUNT_LOOP_GET_DEVICES = settings.count_loop_get_devices;
            UPDATE_FIRMWARE_CYCLE_COUNT = settings.update_firmware_cycle_count;
            INTERVAL_GET = settings.interval_get;
        }
        /// <summary>
        /// Result of one read. status is 1 when bytes were read; -1, -2 or -3 when waiting failed,
        /// nothing arrived or reading failed; -4 when the preceding write failed; and 0 when no
        /// read was attempted. command holds the first reply byte only if that byte was in the
        /// expected list. Otherwise it keeps the default zero, which matches no named reply.
        /// </summary>
        public class Response
        {
            public int status;
            public CommandFromInfo command;
            /// <summary>
            /// Whole reply in arrival order, first byte included. It stays empty when nothing was
            /// read.
            /// </summary>
            public List<byte> data = new List<byte>();
        }
        /// <summary>
        /// Reply lengths GetDeviceConf accepts as a headband config, provided the first byte is
        /// 0x01 or 30.
        /// </summary>
        private int[] HEADBAND_CONFIG_LENGTHS = { 32, 25 };
        /// <summary>
        /// Reply lengths GetDeviceConf accepts as a control point config, provided the first byte
        /// is 0x96.
        /// </summary>
        private int[] CONTROLPOINT_CONFIG_LENGTHS = { 22, 26 };
        /// <summary>
        /// Reply lengths GetTaggerConf accepts. Any other length counts as a failed attempt.
        /// </summary>
        private int[] TAGGER_CONFIG_LENGTHS = { 17, 24 };

        /// <summary>
        /// Attempts GetTaggerConf, GetRadiobaseConfig and GetDeviceConf make before they return
        /// null.
        /// </summary>
        private int COUNT_LOOP_CHECK_CONFIG = 3;
        /// <summary>
        /// Request rounds GetDevices performs. All rounds append to one list, so a device reported
        /// in two rounds appears twice.
        /// </summary>
        private int COUNT_LOOP_GET_DEVICES = 1;
        private int WAIT_TO_BASE_WRITE = 150;
        /// <summary>
        /// Read timeout in milliseconds for the reply to the update header.
        /// </summary>
        private int WAIT_UPDATE_HEADER_TIMEOUT = 5000;
        /// <summary>
        /// Read timeout in milliseconds for each chunk reply during an update.
        /// </summary>
        private int WAIT_UPDATE_CYCLE_TIMEOUT = 5000;
        private int PLZ_WAIT_BASE = 400;
        /// <summary>
        /// Opros_toTagerCycle adds a hex text copy of each frame it writes to this list.
        /// </summary>
        public List<string> LogTo = new List<string>();
        public List<string> LogFrom = new List<string>();


        /// <summary>
        /// Attempts allowed per chunk in UpdateFirmwareCycle and UpdateFirmwareCycleTagger.
        /// </summary>
        private int UPDATE_FIRMWARE_CYCLE_COUNT = 40;
        /// <summary>
        /// Timeouts on one chunk that UpdateFirmwareCycle tolerates in headband mode before it
        /// gives up. In tagger mode the first timeout ends the update.
        /// </summary>
        private int UPDATE_TIMEOUT_COUNT = 4;
        /// <summary>
        /// CommandFailed replies on one chunk that UpdateFirmwareCycle tolerates.
        /// </summary>
        private int UPDATE_COMMANDFAILED_COUNT = 10;

        /// <summary>
        /// Probes for the base COUNT_SEARCH_RADIOBASE_LOOP times. It returns the identification
        /// string only when it is exactly "DRADELOR V5.0", and null otherwise.
        /// </summary>
        public string GetTranslator()
        {
            string info = null;
            for (int i = 0; i < COUNT_SEARCH_RADIOBASE_LOOP; i++)
            {
                // CommandInfo.NULL with uid 0 and no values is a single 0xFF byte. Opros_to
                // returns only 1 or -1, so the read is skipped only when the write threw.
                if (Opros_to(CommandInfo.NULL, 0, null) >= 0)
                {
                    // Gives the base INTERVAL_GET milliseconds to answer before the 100 ms read
                    // window starts.
                    System.Threading.Thread.Sleep(INTERVAL_GET);
                    info = Opros_GetRetrasl(100);
                    bool flag = false;
                    if (info != null)
                    {
                        if (info == "DRADELOR V5.0")
                        {
                            flag = true;
                        }

                    }
                    if (flag) { break; }

                    // Clearing info here means a reply with any other text is never returned, even
                    // on the last probe.
                    info = null;

                }

            }

            return info;
        }

        /// <summary>
        /// Outcomes of UpdateFirmware. TimeoutUSB covers more than USB timeouts: write failures,
        /// read failures and unrecognised header replies also map to it.
        /// </summary>
        public enum UpdateReturn 
        { 
            OK, 
            UndefinedUID, 
            TimeoutHeadband, 
            TimeoutUSB, 
            BadRevision, 
            ErrorValue,
            testError,
            baseTimeout,
            taggerConnectionFailed,

            
        }

        /// <summary>
        /// First byte of a base reply. Readers compare it against a subset the caller chooses, so a
        /// value outside that subset leaves Response.command at zero. ConfigTagger shares 0xA0 with
        /// CommandInfo.GET_TAGGER_CONFIG. PLZwait (0x96), arriving as a lone byte, makes Opros_From
        /// wait again.
        /// </summary>
        public enum CommandFromInfo : byte
        {
            OK = 0x80,
            UIDnotConnected = 0x81,
            ConfigHeadband = 0x82,
            ConfigTagger = 0xA0,
            ListOfConnectedDevices = 0x83,
            ListOfConnectedTaggers = 0x84,
            BatteryCharges = 0x85,
            Timeout = 0x90,
            CommandFailed = 0x91,
            UndefinedCommand = 0x92,
            UidUndefined = 0x93,
            TaggerConnectionFailed = 0x94,
            BadRevisionVersion = 0x95,
            PLZwait = 0x96,
            Failed_Parity_bit = 0x97,
            ErrorValidPacket = 0x98,
            ErrorSendTagger = 0x9A,
            CRC_Error = 0x9B,
        }

        /// <summary>
        /// First byte of a headband or base request. Several names are aliases of one value, so a
        /// switch on this type sees sounds, ScenariosChange and chargeStation as Group_1Byte (45).
        /// ValuesFromVersionHeadband relies on the numeric order from SET_Color (48) to
        /// Set_MaxTaggersCount (84).
        /// </summary>
        public enum CommandInfo : byte
        {
            NULL = 0xFF,
            GET_Radiobase_ = 0xFE,
            GET_ListOfConnectedHeadbands = 25,
            PausePlayer = 32,
            StopRoundPlayer = 33,
            EndGamePlayer = 34,
            PauseOff = 35,
            StartRoundPlayer = 36,
            Respawn = 37,
            GET_HeadbandConfig = 38,
            GET_HeadbandStatus = 39,
            GET_Statistics = 40,
            GET_ListOfConnectedTaggers = 41,
            Statistic_Reset = 42,
            Indicate = 43,
            SET_Color = 48,
            SET_Invulnerability = 49,
            SET_Shock = 50,
            SET_DeathSignalOffTime = 51,
            SET_Life = 52,
            SET_Health = 53,
            SET_Armor = 54,
            SET_ArmorHitChance = 55,
            SET_AutoRespawnSec = 56,
            SET_AutoRespawnMin = 57,
            SET_Restore_Clips = 58,
            SET_Image_Type = 59,
            SET_AutoRegenerationSec = 64,
            SET_AutoRegenerationMin = 65,
            SET_AutoRegenerationValue = 66,
            SET_BleedingSec = 67,
            SET_BleedingMin = 68,
            SET_BleedingValue = 69,
            SET_BrightnessLEDsHeadband = 70,
            SET_DelayBeforeTaggerActivation = 71,
            SET_BackgroundGlow = 72,
            SET_UnlinkAllDevicesAfterDeath = 73,
            SET_Vibro_Zonality = 74,
            SET_DisplayInversion = 80,
            SET_DefeatFromTheir = 81,
            SET_Vibro = 82,
            SET_DelayTimeAfterPause = 83,
            Set_MaxTaggersCount = 84,
            GET_TAGGER_CONFIG = 0xA0,
            SET_HeadbandConfig = 0xA2,
            SET_UPDATEFIRMVARE = 0xAA,
            SET_UPDATEFIRMVARE_1 = 0xAB,
            PauseOn_All = 2,
            StopRound_All = 3,
            END_All = 4,
            PauseOff_All = 5,
            StartRound_All = 6,
            PlaySound_All = 7,
            DeleteHeadband = 44,
            Group_1Byte = 45,
            GroupMasterSlave = 46,
            indication = Indicate,
            writeConfig = SET_HeadbandConfig,
            replaceHeadband = DeleteHeadband,
            slavesManager = GroupMasterSlave,
            SET_IdentificationNumber = Group_1Byte,
            sounds = Group_1Byte,
            ScenariosChange = Group_1Byte,
            chargeStation = Group_1Byte,
        }

        /// <summary>
        /// Request codes for control points, sent by the CommandToControlPoint overload of
        /// Opros_to. The C_ names are aliases, and ValuesFromVersionCP treats 48 to 69 as one
        /// range.
        /// </summary>
        public enum CommandToControlPoint
        {
            PausePlayer = 32,
            StopRoundPlayer = 33,
            EndGamePlayer = 34,
            PauseOff = 35,
            StartRoundPlayer = 36,
            Statistic_Reset = 42,
            Indicate = 43,
            DeleteCP = 44,
            SET_TEAM = 48,
            SET_FF = 49,
            SET_HITS_RED = 50,
            SET_HITS_BLUE = 51,
            SET_HITS_YELLOW = 52,
            SET_HITS_GREEN = 53,
            SET_HOLD_MIN_RED = 54,
            SET_HOLD_MIN_BLUE = 55,
            SET_HOLD_MIN_YELLOW = 56,
            SET_HOLD_MIN_GREEN = 57,
            SET_HOLD_SEC_RED = 58,
            SET_HOLD_SEC_BLUE = 59,
            SET_HOLD_SEC_YELLOW = 60,
            SET_HOLD_SEC_GREEN = 61,
            SET_RADIATION_MIN = 62,
            SET_RADIATION_SEC = 63,
            SET_RADIATION_DAMAGE = 64,
            SET_SCENARIO = 65,
            SET_IMMUNITY = 66,
            SET_BRIGHT_LED = 67,
            SET_POWER = 68,
            SET_HIT_MODE = 69,
            SET_Config = 0xA2,
            Group_1Byte = 45,
            C_Team = SET_TEAM,
            C_FriendlyFire = SET_FF,
            C_HitMsg_A = SET_HITS_RED,
            C_HitMsg_B = SET_HITS_BLUE,
            C_HitMsg_C = SET_HITS_YELLOW,
            C_HitMsg_D = SET_HITS_GREEN,
            C_HoldTimeMin_A = SET_HOLD_MIN_RED,
            C_HoldTimeMin_B = SET_HOLD_MIN_BLUE,
            C_HoldTimeMin_C = SET_HOLD_MIN_YELLOW,
            C_HoldTimeMin_D = SET_HOLD_MIN_GREEN,
            C_HoldTimeSec_A = SET_HOLD_SEC_RED,
            C_HoldTimeSec_B = SET_HOLD_SEC_BLUE,
            C_HoldTimeSec_C = SET_HOLD_SEC_YELLOW,
            C_HoldTimeSec_D = SET_HOLD_SEC_GREEN,
            C_PeriodRadiation_min = SET_RADIATION_MIN,
            C_PeriodRadiation_sec = SET_RADIATION_SEC,
            C_PeriodRadiation_val = SET_RADIATION_DAMAGE,
            C_ScenarioType = SET_SCENARIO,
            C_Immunity = SET_IMMUNITY,
            C_BrightLED = SET_BRIGHT_LED,
            C_PowerShot = SET_POWER,
            C_HitMode = SET_HIT_MODE,
        }

        /// <summary>
        /// Codes for tagger requests. The writers cast them to byte, so NULL (0x9999) goes out as
        /// 0x99. SendCommandTagger reads a reply only for the range 0xB0 to 0xC8.
        /// </summary>
        public enum CommandToTagger
        {
            NULL = 0x9999,
            GET_TAGGER_CONFIG = 0xA0,
            SET_TAGGER_PARAMETER = 0xA1,
            SET_TaggerConfig = 0xA4,
            SET_TAGGER_CONFIG = 0xA3,
            SET_DAMAGE = 0xB0,
            SET_FIREPOWER = 0xB1,
            SET_SHOTCOLOR = 0xB2,
            SET_SMARTLED = 0xB3,
            SET_VIBRO = 0xB4,
            SET_WEAPON_TYPE = 0xB5,
            SET_BRIGHT_LED = 0xB6,
            SET_VOLUME = 0xB7,
            SET_FRIENDLYFIRE = 0xB8,
            SET_OVERHIT = 0xB9,
            SET_START_RELOAD = 0xBA,
            SET_AUTO_RELOAD = 0xBB,
            SET_REALISTIC_RELOAD = 0xBC,
            SET_SECOND_HAND = 0xBD,
            SET_SEMI_AUTO = 0xBE,
            SET_MAX_TEMPERATURE = 0xBF,
            SET_MIN_TEMPERATURE = 0xC0,
            SET_SEMI_SHOTS_COUNT = 0xC1,
            SET_RELOAD_DELAY = 0xC2,
            SET_CLIPS_COUNT = 0xC3,
            SET_BULLET_COUNT = 0xC4,
            SET_BREAKDOWN_DELAY = 0xC5,
            SET_DISCONNECT_DELAY = 0xC6,
            SET_FIRE_RATE = 0xC7,
            SET_HIT_SENSOR = 0xC8,
        }

        public enum HeadbandConfigType
        {
            fullConfig = 1,
            zombieComplect = 2,
            zombieHeadband = 3,
        }

        public enum TaggerConfigScenario
        {
            weapon_race = 16,
            fullConfig = 17,
        }

        /// <summary>
        /// Builds the frame as the command byte, then the uid as four big-endian bytes only when
        /// uid is nonzero, then the low byte of each value. For SET_Life with uid 0x01020304 and
        /// values [300], the frame is 34 01 02 03 04 2C, since 300 mod 256 is 44. Returns 1 after a
        /// write, and -1 if discarding or writing throws.
        /// </summary>
        public int Opros_to(CommandInfo Command, uint uid = 0, List<int> values = null, byte id = 0)
        {
            var HeadBandComand = (byte)Command;
            byte[] buffer;
            MemoryStream WriteStream = null;
            BinaryWriter BinaryWriteStream = null;
            WriteStream = new MemoryStream();
            BinaryWriteStream = new BinaryWriter(WriteStream);


            BinaryWriteStream.Write(HeadBandComand);
            // A zero uid is omitted. This is how requests without a target are framed, such as
            // TestActivate's END_All or GetRadiobaseConfig, and it means no device can be
            // addressed with uid 0.
            if (uid > 0)
            {
                var buffer3 = (byte)(uid >> 24);
                BinaryWriteStream.Write(buffer3);
                buffer3 = (byte)(uid >> 16);
                BinaryWriteStream.Write(buffer3);
                buffer3 = (byte)(uid >> 8);
                BinaryWriteStream.Write(buffer3);
                buffer3 = (byte)(uid >> 0);
                BinaryWriteStream.Write(buffer3);
            }
            if (values != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    BinaryWriteStream.Write((byte)values[i]);
                }
            }
            BinaryWriteStream.Flush();
            buffer = WriteStream.ToArray();
            try
            {
                // Stale input is dropped first, so the next Opros_From sees only bytes that arrive
                // after this write.
                ComPort.DiscardInBuffer();
                this.ComPort.Write(buffer, 0, buffer.Length);
                DevLog.requestCounter++;
            }
            catch (Exception)
            {
                return -1;
            }
            if (id != 0)
            {
                // With a nonzero id, the frame goes to two statistic logs keyed by that id instead
                // of the general request log.
                TELLANO.Logger.TELLANO_Logger.LogToStatistic(buffer, id);
                TELLANO.Logger.TELLANO_Logger.Test_ToStatistic(buffer, id);
            }
            else
            {
                TELLANO.Logger.TELLANO_Logger.LogTo(buffer);
            }
            return 1;
        }

        /// <summary>
        /// Frames a tagger request as start byte 0xA1, the device uid, the tagger uid, the command
        /// byte, then the values. Both uids are always written as four big-endian bytes, zeros
        /// included, so the frame is at least ten bytes long.
        /// </summary>
        public int Opros_to(CommandToTagger Command, uint uid, uint uidTag, List<int> values = null)
        {
            var HeadBandComand = (byte)Command;
            byte[] buffer;
            MemoryStream WriteStream = null;
            BinaryWriter BinaryWriteStream = null;
            WriteStream = new MemoryStream();
            BinaryWriteStream = new BinaryWriter(WriteStream);

            byte buffer3;
            byte startbyte = 0xA1;

            BinaryWriteStream.Write(startbyte);

            buffer3 = (byte)(uid >> 24);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uid >> 16);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uid >> 8);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uid >> 0);
            BinaryWriteStream.Write(buffer3);

            buffer3 = (byte)(uidTag >> 24);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uidTag >> 16);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uidTag >> 8);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uidTag >> 0);
            BinaryWriteStream.Write(buffer3);

            BinaryWriteStream.Write(HeadBandComand);



            if (values != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    BinaryWriteStream.Write((byte)values[i]);
                }
            }
            BinaryWriteStream.Flush();
            buffer = WriteStream.ToArray();
            try
            {
                ComPort.DiscardInBuffer();
                this.ComPort.Write(buffer, 0, buffer.Length);
                DevLog.requestCounter++;
            }
            catch (Exception)
            {
                return -1;
            }
            TELLANO.Logger.TELLANO_Logger.LogTo(buffer);
            return 1;
        }

        /// <summary>
        /// Writes the same fields as the 0xA1 overload, but in the order command byte, device uid,
        /// tagger uid, values, with no start byte. The frame is also written to the Unity log as
        /// hex before it is sent.
        /// </summary>
        public int Opros_to_tager_preset(CommandToTagger Command, uint uid, uint uidTag, List<int> values = null)
        {
            byte[] buffer;
            MemoryStream WriteStream = null;
            BinaryWriter BinaryWriteStream = null;
            WriteStream = new MemoryStream();
            BinaryWriteStream = new BinaryWriter(WriteStream);

            byte HeadBandComand = (byte)Command;
            BinaryWriteStream.Write(HeadBandComand);
            //4
            byte buffer3 = (byte)(uid >> 24);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uid >> 16);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uid >> 8);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uid >> 0);
            BinaryWriteStream.Write(buffer3);
            //4
            buffer3 = (byte)(uidTag >> 24);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uidTag >> 16);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uidTag >> 8);
            BinaryWriteStream.Write(buffer3);
            buffer3 = (byte)(uidTag >> 0);
            BinaryWriteStream.Write(buffer3);

            if (values != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    BinaryWriteStream.Write((byte)values[i]);
                }
            }
            BinaryWriteStream.Flush();
            buffer = WriteStream.ToArray();

            string str = "";
            for (int i = 0; i < buffer.Length; i++)
            {
                str = str + buffer[i].ToString("X") + " ";
            }

            Debug.Log(str);

            try
            {
                ComPort.DiscardInBuffer();
                this.ComPort.Write(buffer, 0, buffer.Length);
                DevLog.requestCounter++;
            }
            catch (Exception)
            {
                return -1;
            }
            TELLANO.Logger.TELLANO_Logger.LogTo(buffer);
            return 1;
        }

        /// <summary>
        /// The first two bytes of file go into the header, and the rest is the image streamed in
        /// chunks, so file must hold at least two bytes. A null tag selects headband mode for the
        /// chunk loop and a zero tagger uid in the header. A 1026-byte file makes the header
        /// announce 1024 bytes and the loop send 32 chunks of 32. The result is the header's reason
        /// if the header fails, and the chunk loop's result otherwise.
        /// </summary>
        public UpdateReturn UpdateFirmware(Device device, Tagger tag, byte[] file, Action<double> loadCallback, System.Action<string> logCallback)
        {
            byte[] bytes = new byte[file.Length-2];
            for (int i = 0; i < file.Length-2; i++)
            {
                bytes[i] = file[i+2];
            }
            var result1 = UpdateReturn.TimeoutUSB;
            // The header step gets the whole file, not the stripped copy, because it reads the two
            // leading bytes itself.
            result1 = UpdateFirmwareFirstStep(device, tag, file, logCallback);
            
            
            Debug.Log(result1);
            
            if (logCallback != null) logCallback(result1.ToString());
            var result2 = UpdateReturn.TimeoutUSB;
            if (result1 == UpdateReturn.OK)
            {
                result2 = UpdateFirmwareCycle(bytes, loadCallback, tag == null, logCallback);

                // Waits 3.5 s after the chunk loop whatever its result, so this call blocks that
                // long even after a failed chunk.
                Thread.Sleep(3500);
                Debug.Log(result2);

            }
            // A failed header returns its own reason.
            return result1 == UpdateReturn.OK ? result2 : result1;
        }

        /// <summary>
        /// Header values are file[0], file[1], the payload length as four big-endian bytes, then
        /// the tagger uid or four zeros. With band.uid 0x0A0B0C0D, a 1024-byte payload and no
        /// tagger, the frame is AA 0A 0B 0C 0D, the two file bytes, 00 00 04 00, 00 00 00 00. band
        /// must be non-null, since its uid is read.
        /// </summary>
        private UpdateReturn UpdateFirmwareFirstStep(Device band, Tagger tag, byte[] bytes, Action<string> logCallback)
        {
            List<int> values = new List<int> { bytes[0], bytes[1] };
            // len counts only the payload, because the first two file bytes travel separately; a
            // 1026-byte file gives 1024.
            var len = bytes.Length - 2;
            values.Add((byte)(len >> 24));
            values.Add((byte)(len >> 16));
            values.Add((byte)(len >> 8));
            values.Add((byte)(len >> 0));

            if (tag == null)
            {
                values.Add(0x00);
                values.Add(0x00);
                values.Add(0x00);
                values.Add(0x00);
            }
            else
            {
                values.Add((byte)(tag.uid >> 24));
                values.Add((byte)(tag.uid >> 16));
                values.Add((byte)(tag.uid >> 8));
                values.Add((byte)(tag.uid >> 0));
            }


            // Replies this step recognises. UndefinedCommand is listed but has no branch below, so
            // it reaches the final TimeoutUSB return, as any unlisted code does.
            List<CommandFromInfo> CurrCommands = new List<CommandFromInfo>()
        {
            CommandFromInfo.OK,
            CommandFromInfo.Timeout,
            CommandFromInfo.CommandFailed,
            CommandFromInfo.UidUndefined,
            CommandFromInfo.BadRevisionVersion,
            CommandFromInfo.UndefinedCommand,
            CommandFromInfo.TaggerConnectionFailed,

        };

            string str = "";
            str += "Header - 0xAA - UID - ";
            for (int i = 0; i < values.Count; i++)
            {
                str = str + values[i].ToString("X") + "-";
            }
            Debug.Log(str);
            if (logCallback != null) logCallback(str);
            
            if (this.Opros_to(CommandInfo.SET_UPDATEFIRMVARE, band.uid, values) < 0)
            {
                return UpdateReturn.TimeoutUSB;
            }
            else
            {
                Response result;
                result = this.Opros_From(CurrCommands, this.WAIT_UPDATE_HEADER_TIMEOUT);
                // Any read failure, including no reply within WAIT_UPDATE_HEADER_TIMEOUT, is
                // reported as TimeoutUSB.
                if (result.status < 0)
                {
                    return UpdateReturn.TimeoutUSB;
                }
                // Reply codes map one to one: OK to OK, Timeout to TimeoutHeadband, CommandFailed
                // to ErrorValue, UidUndefined to UndefinedUID, BadRevisionVersion to BadRevision,
                // TaggerConnectionFailed to taggerConnectionFailed.
                if (result.command == CommandFromInfo.OK)
                {
                    return UpdateReturn.OK;
                }
                if (result.command == CommandFromInfo.Timeout)
                {
                    return UpdateReturn.TimeoutHeadband;
                }
                if (result.command == CommandFromInfo.CommandFailed)
                {
                    return UpdateReturn.ErrorValue;
                }
                if (result.command == CommandFromInfo.UidUndefined)
                {
                    return UpdateReturn.UndefinedUID;
                }
                if (result.command == CommandFromInfo.BadRevisionVersion)
                {
                    return UpdateReturn.BadRevision;
                }
                if (result.command == CommandFromInfo.TaggerConnectionFailed)
                {
                    return UpdateReturn.taggerConnectionFailed;
                }
            }
            return UpdateReturn.TimeoutUSB;
        }



        /// <summary>
        /// Payload bytes per chunk frame in UpdateFirmwareCycle. Each frame adds one leading byte,
        /// so 33 bytes go out.
        /// </summary>
        int DataHeadbandIteration = 32;
        /// <summary>
        /// Sends bytes in DataHeadbandIteration-byte chunks, pads the last one with zeros, and
        /// moves to the next chunk only after an OK. The leading frame byte alternates between 0xAA
        /// and 0xAB with each OK, starting with 0xAA. loadCallback must be non-null. It gets the
        /// chunk's start offset divided by the length, so 100 bytes report 0, 0.32, 0.64 and 0.96,
        /// and the value never reaches 1.
        /// </summary>
        private UpdateReturn UpdateFirmwareCycle(byte[] bytes, Action<double> loadCallback, bool isHeadband, System.Action<string> logCallback)
        {
            // TaggerConnectionFailed and Failed_Parity_bit are recognised but have no branch
            // below. They reach the final else and end the update with ErrorValue.
            var CurrCommands = new List<CommandFromInfo>
            {
                CommandFromInfo.OK,
                CommandFromInfo.Timeout,
                CommandFromInfo.UndefinedCommand,
                CommandFromInfo.TaggerConnectionFailed,
                CommandFromInfo.CommandFailed,
                CommandFromInfo.Failed_Parity_bit,
            };
            bool parityBit = false;
            for (int i = 0; i < bytes.Length; i += DataHeadbandIteration)
            {
                Byte[] sendBytes = new byte[DataHeadbandIteration];
                for (int j = 0; j < DataHeadbandIteration; j++)
                {
                    // Example: 70 bytes give chunks at offsets 0, 32 and 64. The third chunk holds
                    // bytes 64 to 69 followed by 26 zeros.
                    if (i + j >= bytes.Length)
                    {
                        sendBytes[j] = 0;
                    }
                    else
                    {
                        sendBytes[j] = bytes[i + j];
                    }
                }

                // Failure counters start afresh for each chunk.
                int comandFailedCount = 0;
                int uidTimeoutCount = 0;
                // Each chunk gets at most UPDATE_FIRMWARE_CYCLE_COUNT attempts; without an OK in
                // them the update fails.
                int attempt = 0;
                for (; attempt < UPDATE_FIRMWARE_CYCLE_COUNT; attempt++)
                {
                    // A write failure ends the update at once, without retrying the chunk.
                    if (this.Opros_to(sendBytes, parityBit, logCallback) < 0)
                    {
                        return UpdateReturn.TimeoutUSB;
                    }
                    else
                    {
                        

                        Response result;
                        result = this.Opros_From(CurrCommands, this.WAIT_UPDATE_CYCLE_TIMEOUT);
                        
                        if (result.command == CommandFromInfo.OK)
                        {
                            // Flipping here makes the next chunk go out with the other leading
                            // byte. Any resends of this chunk before the OK kept the old one.
                            parityBit = !parityBit;
                            Debug.Log("Пришло OK");
                            if (logCallback != null) logCallback("Пришло OK");

                            break;
                        }
                        else if (result.command == CommandFromInfo.Timeout)
                        {
                            Debug.Log("ПРИШЕЛ TIMEOUT На обновление");
                            if (logCallback != null) logCallback("ПРИШЕЛ TIMEOUT На обновление");

                            // At the default limit of 4, headband mode resends the chunk after
                            // each of its first three timeouts and fails with TimeoutHeadband on
                            // the fourth.
                            if (isHeadband)
                            {
                                uidTimeoutCount++;
                                if (uidTimeoutCount >= UPDATE_TIMEOUT_COUNT)
                                {
                                    return UpdateReturn.TimeoutHeadband;
                                }
                            }
                            else
                            {
                                return UpdateReturn.TimeoutHeadband;
                            }
                            
                        }
                        else if (result.command == CommandFromInfo.UndefinedCommand)
                        {
                            if (logCallback != null) logCallback("Пришло Undefined command");
                            Debug.Log("Пришло Undefined command");
                            return UpdateReturn.ErrorValue;
                        }
                        else if (result.command == CommandFromInfo.CommandFailed)
                        {
                            if (logCallback != null) logCallback("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Пришел CommandFailed !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                            Debug.Log("Пришел CommandFailed");
                            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                            comandFailedCount++;
                            if (comandFailedCount >= UPDATE_COMMANDFAILED_COUNT)
                            {
                                return UpdateReturn.ErrorValue;
                            }
                            else
                            {
                                Debug.Log("отправляем пакет еще раз");
                            }

                        }

                        else if (result.data.Count == 1 && result.data[0] == 0xFF)
                        {
                            if (logCallback != null) logCallback("##########################################################");
                            Debug.Log("##########################################################");
                            Debug.Log("##########################################################");
                            Debug.Log("##########################################################");
                        }
                        else
                        {
                            // A failed read leaves data empty and command zero, so it arrives here
                            // and is reported as TimeoutUSB. Any other unexpected reply ends the
                            // update with ErrorValue.
                            if (result.status < 0)
                            {
                                return UpdateReturn.TimeoutUSB;
                            }
                            string str = "";
                            for (int printer = 0; printer < result.data.Count; printer++)
                            {
                                str = str + result.data[printer].ToString("X") + "-";
                            }
                            Debug.Log("Status : " + result.status.ToString());
                            Debug.Log("Data " + str);
                            return UpdateReturn.ErrorValue;

                        }

                    }
                }

                // attempt equals the limit only when the loop ran out without a break, that is,
                // without an OK for this chunk.
                if (attempt == UPDATE_FIRMWARE_CYCLE_COUNT)
                {
                    return UpdateReturn.ErrorValue;
                }

                loadCallback((double)i / bytes.Length);
            }
            return UpdateReturn.OK;
        }

        /// <summary>
        /// Payload bytes per chunk frame in UpdateFirmwareCycleTagger.
        /// </summary>
        int countOfDataBytesTager = 30;
        /// <summary>
        /// Tagger variant of the chunk loop. It sends 30-byte zero-padded chunks, each framed by
        /// Opros_toTagerCycle with a chunk number instead of an alternating leading byte.
        /// ErrorValidPacket, ErrorSendTagger and CommandFailed are each tolerated three times per
        /// chunk, CommandFailed with a 50 ms pause before the resend. Timeout, UndefinedCommand and
        /// TaggerConnectionFailed end the update at once. A Failed_Parity_bit reply moves on to the
        /// next chunk without resending this one.
        /// </summary>
        private UpdateReturn UpdateFirmwareCycleTagger(byte[] bytes, Action<double> loadCallback)
        {
            
            var CurrCommands = new List<CommandFromInfo>
            {
                CommandFromInfo.OK,
                CommandFromInfo.Timeout,
                CommandFromInfo.UndefinedCommand,
                CommandFromInfo.TaggerConnectionFailed,
                CommandFromInfo.CommandFailed,
                CommandFromInfo.Failed_Parity_bit,
                CommandFromInfo.ErrorValidPacket,
                CommandFromInfo.ErrorSendTagger

            };




            bool parityBit = false;

            for (int i = 0; i < bytes.Length; i += countOfDataBytesTager)
            {
                Byte[] sendBytes = new byte[countOfDataBytesTager];
                for (int j = 0; j < countOfDataBytesTager; j++)
                {
                    if (i + j >= bytes.Length)
                    {
                        sendBytes[j] = 0;
                    }
                    else
                    {
                        sendBytes[j] = bytes[i + j];
                    }
                }

                int comandFailedCount = 0;
                int ErrorValueCount = 0;
                int ErrorSendTagger = 0;
                for (int attempt = 0; attempt < UPDATE_FIRMWARE_CYCLE_COUNT; attempt++)
                {
                    // The chunk number is the chunk index plus one, so the chunk at offset 60 goes
                    // out as number 3, encoded 00 03.
                    if (this.Opros_toTagerCycle(sendBytes, (i / countOfDataBytesTager) + 1) < 0)
                    {

                        return UpdateReturn.TimeoutUSB;
                    }
                    Response result;
                    result = this.Opros_From(CurrCommands, WAIT_UPDATE_CYCLE_TIMEOUT);

                    if (result.command == CommandFromInfo.OK)
                    {
                        comandFailedCount = 0;
                        ErrorValueCount = 0;
                        ErrorSendTagger = 0;

                        parityBit = !parityBit;
                        Debug.Log("Пришло OK");
                        break;
                    }
                    if (result.command == CommandFromInfo.Timeout)
                    {
                        Debug.Log("Пришел TIMEOUT");
                        return UpdateReturn.TimeoutHeadband;
                    }
                    if (result.command == CommandFromInfo.ErrorValidPacket)
                    {
                        Debug.Log("ErrorValidPacket");
                        ErrorValueCount += 1;
                        if (ErrorValueCount == 4)
                        {
                            Debug.Log("ErrorValidPacket == 4 - return");
                            return UpdateReturn.ErrorValue;
                        }
                        
                    }
                    else if (result.command == CommandFromInfo.ErrorSendTagger)
                    {
                        Debug.Log("ErrorSendTagger");
                        ErrorSendTagger += 1;
                        if (ErrorSendTagger == 4)
                        {
                            Debug.Log("ErrorSendTagger == 4 - return");
                            return UpdateReturn.ErrorValue;
                        }
                    }
                    else if (result.command == CommandFromInfo.Failed_Parity_bit)
                    {
                        Debug.Log("Parity bit закидываем следующий пакет");
                        parityBit = !parityBit;
                        break;
                    }
                    else if (result.command == CommandFromInfo.CommandFailed)
                    {
                        Debug.Log("Retry send");
                        comandFailedCount++;
                        if (comandFailedCount == 4)
                        {
                            return UpdateReturn.ErrorValue;
                        }

                        System.Threading.Thread.Sleep(50);
                    }
                    else if (result.command == CommandFromInfo.UndefinedCommand)
                    {
                        parityBit = !parityBit;
                        Debug.Log("Пришло Undefined command");
                        return UpdateReturn.UndefinedUID;

                    }
                    else if (result.command == CommandFromInfo.TaggerConnectionFailed)
                    {
                        Debug.Log("Tagger connection failed!");
                        return UpdateReturn.taggerConnectionFailed;
                    }

                    else if (result.data.Count == 1 && result.data[0] == 0xFF)
                    {
                        Debug.Log("##########################################################");
                        Debug.Log("##########################################################");
                        Debug.Log("##########################################################");
                    }
                    else
                    {
                        // A failed read leaves data empty and command zero, so it arrives here and
                        // returns TimeoutUSB. Other unexpected replies return ErrorValue.
                        if (result.status < 0)
                        {
                            return UpdateReturn.TimeoutUSB;
                        }
                        string str = "";
                        for (int printer = 0; printer < result.data.Count; printer++)
                        {
                            str = str + result.data[printer].ToString("X") + "-";
                        }
                        Debug.Log("Status : " + result.status.ToString());
                        Debug.Log("Data " + str);
                        return UpdateReturn.ErrorValue;
                    }
                }

                loadCallback((double)i / bytes.Length);
            }
            return UpdateReturn.OK;
        }

        /// <summary>
        /// Chunk frame for UpdateFirmwareCycle: 0xAA when parityBit is false, 0xAB when it is true,
        /// then the chunk bytes unchanged. The frame's hex text goes to the Unity log and to
        /// logCallback before the write.
        /// </summary>
        private int Opros_to(byte[] bytes, bool parityBit, System.Action<string> logCallback)
        {
            byte[] buffer;
            MemoryStream WriteStream = null;
            BinaryWriter BinaryWriteStream = null;
            WriteStream = new MemoryStream();
            BinaryWriteStream = new BinaryWriter(WriteStream);

            string str = "";
            if (!parityBit)
            {
                BinaryWriteStream.Write((byte)0xAA);
                str = str + 0xAA.ToString("X") + "--";
            }
            else
            {
                BinaryWriteStream.Write((byte)0xAB);
                str = str + 0xAB.ToString("X") + "--";
            }

            for (int i = 0; i < bytes.Length; i++)
            {
                BinaryWriteStream.Write(bytes[i]);
                str = str + bytes[i].ToString("X") + "-";
            }
            Debug.Log("Dt = " + str);
            if (logCallback != null) logCallback(str);
            BinaryWriteStream.Flush();
            buffer = WriteStream.ToArray();
            try
            {
                ComPort.DiscardInBuffer();
                this.ComPort.Write(buffer, 0, buffer.Length);
                DevLog.requestCounter++;
            }
            catch (Exception)
            {
                return -1;
            }
            TELLANO.Logger.TELLANO_Logger.LogTo(buffer);
            return 1;
        }
        /// <summary>
        /// Tagger chunk frame: 0xAA, then number as two big-endian bytes, then the chunk. Only the
        /// low 16 bits of number are sent, so 65536 goes out as 00 00. Unlike the other writers,
        /// this one logs the frame to the LogTo list.
        /// </summary>
        private int Opros_toTagerCycle(byte[] bytes, int number)
        {
            byte[] buffer;
            MemoryStream WriteStream = null;
            BinaryWriter BinaryWriteStream = null;
            WriteStream = new MemoryStream();
            BinaryWriteStream = new BinaryWriter(WriteStream);


            BinaryWriteStream.Write((byte)0xAA);


            byte clockchb1 = (byte)(number >> 8);
            BinaryWriteStream.Write(clockchb1);

            byte clockchb2 = (byte)(number & 0xFF);
            BinaryWriteStream.Write(clockchb2);


            for (int i = 0; i < bytes.Length; i++)
            {
                BinaryWriteStream.Write(bytes[i]);
            }


            BinaryWriteStream.Flush();
            buffer = WriteStream.ToArray();
            try
            {
                ComPort.DiscardInBuffer();
                this.ComPort.Write(buffer, 0, buffer.Length);
                DevLog.requestCounter++;
            }
            catch (Exception)
            {
                return -1;
            }

            string str = "";
            for (int i = 0; i < buffer.Length; i++)
            {
                str = str + buffer[i].ToString("X") + " - ";
            }
            Debug.Log("Dt = " + str);
            LogTo.Add(System.BitConverter.ToString(buffer));

            return 1;
        }

        /// <summary>
        /// Control point counterpart of the CommandInfo writer: command byte, then the uid as four
        /// big-endian bytes if it is nonzero, then the low byte of each value. The frame goes to
        /// the general request log.
        /// </summary>
        public int Opros_to(CommandToControlPoint Command, uint uid = 0, List<int> values = null)
        {
            var HeadBandComand = (byte)Command;
            byte[] buffer;
            MemoryStream WriteStream = null;
            BinaryWriter BinaryWriteStream = null;
            WriteStream = new MemoryStream();
            BinaryWriteStream = new BinaryWriter(WriteStream);


            BinaryWriteStream.Write(HeadBandComand);
            if (uid > 0)
            {
                var buffer3 = (byte)(uid >> 24);
                BinaryWriteStream.Write(buffer3);
                buffer3 = (byte)(uid >> 16);
                BinaryWriteStream.Write(buffer3);
                buffer3 = (byte)(uid >> 8);
                BinaryWriteStream.Write(buffer3);
                buffer3 = (byte)(uid >> 0);
                BinaryWriteStream.Write(buffer3);
            }
            if (values != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    BinaryWriteStream.Write((byte)values[i]);
                }
            }
            BinaryWriteStream.Flush();
            buffer = WriteStream.ToArray();
            try
            {
                ComPort.DiscardInBuffer();
                this.ComPort.Write(buffer, 0, buffer.Length);
                DevLog.requestCounter++;
            }
            catch (Exception)
            {
                return -1;
            }
            TELLANO.Logger.TELLANO_Logger.LogTo(buffer);
            return 1;
        }

        /// <summary>
        /// Waits up to timeout milliseconds, polling every 5 ms, for the first byte. It then reads
        /// only what is buffered at that moment, at most 2048 bytes, as one reply. Bytes that
        /// arrive after the read stay in the port until the next write discards them. A reply that
        /// is exactly one 0x96 byte is answered by waiting again with the full timeout, and this
        /// repeats for each such byte.
        /// </summary>
        public Response Opros_From(List<CommandFromInfo> CurrCommands, int timeout = 1000)
        {
            Response result = new Response();

            byte[] buffer2 = new byte[2048];
            DateTime date = DateTime.Now;
            BinaryReader ReadStream = null;
            int len = 0;
            MemoryStream ReadStreamMemory = new MemoryStream();
            date = DateTime.Now;
            TimeSpan ts = TimeSpan.FromMilliseconds(timeout);
            bool FlagExit = false;
            try
            {
                // BytesToRead throws when the port is not open, and that case returns status -1.
                while (ComPort.BytesToRead <= 0)
                {
                    System.Threading.Thread.Sleep(5);
                    if (ts <= (DateTime.Now - date))
                    {
                        FlagExit = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                result.status = -1;
                TELLANO.Logger.TELLANO_Logger.LogFrom("=== ошибка при ожидании данных ===");
                return result;
            }
            // The second BytesToRead check still lets a byte that arrived just as the deadline
            // passed be read.
            if ((FlagExit) && (ComPort.BytesToRead <= 0))
            {
                result.status = -2;
                TELLANO.Logger.TELLANO_Logger.LogFrom("=== не пришло данных (timeout) " + timeout.ToString() + " ===");

                return result;
            }
            try
            {

                // Capping the count at 2048 keeps the read within buffer2; the excess stays queued
                // in the port.
                int len2 = ComPort.BytesToRead;
                if (ComPort.BytesToRead > 2048)
                {
                    len2 = 2048;
                }
                len = this.ComPort.Read(buffer2, 0, len2);
                DevLog.answerCounter++;
            }
            catch (Exception)
            {
                result.status = -3;
                TELLANO.Logger.TELLANO_Logger.LogFrom("=== ошибка при чтении с comport ===");
                Debug.Log("=== ошибка при чтении с comport ===");
                return result;
            }
            ReadStream = new BinaryReader(new MemoryStream(buffer2));
            List<byte> MassByteStream = new List<byte>();
            for (int i = 0; i < len; i++)
            {
                MassByteStream.Add(buffer2[i]);
            }
            result.status = 1;
            byte b = ReadStream.ReadByte();
            result.data.Add(b);
            // The first reply byte selects the command. If it is not in CurrCommands, command
            // stays zero, even though data holds the reply.
            for (int i = 0; i < CurrCommands.Count; i++)
            {
                if (b == (byte)CurrCommands[i])
                {
                    result.command = CurrCommands[i];
                }
            }
            for (int reader = 1; reader < len; reader++)
            {
                result.data.Add(ReadStream.ReadByte());
            }
            // A logging failure is swallowed, so it cannot change the result.
            try
            {
                if (MassByteStream != null)
                {
                    TELLANO.Logger.TELLANO_Logger.LogFrom(MassByteStream.ToArray());
                }
                else
                {
                    TELLANO.Logger.TELLANO_Logger.LogFrom("Mass bytes is null");
                }
            }
            catch { }
            // 0x96 is CommandFromInfo.PLZwait. Longer replies that start with it are returned
            // unchanged, which is what lets GetDeviceConf accept control point configs.
            if (result.data.Count == 1 && result.data[0] == 0x96)
            {
                result = Opros_From(CurrCommands, timeout);
            }
            return result;
        }
        /// <summary>
        /// Performs the same wait and read as Opros_From, but returns a lone 0x96 as it is, instead
        /// of waiting past it. The raw reply also goes to the statistic test log under id. A read
        /// error returns -3 without a log entry.
        /// </summary>
        public Response Opros_From_Statistic(List<CommandFromInfo> CurrCommands, int timeout = 1000, byte id = 0)
        {
            Response result = new Response();

            byte[] buffer2 = new byte[2048];
            DateTime date = DateTime.Now;
            BinaryReader ReadStream = null;
            int len = 0;
            MemoryStream ReadStreamMemory = new MemoryStream();
            date = DateTime.Now;
            TimeSpan ts = TimeSpan.FromMilliseconds(timeout);
            bool FlagExit = false;
            try
            {
                while (ComPort.BytesToRead <= 0)
                {
                    System.Threading.Thread.Sleep(5);
                    if (ts <= (DateTime.Now - date))
                    {
                        FlagExit = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                result.status = -1;
                TELLANO.Logger.TELLANO_Logger.LogFrom("=== ошибка при ожидании данных ===");
                return result;
            }
            if ((FlagExit) && (ComPort.BytesToRead <= 0))
            {
                result.status = -2;
                TELLANO.Logger.TELLANO_Logger.LogFrom("=== не пришло данных (timeout) " + timeout.ToString() + " ===");
                return result;
            }
            try
            {
                int len2 = ComPort.BytesToRead;
                if (ComPort.BytesToRead > 2048)
                {
                    len2 = 2048;
                }
                len = this.ComPort.Read(buffer2, 0, len2);
                DevLog.answerCounter++;
            }
            catch (Exception)
            {
                result.status = -3;
                return result;
            }
            ReadStream = new BinaryReader(new MemoryStream(buffer2));
            List<byte> MassByteStream = new List<byte>();
            for (int i = 0; i < len; i++)
            {
                MassByteStream.Add(buffer2[i]);
            }
            result.status = 1;
            byte b = ReadStream.ReadByte();
            result.data.Add(b);
            for (int i = 0; i < CurrCommands.Count; i++)
            {
                if (b == (byte)CurrCommands[i])
                {
                    result.command = CurrCommands[i];
                }
            }
            for (int reader = 1; reader < len; reader++)
            {
                result.data.Add(ReadStream.ReadByte());
            }
            try
            {
                if (MassByteStream != null)
                {
                    TELLANO.Logger.TELLANO_Logger.LogFrom(MassByteStream.ToArray());
                    TELLANO.Logger.TELLANO_Logger.Test_FromStatistic(MassByteStream.ToArray(), id);
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Performs the same wait and read as Opros_From, without logging failures or the reply. A
        /// lone 0x96 hands over to Opros_From, so the reply that follows it is logged.
        /// </summary>
        public Response Opros_From_Get_Devices(List<CommandFromInfo> CurrCommands, int timeout = 1000)
        {
            Response result = new Response();

            byte[] buffer2 = new byte[2048];
            DateTime date = DateTime.Now;
            BinaryReader ReadStream = null;
            int len = 0;
            MemoryStream ReadStreamMemory = new MemoryStream();
            date = DateTime.Now;
            TimeSpan ts = TimeSpan.FromMilliseconds(timeout);
            bool FlagExit = false;
            try
            {


                while (ComPort.BytesToRead <= 0)
                {
                    System.Threading.Thread.Sleep(5);
                    if (ts <= (DateTime.Now - date))
                    {

                        FlagExit = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                result.status = -1;
                Debug.Log(e);
                return result;
            }
            if ((FlagExit) && (ComPort.BytesToRead <= 0))
            {
                result.status = -2;
                return result;
            }
            try
            {

                int len2 = ComPort.BytesToRead;
                if (ComPort.BytesToRead > 2048)
                {
                    len2 = 2048;
                }
                len = this.ComPort.Read(buffer2, 0, len2);
                DevLog.answerCounter++;
            }
            catch (Exception)
            {
                result.status = -3;
                return result;
            }
            ReadStream = new BinaryReader(new MemoryStream(buffer2));
            List<byte> MassByteStream = new List<byte>();
            for (int i = 0; i < len; i++)
            {
                MassByteStream.Add(buffer2[i]);
            }
            result.status = 1;
            byte b = ReadStream.ReadByte();
            result.data.Add(b);
            for (int i = 0; i < CurrCommands.Count; i++)
            {
                if (b == (byte)CurrCommands[i])
                {
                    result.command = CurrCommands[i];
                }
            }
            for (int reader = 1; reader < len; reader++)
            {
                result.data.Add(ReadStream.ReadByte());
            }
            if (result.data.Count == 1 && result.data[0] == 0x96)
            {
                result = Opros_From(CurrCommands, timeout);
            }
            return result;
        }

        /// <summary>
        /// Asks the band for the tagger's config up to COUNT_LOOP_CHECK_CONFIG times and returns
        /// the first reply whose total length is 17 or 24, or null otherwise. A timeout gives an
        /// empty reply, which fails the length check and leads to the next attempt, so the call can
        /// take about three seconds at the defaults.
        /// </summary>
        public Response GetTaggerConf(uint bandUid, uint tagUid)
        {
            for (int i = 0; i < COUNT_LOOP_CHECK_CONFIG; i++)
            {
                // The frame is A0, then the band uid, then the tagger uid as four big-endian
                // bytes. version stays 0, so no prefix is added.
                List<int> values = new List<int>
                {
                    (byte)(tagUid >> 24),
                    (byte)(tagUid >> 16),
                    (byte)(tagUid >> 8),
                    (byte)(tagUid >> 0)
                };
                Response response = this.SendCommand(CommandInfo.GET_TAGGER_CONFIG, bandUid, values, 1000);
                for (int j = 0; j < TAGGER_CONFIG_LENGTHS.Length; j++)
                {
                    if (response.data.Count == TAGGER_CONFIG_LENGTHS[j])
                    {
                        return response;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sends FE 01 with no uid and returns the first reply of exactly RADIOBASE_CONFIG_LENGTH
        /// bytes, reply code included. It returns null after COUNT_LOOP_CHECK_CONFIG misses.
        /// </summary>
        public byte[] GetRadiobaseConfig()
        {
            var _values = new List<int> { 1 };
            for (int i = 0; i < COUNT_LOOP_CHECK_CONFIG; i++)
            {
                // The same list object is reused on every attempt. SendCommand copies it only for
                // version 5 and above, and version is 0 here.
                var response = this.SendCommand(CommandInfo.GET_Radiobase_, 0, _values, 1000);

                if (response.data.Count == RADIOBASE_CONFIG_LENGTH)
                {
                    return response.data.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a device config and tells headband from control point by reply length and first
        /// byte: 32 or 25 bytes starting with 0x01 or 30, or 22 or 26 bytes starting with 0x96. Any
        /// other reply counts as a miss, and after COUNT_LOOP_CHECK_CONFIG misses the result is
        /// null.
        /// </summary>
        public byte[] GetDeviceConf(uint uid)
        {
            for (int i = 0; i < COUNT_LOOP_CHECK_CONFIG; i++)
            {
                // With no values and version 0, the frame is 0x26 followed by the uid. A zero uid
                // would leave only the command byte.
                Response response = this.SendCommand(CommandInfo.GET_HeadbandConfig, uid, null, 1000);
                for (int j = 0; j < HEADBAND_CONFIG_LENGTHS.Length; j++)
                {
                    if (response.data.Count == HEADBAND_CONFIG_LENGTHS[j])
                    {
                        if (response.data[0] == 0x01 || response.data[0] == 30)
                        {
                            return response.data.ToArray();

                        }

                    }
                }

                // This check runs on the same reply after the headband checks fail. The two length
                // sets do not overlap, so a 22- or 26-byte reply can only match here.
                for (int k = 0; k < CONTROLPOINT_CONFIG_LENGTHS.Length; k++)
                {
                    if (response.data.Count == CONTROLPOINT_CONFIG_LENGTHS[k])
                    {
                        if (response.data[0] == 0x96)
                        {
                            return response.data.ToArray();

                        }
                    }
                }
            }
            return null;
        }




        /// <summary>
        /// Sends END_All with no uid, which falls to SendCommand's default reply list. Returns the
        /// status as text: "1" when a reply came, a negative code otherwise.
        /// </summary>
        public string TestActivate()
        {
            return this.SendCommand(CommandInfo.END_All).status.ToString();
        }

        /// <summary>
        /// Closes an open port and waits CLOSE_COMPORT_TIMING ms before replacing it. Port number 3
        /// gives "COM3". The settings are 57600 baud, 8 data bits, no parity and one stop bit, with
        /// a 440000-byte read buffer. Returns 0 when the port ends up open and -1 if opening
        /// throws.
        /// </summary>
        public int InitComPort(int ComPortNumber)
        {
            try
            {
                // Only an open port is closed and cleared; a closed one is simply replaced below.
                if (ComPort != null)
                {
                    if (this.ComPort.IsOpen)
                    {
                        this.ComPort.Close();
                        System.Threading.Thread.Sleep(CLOSE_COMPORT_TIMING);
                        ComPort = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }

            try
            {
                this.ComPort = new SerialPort();
                this.ComPort.PortName = "COM" + ComPortNumber;
                this.ComPort.BaudRate = 57600;
                this.ComPort.Parity = Parity.None;
                this.ComPort.StopBits = StopBits.One;
                this.ComPort.DataBits = 8;
                ComPort.ReadBufferSize = 440 * 1000;
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            // Failures while closing or configuring are only logged; the open attempt alone
            // decides the return value.
            try
            {
                if (!this.ComPort.IsOpen)
                {
                    this.ComPort.Open();
                }
            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Requests the headband list, then keeps reading chunks until one is empty or ends in
        /// 0xFF. Each chunk is read as 5-byte records whose bytes 1 to 4 are copied. An 11-byte
        /// chunk gives records from offsets 0 and 5, and offset 10 is too short. A timeout gives an
        /// empty chunk, which also ends the loop.
        /// </summary>
        public List<byte[]> GetDevices()
        {
            List<byte[]> devices = new List<byte[]>();
            for (int cycle = 0; cycle < COUNT_LOOP_GET_DEVICES; cycle++)
            {
                // The write result is ignored. A failed write shows up as a read timeout and an
                // empty chunk.
                this.Opros_to(CommandInfo.GET_ListOfConnectedHeadbands);


                // Only ListOfConnectedDevices is matched, but records are taken from every chunk,
                // whatever its first byte.
                List<CommandFromInfo> CurrCommands = new List<CommandFromInfo>{
                CommandFromInfo.ListOfConnectedDevices
            };
                Response response;
                do
                {
                    response = this.Opros_From(CurrCommands, this.INTERVAL_GET);
                    for (int i = 0; i < response.data.Count; i += 5)
                    {
                        if (i + 4 <= response.data.Count - 1)
                        {
                            byte[] res = new byte[4];
                            res[0] = response.data[i + 1];
                            res[1] = response.data[i + 2];
                            res[2] = response.data[i + 3];
                            res[3] = response.data[i + 4];
                            devices.Add(res);
                        }
                    }
                } while (response.data.Count > 0 && response.data[response.data.Count - 1] != 0xFF);
            }

            return devices;
        }
        /// <summary>
        /// Version 5 and above appends the single value 29 to the request. Any successful read that
        /// does not start with ListOfConnectedTaggers yields null, for example an UndefinedCommand
        /// reply. A two-byte list reply or a failed read yields an empty list. Records are taken
        /// from offset 1 in 4-byte steps, so a 9-byte reply gives bytes 1 to 4 and 5 to 8.
        /// </summary>
        public List<byte[]> GetTaggers(HeadBand band)
        {
            List<byte[]> taggers = new List<byte[]>();
            List<int> values = new List<int>();
            if (band.VERSION >= 5)
            {
                values.Add(29);
            }
            this.Opros_to(CommandInfo.GET_ListOfConnectedTaggers, band.uid, values);
            // Sleeps INTERVAL_GET before reading, on top of the 1000 ms read window.
            System.Threading.Thread.Sleep(INTERVAL_GET);

            List<CommandFromInfo> CurrCommands = new List<CommandFromInfo>{
            CommandFromInfo.ListOfConnectedTaggers,
            CommandFromInfo.UndefinedCommand
        };
            Response response = this.Opros_From(CurrCommands, 1000);
            if (response.status == 1)
            {

                if (response.command == CommandFromInfo.ListOfConnectedTaggers)
                {
                    // A two-byte reply carries no complete record and is treated as an empty list.
                    if (response.data.Count == 2)
                    {
                        return taggers;
                    }

                    for (int i = 0; i < response.data.Count; i += 4)
                    {
                        if (i + 4 <= response.data.Count - 1)
                        {
                            byte[] res = new byte[4];
                            res[0] = response.data[i + 1];
                            res[1] = response.data[i + 2];
                            res[2] = response.data[i + 3];
                            res[3] = response.data[i + 4];
                            taggers.Add(res);
                        }
                    }
                }
                else
                {
                    taggers = null;
                    return taggers;
                }
            }
            return taggers;
        }

        /// <summary>
        /// Waits up to timeout ms for data, reads everything buffered into a 1024-byte array and
        /// returns it as ASCII. If more than 1024 bytes are waiting, the read throws and null is
        /// returned. null also means a timeout or a wait error. Bytes 41 00 42 FF become "AB".
        /// </summary>
        private string Opros_GetRetrasl(double timeout = 500)
        {
            byte[] buffer2 = new byte[1024];
            MemoryStream ReadStreamMemory = new MemoryStream();
            DateTime date = DateTime.Now;
            TimeSpan ts = TimeSpan.FromMilliseconds(timeout);
            bool FlagExit = false;
            try
            {
                while (ComPort.BytesToRead <= 0)
                {
                    System.Threading.Thread.Sleep(5);
                    if (ts <= (DateTime.Now - date))
                    {
                        FlagExit = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            // Unlike Opros_From, a byte that arrives just at the deadline is not read.
            if (FlagExit)
            {
                return null;
            }
            int len;
            try
            {
                len = this.ComPort.Read(buffer2, 0, ComPort.BytesToRead);
                DevLog.answerCounter++;
            }
            catch (Exception)
            {
                return null;
            }
            BinaryReader ReadStream = new BinaryReader(new MemoryStream(buffer2));
            // The whole reply is examined. Zero and 0xFF bytes are removed before the text is
            // decoded as ASCII.
            byte[] str = ReadStream.ReadBytes(len);
            int count = 0;

            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] != 0 && str[i] != 0xFF)
                {
                    count++;
                }
            }
            byte[] str2 = new byte[count];
            int point = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] != 0 && str[i] != 0xFF)
                {
                    str2[point] = str[i];
                    point++;
                }
            }

            return System.Text.Encoding.ASCII.GetString(str2);
        }

        /// <summary>
        /// For version 3 and above the values get a prefix byte, then the frame is written and read
        /// with OK, UIDnotConnected, UndefinedCommand, Timeout and PLZwait recognised. A write
        /// failure returns status -4 without reading. version defaults to 0, which sends the values
        /// without a prefix.
        /// </summary>
        public Response SendCommandAdditional(CommandToControlPoint Command, uint uid = 0, List<int> values = null, int timeout = 1000, byte version = 0)
        {
            values = ValuesFromVersionCP(Command, values, version);

            int commandResult = this.Opros_to(Command, uid, values);
            Response result = new Response();
            if (commandResult < 0)
            {
                result.status = -4;
                return result;
            }
            else
            {
                List<CommandFromInfo> CurrCommands = new List<CommandFromInfo>();
                if (CurrCommands.Count == 0)
                {
                    CurrCommands.Add(CommandFromInfo.OK);
                    CurrCommands.Add(CommandFromInfo.UIDnotConnected);
                    CurrCommands.Add(CommandFromInfo.UndefinedCommand);
                    CurrCommands.Add(CommandFromInfo.Timeout);
                    CurrCommands.Add(CommandFromInfo.PLZwait);
                }
                if (CurrCommands.Count > 0)
                {

                    result = Opros_From(CurrCommands, timeout);
                }
            }
            return result;
        }

        /// <summary>
        /// Only SET_DAMAGE to SET_HIT_SENSOR (0xB0 to 0xC8) get a reply read, with the default 1000
        /// ms timeout. Any other command returns a Response with status 0 and no data, and leaves
        /// any reply in the port.
        /// </summary>
        public Response SendCommandTagger(CommandToTagger Command, uint uid = 0, uint uidTagger = 0, List<int> values = null)
        {

            int commandResult = this.Opros_to(Command, uid, uidTagger, values);
            Response result = new Response();
            if (commandResult < 0)
            {
                result.status = -4;
                return result;
            }
            else
            {
                List<CommandFromInfo> CurrCommands = new List<CommandFromInfo>();
                if (Command >= CommandToTagger.SET_DAMAGE && Command <= CommandToTagger.SET_HIT_SENSOR)
                {
                    CurrCommands.Add(CommandFromInfo.OK);
                    CurrCommands.Add(CommandFromInfo.CommandFailed);
                    CurrCommands.Add(CommandFromInfo.UndefinedCommand);
                    CurrCommands.Add(CommandFromInfo.TaggerConnectionFailed);
                    CurrCommands.Add(CommandFromInfo.Timeout);
                }
                if (CurrCommands.Count > 0)
                {
                    result = Opros_From(CurrCommands);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes with the preset framing and always reads one reply within 1000 ms. Status -4
        /// means the write failed.
        /// </summary>
        public Response SendToTagger(CommandToTagger command, uint uid = 0, uint uidTagger = 0, List<int> values = null)
        {
            int commandResult = Opros_to_tager_preset(command, uid, uidTagger, values);
            Response result = new Response();
            if (commandResult < 0)
            {
                result.status = -4;
                return result;
            }

            List<CommandFromInfo> CurrCommands = new List<CommandFromInfo>
            {
                CommandFromInfo.OK,
                CommandFromInfo.CommandFailed,
                CommandFromInfo.UndefinedCommand,
                CommandFromInfo.TaggerConnectionFailed,
                CommandFromInfo.Timeout
            };
            if (CurrCommands.Count > 0)
            {
                result = Opros_From(CurrCommands);
            }

            return result;
        }

        /// <summary>
        /// Applies the version prefix, writes the frame, and reads with a list of expected replies
        /// chosen by command. Commands without a case get OK, UIDnotConnected, UndefinedCommand,
        /// Timeout and CRC_Error. The timeout covers only the wait for the first byte, as in
        /// Opros_From.
        /// </summary>
        public Response SendCommand(CommandInfo Command, uint uid = 0, List<int> values = null, int timeout = 1000, byte version = 0)
        {
            // version defaults to 0, so callers that omit it send their values without a prefix.
            values = ValuesFromVersionHeadband(Command, values, version);
            int commandResult = this.Opros_to(Command, uid, values);
            Response result = new Response();
            if (commandResult < 0)
            {
                result.status = -4;
                return result;
            }
            else
            {
                List<CommandFromInfo> CurrCommands = new List<CommandFromInfo>();
                switch (Command)
                {
                    case CommandInfo.PausePlayer:
                    case CommandInfo.EndGamePlayer:
                    case CommandInfo.PauseOff:
                    case CommandInfo.StartRoundPlayer:
                    case CommandInfo.Respawn:
                    case CommandInfo.GET_HeadbandStatus:
                    case CommandInfo.SET_Color:
                    case CommandInfo.SET_Invulnerability:
                    case CommandInfo.SET_Shock:
                    case CommandInfo.SET_DeathSignalOffTime:
                    case CommandInfo.SET_Life:
                    case CommandInfo.SET_Health:
                    case CommandInfo.SET_Armor:
                    case CommandInfo.SET_ArmorHitChance:
                    case CommandInfo.SET_AutoRespawnSec:
                    case CommandInfo.SET_AutoRespawnMin:
                    case CommandInfo.SET_Restore_Clips:
                    case CommandInfo.SET_AutoRegenerationSec:
                    case CommandInfo.SET_AutoRegenerationMin:
                    case CommandInfo.SET_AutoRegenerationValue:
                    case CommandInfo.SET_BleedingSec:
                    case CommandInfo.SET_BleedingMin:
                    case CommandInfo.SET_BleedingValue:
                    case CommandInfo.SET_BrightnessLEDsHeadband:
                    case CommandInfo.SET_DelayBeforeTaggerActivation:
                    case CommandInfo.SET_BackgroundGlow:
                    case CommandInfo.SET_UnlinkAllDevicesAfterDeath:
                    case CommandInfo.SET_Vibro_Zonality:
                    case CommandInfo.SET_DisplayInversion:
                    case CommandInfo.SET_DefeatFromTheir:
                    case CommandInfo.SET_Vibro:
                    case CommandInfo.SET_DelayTimeAfterPause:
                    case CommandInfo.Set_MaxTaggersCount:
                        // These commands accept CRC_Error and UIDnotConnected alongside OK.
                        // CommandFailed is listed twice, which does not change how the first byte
                        // is matched.
                        CurrCommands.Add(CommandFromInfo.OK);
                        CurrCommands.Add(CommandFromInfo.CommandFailed);
                        CurrCommands.Add(CommandFromInfo.CRC_Error);
                        CurrCommands.Add(CommandFromInfo.UIDnotConnected);
                        CurrCommands.Add(CommandFromInfo.UndefinedCommand);
                        CurrCommands.Add(CommandFromInfo.Timeout);
                        CurrCommands.Add(CommandFromInfo.CommandFailed);
                        break;
                    // GET_Statistics lists only failure codes, so a data reply keeps command zero,
                    // and callers must inspect data.
                    case CommandInfo.GET_Statistics:
                        CurrCommands.Add(CommandFromInfo.Timeout);
                        CurrCommands.Add(CommandFromInfo.UndefinedCommand);
                        break;
                    case CommandInfo.GET_HeadbandConfig:
                        CurrCommands.Add(CommandFromInfo.Timeout);
                        CurrCommands.Add(CommandFromInfo.ConfigHeadband);

                        break;
                    case CommandInfo.GET_ListOfConnectedTaggers:
                        CurrCommands.Add(CommandFromInfo.ListOfConnectedTaggers);
                        break;
                    case CommandInfo.GET_TAGGER_CONFIG:
                        CurrCommands.Add(CommandFromInfo.ConfigTagger);
                        break;
                    case CommandInfo.GET_Radiobase_:
                        CurrCommands.Add(CommandFromInfo.OK);
                        CurrCommands.Add(CommandFromInfo.UndefinedCommand);
                        break;
                    // Config writes additionally accept TaggerConnectionFailed.
                    case CommandInfo.SET_HeadbandConfig:
                        CurrCommands.Add(CommandFromInfo.OK);
                        CurrCommands.Add(CommandFromInfo.UIDnotConnected);
                        CurrCommands.Add(CommandFromInfo.UndefinedCommand);
                        CurrCommands.Add(CommandFromInfo.CRC_Error);
                        CurrCommands.Add(CommandFromInfo.Timeout);
                        CurrCommands.Add(CommandFromInfo.TaggerConnectionFailed);
                        CurrCommands.Add(CommandFromInfo.CommandFailed);
                        break;

                }
                if (CurrCommands.Count == 0)
                {
                    CurrCommands.Add(CommandFromInfo.OK);
                    CurrCommands.Add(CommandFromInfo.UIDnotConnected);
                    CurrCommands.Add(CommandFromInfo.UndefinedCommand);
                    CurrCommands.Add(CommandFromInfo.Timeout);
                    CurrCommands.Add(CommandFromInfo.CRC_Error);
                }
                if (CurrCommands.Count > 0)
                {

                    result = Opros_From(CurrCommands, timeout);
                }
            }
            return result;
        }

        /// <summary>
        /// For version 5 and above, adds a prefix byte chosen by command. Below 5, the caller's
        /// list is returned untouched, possibly null. The list is copied first, so the caller's
        /// list is never changed. For version 5, SET_Life with [3] becomes [0xDB, 3]. A command
        /// without a prefix gets back an empty or copied list.
        /// </summary>
        private List<int> ValuesFromVersionHeadband(CommandInfo Command, List<int> values, byte version)
        {
            if (version < 5) return values;

            if (values != null)
            {
                values = new List<int>(values);
            }
            else { values = new List<int>(); }

            // This is the numeric range 48 to 84, so every SET_ code in between shares the 0xDB
            // prefix.
            if (Command >= CommandInfo.SET_Color && Command <= CommandInfo.Set_MaxTaggersCount)
            {
                values.Insert(0, 0xDB);
            }
            else if (Command == CommandInfo.Indicate)
            {
                values.Insert(0, 0xB2);
            }
            else if (Command == CommandInfo.GET_HeadbandStatus)
            {
                values.Insert(0, 0x5E);
            }
            else if (Command == CommandInfo.PausePlayer)
            {
                values.Insert(0, 0x17);
            }
            else if (Command == CommandInfo.PauseOff)
            {
                values.Insert(0, 0x28);
            }
            else if (Command == CommandInfo.StopRoundPlayer)
            {
                values.Insert(0, 0x19);
            }
            else if (Command == CommandInfo.EndGamePlayer)
            {
                values.Insert(0, 0x23);
            }
            // Statistic_Reset gets its prefix only from version 8, so versions 5 to 7 send it
            // without one. This check is separate from the chain above.
            if (version >= 8 && Command == CommandInfo.Statistic_Reset)
            {
                values.Insert(0, 66);
            }
            return values;
        }

        /// <summary>
        /// Control point version of the prefixing, applied from version 3. It mirrors the headband
        /// rules over the range 48 to 69, but Statistic_Reset is prefixed from version 3 on.
        /// </summary>
        private List<int> ValuesFromVersionCP(CommandToControlPoint Command, List<int> values, byte version)
        {
            if (version < 3) return values;

            if (values != null)
            {
                values = new List<int>(values);
            }
            else { values = new List<int>(); }

            if (Command >= CommandToControlPoint.SET_TEAM && Command <= CommandToControlPoint.SET_HIT_MODE)
            {
                values.Insert(0, 0xDB);
            }
            else if (Command == CommandToControlPoint.Indicate)
            {
                values.Insert(0, 0xB2);
            }
            else if ((int)Command == (int)CommandInfo.GET_HeadbandStatus)
            {
                values.Insert(0, 0x5E);
            }
            else if (Command == CommandToControlPoint.PausePlayer)
            {
                values.Insert(0, 0x17);
            }
            else if (Command == CommandToControlPoint.PauseOff)
            {
                values.Insert(0, 0x28);
            }
            else if (Command == CommandToControlPoint.StopRoundPlayer)
            {
                values.Insert(0, 0x19);
            }
            else if (Command == CommandToControlPoint.EndGamePlayer)
            {
                values.Insert(0, 0x23);
            }
            else if (Command == CommandToControlPoint.Statistic_Reset)
            {
                values.Insert(0, 66);
            }

            return values;
        }

    }
}
