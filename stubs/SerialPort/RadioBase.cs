// Stand-in for the radio base device: answers the serial protocol from headband, tagger and control point state read from a settings file.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace System.IO.Ports
{
    /// <summary>
    /// The simulated base behind SerialPort. Its state comes from the JSON file named by RADIOBASE_DEVICES
    /// (default: SerialPort/radiobase.json beside Stubs.dll). Each request frame gets its whole reply at once,
    /// or nothing when the settings say the base does not answer.
    /// </summary>
    public static class RadioBase
    {
        private const int Game = 1, Pause = 2, UnPause = 3, Stop = 4, End = 5, Dead = 6;
        private static readonly int[] Damages = { 1, 2, 4, 5, 7, 10, 15, 17, 20, 25, 30, 35, 40, 50, 75, 100 };

        internal static readonly object Sync = new object();
        private static Settings state;
        private static Firmware firmware;

        public static string DefaultSettingsPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(RadioBase).Assembly.Location), "SerialPort", "radiobase.json"); }
        }

        /// <summary>RADIOBASE_DEVICES when set, else the default file.</summary>
        public static string SettingsPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("RADIOBASE_DEVICES");
                return string.IsNullOrEmpty(path) ? DefaultSettingsPath : path;
            }
        }

        public static string PortName { get { return "COM" + Current.port; } }
        public static int Frequency { get { return Current.frequency; } }
        /// <summary>Every headband still on the base, whatever its channel.</summary>
        public static IReadOnlyList<Headband> Headbands { get { return Current.headbands; } }

        public static Headband FindHeadband(uint uid)
        {
            return Current.headbands.Find(b => b.uid == uid);
        }

        public static ControlPoint FindControlPoint(uint uid)
        {
            return Current.controlPoints.Find(p => p.uid == uid);
        }

        public static Tagger FindTagger(uint uid)
        {
            return Current.headbands.SelectMany(b => b.taggers).FirstOrDefault(t => t.uid == uid);
        }

        /// <summary>Reloads the state from the setting (RADIOBASE_DEVICES or the default file).</summary>
        public static void Reset()
        {
            Load(SettingsPath);
        }

        /// <summary>Replaces the whole state with the one in the file. Devices without an id get the lowest free one.</summary>
        public static void Load(string jsonPath)
        {
            var options = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
            Settings loaded = JsonConvert.DeserializeObject<Settings>(File.ReadAllText(jsonPath), options) ?? new Settings();
            List<Device> all = loaded.headbands.Concat<Device>(loaded.controlPoints).ToList();
            int next = 1;
            foreach (Device device in all)
            {
                if (device.frequency < 0)
                {
                    device.frequency = loaded.frequency;
                }
                while (device.id == 0 && all.Any(d => d.id == next))
                {
                    next++;
                }
                if (device.id == 0)
                {
                    device.id = next;
                }
                (device as Headband)?.Revive();
            }
            lock (Sync)
            {
                state = loaded;
                firmware = null;
            }
        }

        private static Settings Current
        {
            get
            {
                lock (Sync)
                {
                    if (state == null)
                    {
                        Reset();
                    }
                    return state;
                }
            }
        }

        /// <summary>The reply to one request frame, or null when the base stays silent.</summary>
        internal static byte[] Answer(byte[] frame)
        {
            lock (Sync)
            {
                Settings s = Current;
                if (!s.answers || frame.Length == 0)
                {
                    return null;
                }
                try
                {
                    return Dispatch(s, frame);
                }
                catch (IndexOutOfRangeException)
                {
                    return Bytes(0x91);
                }
            }
        }

        private static byte[] Dispatch(Settings s, byte[] f)
        {
            int cmd = f[0];
            if (f.Length == 1 && cmd == 0xFF)
            {
                return Encoding.ASCII.GetBytes(s.identification ?? "");
            }
            if (f.Length == 1 && cmd == 0x19)
            {
                return DeviceList();
            }
            if (f.Length == 1 && cmd >= 0x02 && cmd <= 0x07)
            {
                return Broadcast(cmd);
            }
            if (cmd == 0xFE)
            {
                return BaseCommand(s, f);
            }
            if (f.Length == 33 && (cmd == 0xAA || cmd == 0xAB))
            {
                return Chunk(f);
            }
            if (f.Length < 5)
            {
                return Bytes(0x92);
            }
            uint uid = Uid(f, 1);
            Device device = Listed().FirstOrDefault(d => d.uid == uid);
            if (device == null)
            {
                return Bytes(0x90);
            }
            if (cmd == 0xAA && f.Length == 15)
            {
                return Header(device, f);
            }
            if (cmd == 0xA0 || cmd == 0xA1 || cmd == 0xA4)
            {
                return device is Headband owner ? TaggerCommand(owner, f) : Bytes(0x92);
            }
            byte[] p = Strip(device, cmd, f.Skip(5).ToArray());
            switch (cmd)
            {
                case 0x20: device.status = Pause; return Bytes(0x80);
                case 0x21: device.status = Stop; return Bytes(0x80);
                case 0x22: device.status = End; return Bytes(0x80);
                case 0x23: device.status = UnPause; return Bytes(0x80);
                case 0x24: Start(device); return Bytes(0x80);
                case 0x26: return device.Config();
                case 0x27: return Bytes(device.status);
                case 0x28: return Statistic(device, p);
                case 0x29 when device is Headband band: return TaggerList(band);
                case 0x2A:
                    device.record = null;
                    device.parity = false;
                    return Bytes(0x80);
                case 0x2B: device.indicated = true; return Bytes(0x80);
                case 0x2C:
                    s.headbands.Remove(device as Headband);
                    s.controlPoints.Remove(device as ControlPoint);
                    return Bytes(0x80);
            }
            bool done = device is Headband b ? BandCommand(b, cmd, p) : PointCommand((ControlPoint)device, cmd, p);
            return Bytes(done ? 0x80 : 0x92);
        }

        /// <summary>Headbands and control points on the base's channel; taggers are reached through their headband.</summary>
        private static IEnumerable<Device> Listed()
        {
            return state.headbands.Concat<Device>(state.controlPoints).Where(d => d.frequency == state.frequency);
        }

        /// <summary>Drops the version prefix the program puts before some commands (headband VERSION ≥ 5, control point ≥ 3).</summary>
        private static byte[] Strip(Device d, int cmd, byte[] p)
        {
            bool point = d is ControlPoint;
            int prefix = -1;
            if (d.VERSION >= (point ? 3 : 5))
            {
                if (cmd >= 0x30 && cmd <= (point ? 0x45 : 0x54))
                {
                    prefix = 0xDB;
                }
                else if (cmd >= 0x20 && cmd <= 0x23)
                {
                    prefix = new[] { 0x17, 0x19, 0x23, 0x28 }[cmd - 0x20];
                }
                else if (cmd == 0x2B)
                {
                    prefix = 0xB2;
                }
                else if (cmd == 0x27 && !point)
                {
                    prefix = 0x5E;
                }
                else if (cmd == 0x2A && (point || d.VERSION >= 8))
                {
                    prefix = 0x42;
                }
            }
            return p.Length > 0 && p[0] == prefix ? p.Skip(1).ToArray() : p;
        }

        private static byte[] BaseCommand(Settings s, byte[] f)
        {
            int sub = f.Length > 1 ? f[1] : -1;
            if (sub == 0x01)
            {
                return Bytes(s.revision, s.version).Concat(UidBytes(s.uid)).Concat(Bytes(s.frequency, s.model)).ToArray();
            }
            if (sub == 0x02)
            {
                return Bytes(s.frequency);
            }
            if (sub == 0x03)
            {
                s.frequency = f[2];
                return Bytes(0x80);
            }
            return Bytes(sub >= 0x10 && sub <= 0x14 ? 0x80 : 0x92);
        }

        private static byte[] DeviceList()
        {
            var reply = new List<byte>();
            foreach (Device d in Listed())
            {
                reply.Add(0x83);
                reply.AddRange(UidBytes(d.uid));
            }
            reply.Add(0xFF);
            return reply.ToArray();
        }

        private static byte[] TaggerList(Headband band)
        {
            if (band.taggers.Count == 0)
            {
                return Bytes(0x84, 0xFF);
            }
            return Bytes(0x84).Concat(band.taggers.SelectMany(t => UidBytes(t.uid))).ToArray();
        }

        private static byte[] Broadcast(int cmd)
        {
            foreach (Device d in Listed())
            {
                if (cmd == 0x06)
                {
                    Start(d);
                }
                else if (cmd != 0x07)
                {
                    d.status = new[] { Pause, Stop, End, UnPause }[cmd - 0x02];
                }
            }
            return Bytes(0x80);
        }

        private static void Start(Device d)
        {
            d.status = Game;
            d.roundStart = DateTime.UtcNow;
            (d as Headband)?.Revive();
        }

        private static bool BandCommand(Headband b, int cmd, byte[] p)
        {
            if (cmd >= 0x30 && cmd <= 0x54)
            {
                return b.Set(cmd, p);
            }
            switch (cmd)
            {
                case 0x25:
                    b.currentHealth = b.health;
                    return true;
                case 0x2D:
                    b.lastGroupCommand = p.ToArray();
                    if (p[0] == 0x04)
                    {
                        b.admin_id = p[1];
                    }
                    else if (p[0] == 0x05)
                    {
                        b.frequency = p[1];
                    }
                    else if (p[0] == 0x06 && (p[1] == 0x4C || p[1] == 0xA3))
                    {
                        b.feedback = p[1] == 0x4C ? 1 : 0;
                    }
                    return p[0] >= 0x01 && p[0] <= 0x06;
                case 0x2E:
                    if (p[0] == 0x1C)
                    {
                        b.type = 30;
                        b.slaveUid = 0;
                    }
                    else if (p[0] == 0xE3)
                    {
                        b.type = 1;
                    }
                    else if (p[0] == 0x33)
                    {
                        b.slaveUid = 0;
                    }
                    else if (p[0] == 0xCC)
                    {
                        b.slaveUid = Uid(p, 1);
                    }
                    return p[0] == 0x1C || p[0] == 0xE3 || p[0] == 0x33 || p[0] == 0xCC;
                case 0xA2:
                    return b.Preset(p);
            }
            return false;
        }

        private static bool PointCommand(ControlPoint point, int cmd, byte[] p)
        {
            if (cmd >= 0x30 && cmd <= 0x45)
            {
                // Command 30 + k sets config byte 4 + k, except 31 (friendly fire, byte 21) and 41 (scenario, byte 5).
                int index = cmd == 0x31 ? 21 : cmd == 0x41 ? 5 : cmd - 0x2C;
                point.Field(index) = cmd >= 0x32 && cmd <= 0x35 ? p[0] << 8 | p[1] : p[0];
                return true;
            }
            if (cmd == 0x2D && (p[0] == 0x04 || p[0] == 0x05))
            {
                if (p[0] == 0x04)
                {
                    point.team = p[1];
                }
                else
                {
                    point.frequency = p[1];
                }
                return true;
            }
            if (cmd == 0xA2)
            {
                for (int k = 0; k < p.Length && k < 22; k++)
                {
                    point.Field(4 + k) = p[k];
                }
                return true;
            }
            return false;
        }

        private static byte[] TaggerCommand(Headband band, byte[] f)
        {
            uint uid = Uid(f, 5);
            Tagger t = band.taggers.Find(x => x.uid == uid);
            if (t == null)
            {
                return Bytes(0x90);
            }
            byte[] rest = f.Skip(9).ToArray();
            if (f[0] == 0xA0)
            {
                return t.Config();
            }
            if (f[0] == 0xA1)
            {
                return Bytes(t.Set(rest[0], rest.Skip(1).ToArray()) ? 0x80 : 0x92);
            }
            if (rest[0] == 16)
            {
                t.damage = rest[1];
                t.shotPower = rest[2];
                t.clipsCount = rest[3];
                t.bulletCount = rest[4];
                t.fireRate = rest[5] << 8 | rest[6];
                t.reloadTime = rest[7];
                t.volume = rest[8];
                t.weaponType = rest[9];
                return Bytes(0x80);
            }
            if (rest[0] == 17)
            {
                t.Unpack(rest);
                return Bytes(0x80);
            }
            return Bytes(0x92);
        }

        /// <summary>
        /// Alternating-bit statistics: the same parity as the last stored record resends it; otherwise the next record
        /// is made, and kept only when it is an event (empty packets are not stored).
        /// </summary>
        private static byte[] Statistic(Device d, byte[] p)
        {
            bool parity = p.Length > 0 && (p[p.Length - 1] == 0x01 || p[p.Length - 1] == 0x66);
            if (d.record != null && parity == d.parity)
            {
                return d.record;
            }
            d.record = null;
            byte[] next = NextRecord(d);
            if (next[1] != 130)
            {
                d.record = next;
                d.parity = parity;
            }
            return next;
        }

        /// <summary>While a headband's round runs: a hit by the next headband of another team (round-robin by uid). Else an empty packet.</summary>
        private static byte[] NextRecord(Device d)
        {
            int seconds = (int)Math.Min(0xFFFF, (DateTime.UtcNow - d.roundStart).TotalSeconds);
            Headband victim = d as Headband;
            List<Headband> shooters = new List<Headband>();
            if (victim != null && (d.status == Game || d.status == UnPause))
            {
                shooters = Listed().OfType<Headband>().Where(b => b.team != victim.team).OrderBy(b => b.uid).ToList();
            }
            if (shooters.Count == 0)
            {
                return Packet(d.id, 130, d.charge & 0x0F, victim?.currentHealth ?? 0, victim?.currentLife ?? 0, victim?.armor ?? 0, seconds);
            }
            Headband shooter = shooters[victim.hitsTaken++ % shooters.Count];
            int index = (shooter.taggers.Count > 0 ? shooter.taggers[0].damage : 3) & 0x0F;
            if (victim.currentHealth == 0)
            {
                victim.currentHealth = victim.health;
            }
            victim.currentHealth = Math.Max(0, victim.currentHealth - Damages[index]);
            if (victim.currentHealth == 0 && --victim.currentLife <= 0)
            {
                victim.currentLife = 0;
                victim.status = Dead;
            }
            return Packet(victim.id, shooter.id, index, victim.currentHealth, victim.currentLife, victim.armor, seconds);
        }

        /// <summary>12-byte event packet plus its byte sum, high byte first.</summary>
        private static byte[] Packet(int player, int eventId, int value, int health, int life, int armor, int seconds)
        {
            byte[] p = Bytes(player, eventId, value >> 8, value, 0, 0, health >> 8, health, life, armor, seconds >> 8, seconds, 0, 0);
            int sum = p.Take(12).Sum(x => x);
            p[12] = (byte)(sum >> 8);
            p[13] = (byte)sum;
            return p;
        }

        private static byte[] Header(Device d, byte[] f)
        {
            uint tagUid = Uid(f, 11);
            Tagger tag = tagUid == 0 ? null : (d as Headband)?.taggers.Find(t => t.uid == tagUid);
            if (tagUid != 0 && tag == null)
            {
                return Bytes(0x94);
            }
            firmware = new Firmware { device = d, tagger = tag, version = f[5], revision = f[6], length = Uid(f, 7) };
            return Bytes(0x80);
        }

        /// <summary>Counts a chunk once per marker flip; after the header's length the target takes the new version.</summary>
        private static byte[] Chunk(byte[] f)
        {
            Firmware w = firmware;
            if (w != null && (f[0] == 0xAB) == w.marker)
            {
                w.marker = !w.marker;
                w.received += 32;
                if (w.received >= w.length)
                {
                    if (w.tagger != null)
                    {
                        w.tagger.VERSION = w.version;
                        w.tagger.REVISION = w.revision;
                    }
                    else
                    {
                        w.device.VERSION = w.version;
                        w.device.REVISION = w.revision;
                    }
                    firmware = null;
                }
            }
            return Bytes(0x80);
        }

        private static uint Uid(byte[] f, int at)
        {
            return (uint)(f[at] << 24 | f[at + 1] << 16 | f[at + 2] << 8 | f[at + 3]);
        }

        private static byte[] UidBytes(uint uid)
        {
            return Bytes((int)(uid >> 24), (int)(uid >> 16), (int)(uid >> 8), (int)uid);
        }

        /// <summary>Each value's low 8 bits.</summary>
        private static byte[] Bytes(params int[] values)
        {
            return values.Select(v => (byte)v).ToArray();
        }

        private class Settings
        {
            public int port = 7;
            public bool answers = true;
            public string identification = "";
            public int revision = 1, version = 1;
            [JsonConverter(typeof(HexUid))] public uint uid = 1;
            public int frequency = 1, model = 1;
            public List<Headband> headbands = new List<Headband>();
            public List<ControlPoint> controlPoints = new List<ControlPoint>();
        }

        private class Firmware
        {
            public Device device;
            public Tagger tagger;
            public int version, revision;
            public long length, received;
            public bool marker;
        }

        /// <summary>UIDs are written as 8 hex digits in the settings file.</summary>
        private class HexUid : JsonConverter
        {
            public override bool CanConvert(Type type)
            {
                return type == typeof(uint);
            }

            public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer serializer)
            {
                return reader.TokenType == JsonToken.String ? Convert.ToUInt32((string)reader.Value, 16) : Convert.ToUInt32(reader.Value);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((uint)value).ToString("X8"));
            }
        }

        /// <summary>What headbands and control points share: identity, channel, status and the statistics state.</summary>
        public class Device
        {
            [JsonConverter(typeof(HexUid))] public uint uid;
            public int id, VERSION = 5, REVISION = 3, frequency = -1, status, team, charge = 8;
            [JsonIgnore] public bool parity, indicated;
            [JsonIgnore] public byte[] record;
            [JsonIgnore] public DateTime roundStart = DateTime.UtcNow;

            public virtual byte[] Config()
            {
                return Bytes(0x92);
            }
        }

        public class Headband : Device
        {
            public int type = 1, health = 100, life = 5, armor, armorChance, timerLightingDeath = 3, invulnerability = 3;
            public int disconnectDevicesAfterDeath, shock, indicateInvertion, friendlyHit, restoreClipsByKits, backLight, vibro = 1;
            public int autoReliveSec, autoReliveMin, regenerationSec, regenerationMin, regenerationValue;
            public int bleedingSec, bleedingMin, bleedingValue, brighLed = 5, startDelay, pauseDelay;
            public int imageType, vibroZonality, maxCountTaggers = 4, admin_id, feedback = 1;
            [JsonConverter(typeof(HexUid))] public uint slaveUid;
            public List<Tagger> taggers = new List<Tagger>();

            /// <summary>Health and lives left in the round; the config keeps the set values.</summary>
            [JsonIgnore] public int currentHealth, currentLife, hitsTaken;

            /// <summary>The last Group_1Byte payload (sounds, test sound, modes), as the headband played it.</summary>
            [JsonIgnore] public byte[] lastGroupCommand;

            public void Revive()
            {
                currentHealth = health;
                currentLife = life;
            }

            /// <summary>32 bytes, or the 25-byte form below VERSION 3.</summary>
            public override byte[] Config()
            {
                int[] head =
                {
                    type, timerLightingDeath, invulnerability & 0x7F | disconnectDevicesAfterDeath << 7,
                    shock & 0x7F | indicateInvertion << 7, life & 0x7F | friendlyHit << 7, health >> 8, health,
                    restoreClipsByKits, armor, armorChance << 4 | backLight & 0x0F, vibro << 7 | autoReliveSec & 0x7F,
                    autoReliveMin, regenerationSec, regenerationMin, regenerationValue,
                    bleedingSec, bleedingMin, bleedingValue, brighLed, startDelay, pauseDelay
                };
                int[] tail = VERSION < 3
                    ? new[] { team, id, VERSION, REVISION }
                    : new[] { team, imageType, vibroZonality, maxCountTaggers, id, admin_id, VERSION, REVISION, feedback, charge, 0 };
                return Bytes(head.Concat(tail).ToArray());
            }

            /// <summary>One SET command 30–54; health (35) is hi lo.</summary>
            public bool Set(int cmd, byte[] v)
            {
                switch (cmd)
                {
                    case 0x30: team = v[0]; break;
                    case 0x31: invulnerability = v[0]; break;
                    case 0x32: shock = v[0]; break;
                    case 0x33: timerLightingDeath = v[0]; break;
                    case 0x34: life = currentLife = v[0]; break;
                    case 0x35: health = currentHealth = v[0] << 8 | v[1]; break;
                    case 0x36: armor = v[0]; break;
                    case 0x37: armorChance = v[0]; break;
                    case 0x38: autoReliveSec = v[0]; break;
                    case 0x39: autoReliveMin = v[0]; break;
                    case 0x3A: restoreClipsByKits = v[0]; break;
                    case 0x3B: imageType = v[0]; break;
                    case 0x40: regenerationSec = v[0]; break;
                    case 0x41: regenerationMin = v[0]; break;
                    case 0x42: regenerationValue = v[0]; break;
                    case 0x43: bleedingSec = v[0]; break;
                    case 0x44: bleedingMin = v[0]; break;
                    case 0x45: bleedingValue = v[0]; break;
                    case 0x46: brighLed = v[0]; break;
                    case 0x47: startDelay = v[0]; break;
                    case 0x48: backLight = v[0]; break;
                    case 0x49: disconnectDevicesAfterDeath = v[0]; break;
                    case 0x4A: vibroZonality = v[0]; break;
                    case 0x50: indicateInvertion = v[0]; break;
                    case 0x51: friendlyHit = v[0]; break;
                    case 0x52: vibro = v[0]; break;
                    case 0x53: pauseDelay = v[0]; break;
                    case 0x54: maxCountTaggers = v[0]; break;
                    default: return false;
                }
                return true;
            }

            /// <summary>SET_HeadbandConfig: [type][values], decoded as the program's model does (type 1/33 full, 2/34 and 3/35 zombie).</summary>
            public bool Preset(byte[] v)
            {
                int kind = v[0] > 32 ? v[0] - 32 : v[0];
                if (kind == 1)
                {
                    timerLightingDeath = v[1];
                    invulnerability = v[2] & 0x7F;
                    disconnectDevicesAfterDeath = v[2] >> 7;
                    shock = v[3] & 0x7F;
                    indicateInvertion = v[3] >> 7;
                    life = v[4] & 0x7F;
                    friendlyHit = v[4] >> 7;
                    health = v[5] << 8 | v[6];
                    restoreClipsByKits = v[7];
                    armor = v[8];
                    armorChance = v[9] >> 4;
                    backLight = v[9] & 0x0F;
                    vibro = v[10] >> 7;
                    autoReliveSec = v[10] & 0x7F;
                    autoReliveMin = v[11];
                    regenerationSec = v[12];
                    regenerationMin = v[13];
                    regenerationValue = v[14];
                    bleedingSec = v[15];
                    bleedingMin = v[16];
                    bleedingValue = v[17];
                    brighLed = v[18];
                    startDelay = v[19];
                    pauseDelay = v[20];
                    return true;
                }
                if (kind != 2 && kind != 3)
                {
                    return false;
                }
                health = (v[1] << 8 | v[2]) & 0x3FF;
                autoReliveSec = v[1] >> 2;
                life = v[3] & 0x7F;
                friendlyHit = v[3] >> 7;
                autoReliveMin = v[4];
                regenerationSec = v[5] & 0x3F;
                team = v[5] >> 6;
                regenerationMin = v[6];
                regenerationValue = v[7] & 0x7F;
                indicateInvertion = v[7] >> 7;
                shock = v[8];
                invulnerability = v[9];
                startDelay = v[10];
                if (kind == 2 && taggers.Count > 0)
                {
                    Tagger t = taggers[0];
                    t.damage = v[12] >> 4;
                    t.shotPower = v[12] & 0x0F;
                    t.clipsCount = v[13];
                    t.bulletCount = v[14];
                    t.fireRate = (v[15] << 8 | v[16]) & 0x7FF;
                    t.reloadTime = v[15] >> 3;
                    t.volume = v[17] & 0x0F;
                    t.autoReload = (v[17] >> 4) & 1;
                    t.smartLed = v[17] >> 5;
                }
                return true;
            }
        }

        public class Tagger
        {
            [JsonConverter(typeof(HexUid))] public uint uid;
            public int VERSION = 4, REVISION = 2, charge = 8;
            public int damage = 3, shotPower = 5, shotColor, smartLed, vibro = 1, weaponType, brightLed = 5, volume = 5;
            public int hitSensor = 1, friendlyHit, overHeat, startReload, autoReload, realisticReload, secondHand, semi_automatic;
            public int maxTemperature = 100, minTemperature, countSemiShots = 3, reloadTime = 3, clipsCount = 10, bulletCount = 30;
            public int breakdownTime, disconnectTime, fireRate = 600;

            /// <summary>24 bytes: type 17, the full-config packing, VERSION, REVISION, charge; 17 bytes below VERSION 3.</summary>
            public byte[] Config()
            {
                int flags = hitSensor << 7 | friendlyHit << 6 | overHeat << 5 | startReload << 4
                    | autoReload << 3 | realisticReload << 2 | secondHand << 1 | semi_automatic;
                int[] c =
                {
                    17, damage << 4 | shotPower & 0x0F, shotColor << 7 | (smartLed & 3) << 4 | (vibro & 3) << 2, weaponType,
                    brightLed << 4 | volume & 0x0F, flags, maxTemperature >> 8, maxTemperature, minTemperature >> 8, minTemperature,
                    countSemiShots << 4 | reloadTime & 0x0F, clipsCount, bulletCount, breakdownTime << 4 | disconnectTime & 0x0F,
                    fireRate >> 8, fireRate, VERSION, REVISION, charge, 0, 0, 0, 0, 0
                };
                return Bytes(c.Take(VERSION < 3 ? 17 : 24).ToArray());
            }

            /// <summary>The full-config packing, c[1..15].</summary>
            public void Unpack(byte[] c)
            {
                damage = c[1] >> 4;
                shotPower = c[1] & 0x0F;
                shotColor = c[2] >> 7;
                smartLed = (c[2] >> 4) & 3;
                vibro = (c[2] >> 2) & 3;
                weaponType = c[3];
                brightLed = c[4] >> 4;
                volume = c[4] & 0x0F;
                hitSensor = (c[5] >> 7) & 1;
                friendlyHit = (c[5] >> 6) & 1;
                overHeat = (c[5] >> 5) & 1;
                startReload = (c[5] >> 4) & 1;
                autoReload = (c[5] >> 3) & 1;
                realisticReload = (c[5] >> 2) & 1;
                secondHand = (c[5] >> 1) & 1;
                semi_automatic = c[5] & 1;
                maxTemperature = c[6] << 8 | c[7];
                minTemperature = c[8] << 8 | c[9];
                countSemiShots = c[10] >> 4;
                reloadTime = c[10] & 0x0F;
                clipsCount = c[11];
                bulletCount = c[12];
                breakdownTime = c[13] >> 4;
                disconnectTime = c[13] & 0x0F;
                fireRate = c[14] << 8 | c[15];
            }

            /// <summary>One setting B0…C8; BF, C0 and C7 are hi lo.</summary>
            public bool Set(int cmd, byte[] v)
            {
                switch (cmd)
                {
                    case 0xB0: damage = v[0]; break;
                    case 0xB1: shotPower = v[0]; break;
                    case 0xB2: shotColor = v[0]; break;
                    case 0xB3: smartLed = v[0]; break;
                    case 0xB4: vibro = v[0]; break;
                    case 0xB5: weaponType = v[0]; break;
                    case 0xB6: brightLed = v[0]; break;
                    case 0xB7: volume = v[0]; break;
                    case 0xB8: friendlyHit = v[0]; break;
                    case 0xB9: overHeat = v[0]; break;
                    case 0xBA: startReload = v[0]; break;
                    case 0xBB: autoReload = v[0]; break;
                    case 0xBC: realisticReload = v[0]; break;
                    case 0xBD: secondHand = v[0]; break;
                    case 0xBE: semi_automatic = v[0]; break;
                    case 0xBF: maxTemperature = v[0] << 8 | v[1]; break;
                    case 0xC0: minTemperature = v[0] << 8 | v[1]; break;
                    case 0xC1: countSemiShots = v[0]; break;
                    case 0xC2: reloadTime = v[0]; break;
                    case 0xC3: clipsCount = v[0]; break;
                    case 0xC4: bulletCount = v[0]; break;
                    case 0xC5: breakdownTime = v[0]; break;
                    case 0xC6: disconnectTime = v[0]; break;
                    case 0xC7: fireRate = v[0] << 8 | v[1]; break;
                    case 0xC8: hitSensor = v[0]; break;
                    default: return false;
                }
                return true;
            }
        }

        public class ControlPoint : Device
        {
            public int scenario = 1;
            public int[] hits = { 10, 10, 10, 10 };
            public int[] hold_time_min = { 1, 1, 1, 1 };
            public int[] hold_time_sec = { 0, 0, 0, 0 };
            public int period_radiation_min, period_radiation_sec, period_radiation_val;
            public int f_friendly_fire, immunity, bright_led = 5, powershot, hitMode;

            public ControlPoint()
            {
                VERSION = 3;
                REVISION = 1;
            }

            /// <summary>
            /// 26 bytes: 0x96, id, VERSION, REVISION, then config bytes 4..25, the charge in the high 4 bits of byte 25;
            /// 22 bytes below VERSION 3.
            /// </summary>
            public override byte[] Config()
            {
                var c = new List<int> { 0x96, id, VERSION, REVISION };
                for (int i = 4; i < 26; i++)
                {
                    c.Add(Field(i));
                }
                c[25] |= charge << 4;
                return Bytes(c.Take(VERSION < 3 ? 22 : 26).ToArray());
            }

            /// <summary>The field behind config byte i (4..25); hits keep their full value, the config sends the low byte.</summary>
            public ref int Field(int i)
            {
                switch (i)
                {
                    case 4: return ref team;
                    case 5: return ref scenario;
                    case 18: return ref period_radiation_min;
                    case 19: return ref period_radiation_sec;
                    case 20: return ref period_radiation_val;
                    case 21: return ref f_friendly_fire;
                    case 22: return ref immunity;
                    case 23: return ref bright_led;
                    case 24: return ref powershot;
                    case 25: return ref hitMode;
                }
                if (i >= 6 && i < 10)
                {
                    return ref hits[i - 6];
                }
                if (i >= 10 && i < 14)
                {
                    return ref hold_time_min[i - 10];
                }
                if (i >= 14 && i < 18)
                {
                    return ref hold_time_sec[i - 14];
                }
                throw new IndexOutOfRangeException();
            }
        }
    }
}
