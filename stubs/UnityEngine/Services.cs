// Stand-in for the Unity engine's services: log, application, player settings, JSON, profiler, screen and displays (UnityEngine).
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // Each message is one line on standard output; errors start with "Error: ", warnings with "Warning: ".
    public static class Debug
    {
        private static readonly object writeLock = new object();

        [ThreadStatic]
        private static bool inHandler;

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), new StackTrace(1, true).ToString());
        }

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                Write(LogType.Exception, "Null", "");
                return;
            }
            string stackTrace = exception.StackTrace ?? "";
            string[] frames = stackTrace.Split('\n');
            string where = (frames.FirstOrDefault(f => f.Contains(" in ")) ?? frames[0]).Trim();
            // Handlers get this whole string as the condition, location included; Unity passes
            // only the exception's type name and message there and keeps the location in the stack
            // trace.
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + (where.Length > 0 ? " (" + where + ")" : ""), stackTrace);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(LogType type, string condition, string stackTrace)
        {
            string line;
            switch (type)
            {
                case LogType.Warning:
                    line = "Warning: " + condition;
                    break;
                case LogType.Log:
                    line = condition;
                    break;
                default:
                    line = "Error: " + condition;
                    break;
            }

            lock (writeLock)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }

            // A handler that logs again is written but not passed round a second time.
            if (inHandler)
            {
                return;
            }
            inHandler = true;
            try
            {
                Application.RaiseLogMessage(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                lock (writeLock)
                {
                    Console.Out.WriteLine("Error: log handler failed: " + e.GetType().Name + ": " + e.Message);
                }
            }
            finally
            {
                inHandler = false;
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        // Set by Quit; the frame loop stops when it sees it.
        public static volatile bool quitRequested;

        // The folder named by UNITY_DATA_PATH, else "Data" under the working directory; created if missing.
        public static string dataPath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.CurrentDirectory, "Data");
                }
                folder = Path.GetFullPath(folder);
                if (folder.Length > 1)
                {
                    folder = folder.TrimEnd(Path.DirectorySeparatorChar);
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Always 0 in this stub, whatever is running; Unity gives the build index of the loaded
        /// level.
        /// </summary>
        [Obsolete("Use SceneManager.GetActiveScene().buildIndex")]
        public static int loadedLevel { get { return 0; } }

        public static void Quit()
        {
            // Unity shuts the player down here and ignores the call in the editor; this stub only
            // raises the flag and returns.
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Unity hands the address to the system's browser; this stub only logs it.
            Debug.Log("OpenURL: " + url);
        }

        // Scenes are not files here, so nothing is reloaded.
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(int index)
        {
            Debug.Log("LoadLevel: " + index);
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback threaded = logMessageReceivedThreaded;
            if (threaded != null)
            {
                threaded(condition, stackTrace, type);
            }
            // Both events are raised on whatever thread logged; Unity raises logMessageReceived
            // only on the main thread.
            LogCallback main = logMessageReceived;
            if (main != null)
            {
                main(condition, stackTrace, type);
            }
        }
    }

    // Kept in "PlayerPrefs.json" in Application.dataPath; written on every change.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static readonly object sync = new object();
        private static Dictionary<string, object> values;
        private static string loadedFile;

        public static bool HasKey(string key)
        {
            lock (sync)
            {
                return Values().ContainsKey(key);
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (sync)
            {
                object value;
                return Values().TryGetValue(key, out value) && value is T stored ? stored : defaultValue;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void DeleteKey(string key)
        {
            lock (sync)
            {
                if (Values().Remove(key))
                {
                    WriteFile();
                }
            }
        }

        private static void Set(string key, object value)
        {
            lock (sync)
            {
                Values()[key] = value;
                // Unity keeps changes in memory until PlayerPrefs.Save or quitting; this stub
                // rewrites the whole file on each change.
                WriteFile();
            }
        }

        // Loads the file the first time, and again whenever the data folder has changed.
        private static Dictionary<string, object> Values()
        {
            string file = Path.Combine(Application.dataPath, FileName);
            if (values != null && file == loadedFile)
            {
                return values;
            }

            values = new Dictionary<string, object>();
            loadedFile = file;
            if (!File.Exists(file))
            {
                return values;
            }

            Dictionary<string, object> read;
            try
            {
                read = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file));
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + file + ": " + e.Message);
                return values;
            }
            if (read == null)
            {
                return values;
            }

            foreach (KeyValuePair<string, object> pair in read)
            {
                if (pair.Value is string s)
                {
                    values[pair.Key] = s;
                }
                else if (pair.Value is long l && l >= int.MinValue && l <= int.MaxValue)
                {
                    values[pair.Key] = (int)l;
                }
                else if (pair.Value is double d)
                {
                    values[pair.Key] = (float)d;
                }
            }
            return values;
        }

        private static void WriteFile()
        {
            File.WriteAllText(loadedFile, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }

    // Unity's rules, handed on to Newtonsoft.Json: public instance fields and [SerializeField] fields,
    // never properties; no dictionaries, delegates or engine objects; nested types need [Serializable].
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnlyResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            Culture = CultureInfo.InvariantCulture
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }

            StringBuilder text = new StringBuilder();
            using (StringWriter stringWriter = new StringWriter(text, CultureInfo.InvariantCulture))
            using (JsonTextWriter writer = new JsonTextWriter(stringWriter))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                JsonSerializer.Create(settings).Serialize(writer, obj);
            }
            return text.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            }
            try
            {
                return JsonConvert.DeserializeObject(json, type, settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private sealed class FieldsOnlyResolver : DefaultContractResolver
        {
            public FieldsOnlyResolver()
            {
                IgnoreSerializableInterface = true;
                IgnoreSerializableAttribute = true;
            }

            // Fields of the type and its bases, base fields first; the engine's own base classes add none.
            // Unity makes a class without a parameterless constructor without calling one.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (objectType.GetConstructor(Type.EmptyTypes) == null && !objectType.IsValueType)
                {
                    contract.OverrideCreator = null;
                    contract.CreatorParameters.Clear();
                    contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<Type> chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    if (t.Assembly == typeof(JsonUtility).Assembly && typeof(Object).IsAssignableFrom(t))
                    {
                        break;
                    }
                    chain.Insert(0, t);
                }

                List<MemberInfo> members = new List<MemberInfo>();
                HashSet<string> names = new HashSet<string>();
                foreach (Type t in chain)
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    foreach (FieldInfo field in t.GetFields(flags))
                    {
                        if (IsSerialized(field) && names.Add(field.Name))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                FieldInfo field = (FieldInfo)member;
                property.PropertyName = field.Name;
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                property.ValueProvider = new EmptyForNullProvider(property.ValueProvider, field.FieldType);
                return property;
            }

            private static bool IsSerialized(FieldInfo field)
            {
                if (field.IsStatic || field.IsInitOnly || field.IsLiteral)
                {
                    return false;
                }
                if (field.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    return false;
                }
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                {
                    return false;
                }
                return IsSerializableType(field.FieldType, true);
            }

            private static bool IsSerializableType(Type type, bool allowCollection)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                {
                    return type != typeof(IntPtr) && type != typeof(UIntPtr);
                }
                if (type.IsArray)
                {
                    return allowCollection && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return allowCollection && IsSerializableType(type.GetGenericArguments()[0], false);
                }
                if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
                    || typeof(IDictionary).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface
                    || type.IsPointer || type.Assembly == typeof(object).Assembly)
                {
                    return false;
                }
                return type.IsDefined(typeof(SerializableAttribute), false);
            }
        }

        // Null strings and collections are written empty, as Unity writes them.
        private sealed class EmptyForNullProvider : IValueProvider
        {
            private readonly IValueProvider inner;
            private readonly Type type;

            public EmptyForNullProvider(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public object GetValue(object target)
            {
                return inner.GetValue(target) ?? SceneLoader.Empty(type);
            }

            public void SetValue(object target, object value)
            {
                inner.SetValue(target, value);
            }
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString()
        {
            return width + " x " + height;
        }
    }

    // The size of the main display; SetResolution changes it.
    public static class Screen
    {
        public static int width { get { return Display.main.renderingWidth; } }
        public static int height { get { return Display.main.renderingHeight; } }
        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution
        {
            get
            {
                Display main = Display.main;
                return new Resolution { width = main.systemWidth, height = main.systemHeight };
            }
        }

        public static Resolution[] resolutions
        {
            // Only the current size, so the array always has one entry; Unity lists every
            // full-screen resolution the monitor supports.
            get { return new Resolution[] { currentResolution }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Display.main.SetRenderingResolution(width, height);
            fullScreen = fullscreen;
        }
    }

    public struct RenderBuffer
    {
        public IntPtr GetNativeRenderBufferPtr()
        {
            // Always zero in this stub; Unity returns the graphics API's native buffer pointer.
            return IntPtr.Zero;
        }
    }

    // Displays come from the settings UNITY_SCREEN (e.g. "1920x1080") and UNITY_DISPLAYS (count), read
    // again when they change; the first display is the main one and is always active.
    public class Display
    {
        private const int DefaultWidth = 1920;
        private const int DefaultHeight = 1080;
        private const int MaxDisplays = 8;

        private static readonly object sync = new object();
        private static Display[] all;
        private static string readScreen;
        private static string readCount;

        private readonly int width;
        private readonly int height;
        private int renderWidth;
        private int renderHeight;
        private bool isActive;

        private Display(int width, int height, bool isActive)
        {
            this.width = width;
            this.height = height;
            renderWidth = width;
            renderHeight = height;
            this.isActive = isActive;
        }

        public static Display[] displays
        {
            get
            {
                lock (sync)
                {
                    string screen = Environment.GetEnvironmentVariable("UNITY_SCREEN") ?? "";
                    string count = Environment.GetEnvironmentVariable("UNITY_DISPLAYS") ?? "";
                    if (all == null || screen != readScreen || count != readCount)
                    {
                        all = Create(screen, count);
                        readScreen = screen;
                        readCount = count;
                    }
                    return all;
                }
            }
        }

        public static Display main { get { return displays[0]; } }

        public int systemWidth { get { return width; } }
        public int systemHeight { get { return height; } }
        public int renderingWidth { get { return renderWidth; } }
        public int renderingHeight { get { return renderHeight; } }
        public bool active { get { return isActive; } }
        /// <summary>
        /// A fixed false in this stub; in Unity the value depends on the platform and graphics
        /// setup.
        /// </summary>
        public bool requiresSrgbBlitToBackbuffer { get { return false; } }
        public RenderBuffer colorBuffer { get { return new RenderBuffer(); } }
        public RenderBuffer depthBuffer { get { return new RenderBuffer(); } }

        public void Activate()
        {
            // This stub only sets the flag; in Unity, Activate starts output to that display.
            isActive = true;
        }

        public void SetRenderingResolution(int w, int h)
        {
            renderWidth = w;
            renderHeight = h;
        }

        private static Display[] Create(string screen, string count)
        {
            int w = DefaultWidth;
            int h = DefaultHeight;
            string[] parts = screen.ToLowerInvariant().Split('x');
            int pw;
            int ph;
            if (parts.Length == 2
                && int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out pw)
                && int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out ph)
                && pw > 0 && ph > 0)
            {
                w = pw;
                h = ph;
            }

            int n;
            if (!int.TryParse(count.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < 1)
            {
                n = 1;
            }
            n = Math.Min(n, MaxDisplays);

            Display[] result = new Display[n];
            for (int i = 0; i < n; i++)
            {
                result[i] = new Display(w, h, i == 0);
            }
            return result;
        }
    }
}

namespace UnityEngine.Profiling
{
    // Memory figures in bytes, taken from the .NET runtime.
    public static class Profiler
    {
        public static long GetMonoHeapSizeLong()
        {
            return Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false));
        }

        public static long GetMonoUsedSizeLong()
        {
            return GC.GetTotalMemory(false);
        }

        public static long GetTotalReservedMemoryLong()
        {
            return Environment.WorkingSet;
        }

        public static long GetTotalAllocatedMemoryLong()
        {
            long used = Math.Max(GC.GetGCMemoryInfo().TotalCommittedBytes, GC.GetTotalMemory(false));
            return Math.Min(used, Environment.WorkingSet);
        }
    }
}

// Namespaces the scripts import without using anything from them; each holds one small placeholder.

namespace UnityEngine.SceneManagement
{
    // Placeholder: the scripts import this namespace without using anything from it.
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Video
{
    // Placeholder: the scripts import this namespace without using anything from it.
    public enum VideoSource
    {
    }
}

namespace UnityEngine.Assertions
{
    // Placeholder: the scripts import this namespace without using anything from it.
    public class AssertionException : Exception
    {
    }
}

namespace Unity.Collections
{
    // Placeholder: the scripts import this namespace without using anything from it.
    public enum Allocator
    {
    }
}
