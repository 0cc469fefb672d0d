/*
 * Keeps recent log lines in a fixed 3000-slot static array and writes them to a file. Each file
 * starts with Mono and total memory figures, is named by the time, and sits in a per-date folder
 * under Application.dataPath. Log, LogTo, LogFrom and LogToStatistic each write into the current
 * slot and advance the index. CheckForSave flushes once 300 entries are held, FastSave flushes at
 * once, and every flush empties the array and restarts at slot 0. Init must run before any save
 * because it sets the folder paths. It also starts a thread that deletes per-date folders older
 * than seven days.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Profiling;
using Debug = UnityEngine.Debug;

namespace TELLANO.Logger
{
    public static class TELLANO_Logger
    {
        /// <summary>
        /// Sizes the buffer. Because of the wrap test in CheckCurrentIndex, only slots 0 to 2998
        /// are ever written.
        /// </summary>
        public const int countLogs = 3000;
        /// <summary>
        /// Entry count at which CheckForSave writes a file.
        /// </summary>
        public const int countLogsToSave = 300;

        // To find logs in dataPath
        public const string FOLDER_TO_SAVE = "Save_Logs";
   
        /// <summary>
        /// Age limit in days used by CheckForDeleteLogs.
        /// </summary>
        private const int DELETE_DAY = 7;

        /// <summary>
        /// Next slot to write. It returns to 0 on a wrap and after every save.
        /// </summary>
        private static volatile int currentLogIndex = 0;
        /// <summary>
        /// volatile applies to the array reference, not to its elements. Slots left null are
        /// skipped when the text is built.
        /// </summary>
        public static volatile string[] logs = new string[countLogs];

        private static string PathToSave = null;

        private static string PathToSaveTestStatistic = null;


        /// <summary>
        /// 128 lists, each null until something assigns it.
        /// </summary>
        public static List<string>[] statisticIDs = new List<string>[128];

        public static void Init()
        {
            string dataPath = Application.dataPath;

            // Both folders live inside Application.dataPath. Bands_Logs is the target of
            // Test_ToFromStatistic_Save.
            PathToSave = Path.Combine(dataPath, FOLDER_TO_SAVE);
            PathToSaveTestStatistic = Path.Combine(dataPath, "Bands_Logs");
            // The old-folder scan runs on its own thread so the directory walk does not hold up
            // the caller of Init.
            Thread thread = new Thread(() =>
            {
                CheckForDeleteLogs();
            });

            thread.Start();
        }

        #region Logs

        public static void LogTo(byte[] bytes)
        {
            // BitConverter.ToString renders bytes as dash-separated hex pairs, so the bytes 0x01
            // and 0xAB become "01-AB".
            logs[currentLogIndex] = "LogTo: " + BitConverter.ToString(bytes);
            
            CheckCurrentIndex();
        }

        

        public static void LogToStatistic(byte[] bytes, byte id)
        {
            // Same hex rendering as LogTo, with the id byte appended as a decimal number.
            logs[currentLogIndex] = string.Format("LogTo: {0} ID: {1}", BitConverter.ToString(bytes), id);

            CheckCurrentIndex();
        }

        public static void LogTo(string value)
        {
            logs[currentLogIndex] = "LogTo: " + value;

            CheckCurrentIndex();
        }


        public static void LogFrom(byte[] bytes)
        {
            logs[currentLogIndex] = "LogFrom: " + BitConverter.ToString(bytes);

            CheckCurrentIndex();
        }


        public static void LogFrom(string value)
        {
            logs[currentLogIndex] = "LogFrom: " + value;

            CheckCurrentIndex();
        }


        public static void Log(string value)
        {
            logs[currentLogIndex] = value;

            CheckCurrentIndex();
        }

        /// <summary>
        /// Advances the write slot. Wrapping to 0 overwrites the oldest unsaved entries. The
        /// LogError below goes back through TELLANO_LogManager, which records it at slot 0 and
        /// asks for a full save on the next frame.
        /// </summary>
        private static void CheckCurrentIndex()
        {
            currentLogIndex++;

            // With 3000 slots, writing slot 2998 moves the index to 2999, which meets this test,
            // so writing resumes at slot 0.
            if (currentLogIndex >= logs.Length - 1)
            {
                Debug.LogError("currentLogIndex > logs.Length ");

                currentLogIndex = 0;
            }
        }

        #endregion

        public static void CheckForSave()
        {
            // The index only reaches 300 if no save or wrap has reset it since. An index of 300
            // therefore means 300 entries have been written since the last reset.
            if (currentLogIndex >= countLogsToSave)
            {
                SaveLogs();
            }
        }

        public static void FastSave()
        {
            SaveLogs();
        }

        private static void SaveLogs()
        {

            try
            {
                string[] localLogs = new string[countLogs];

                logs.CopyTo(localLogs, 0);


                // The "T" long-time pattern contains colons, which are not allowed in Windows file
                // names, so 14:05:09 becomes 14-05-09.
                string fileName = DateTime.Now.ToString("T").Replace(":", "-");

                // Both slash kinds in the short date become dashes, so the date forms one folder
                // name instead of nested folders.
                string path = Path.Combine(PathToSave, DateTime.Now.ToString("d").Replace('/', '-').Replace('\\', '-'));


                string context = "";

                // The memory summary goes first, ahead of the log lines.
                string memoryInfoToFile = GetMemoryInfo();


                context += memoryInfoToFile;

                for (int i = 0; i < countLogs; i++)
                {
                    if (logs[i] != null)
                    {
                        // Lines are emitted in slot order. After a wrap, newer entries in low
                        // slots therefore appear ahead of older ones still held in higher slots.
                        context += logs[i] + "\n";
                    }
                }

                

                Saver.Saver.Save_New_only_specimen(fileName, path, context);
            }
            catch (Exception e)
            {
                // A failed write is only reported. The reset below still runs.
                Debug.LogError("Error SaveLogs " + e.Message);
            }

            // The index reset and the clearing loop run whether or not the write succeeded, so a
            // failed save still discards the buffered lines.
            currentLogIndex = 0;


            // Clearing every slot keeps the next save from writing these lines again.
            for (int i = 0; i < countLogs; i++)
            {
                logs[i] = null;
            }

        }

        public static void Test_ToStatistic(byte[] bytes, byte id)
        {
        }

        public static void Test_FromStatistic(byte[] bytes, byte id)
        {
        }

        public static void Test_FromStatistic(string msg, byte id)
        {
        }

        /// <summary>
        /// Writes the given lines under the Bands_Logs folder, passing the name Headband_ plus the
        /// id and the extension txt. Null entries are skipped.
        /// </summary>
        public static void Test_ToFromStatistic_Save(List<string> list, int id)
        {
            try
            {
                string[] localLogs = new string[list.Count];

                list.CopyTo(localLogs, 0);

                string fileName = "Headband_" + id.ToString();

                string path = PathToSaveTestStatistic;


                string context = "";

                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] != null)
                    {
                        context += list[i] + "\n";
                    }
                }

                Saver.Saver.Save_New(fileName, path, context.ToString(), "txt");

            }
            catch (Exception e)
            {
                Debug.LogError("Error SaveLogs " + e.Message);
            }
        }

        #region MEMORY

        /// <summary>
        /// Converts byte counts to whole megabytes by shifting right 10 bits and then dividing by
        /// 1024. For 5,500,000 bytes, the shift gives 5371 and the division gives 5.
        /// </summary>
        private static string GetMemoryInfo()
        {
            string line = "";

            long totalHeapSize = Profiler.GetMonoHeapSizeLong();
            long currentHeapUsed = Profiler.GetMonoUsedSizeLong();

            long MBtotalHeapSize = totalHeapSize >> 10;
            MBtotalHeapSize /= 1024;

            long MBcurrentHeapUsed = currentHeapUsed >> 10;
            MBcurrentHeapUsed /= 1024;

            line += $"Mono memory:\n\tMax MB = {MBtotalHeapSize}, Current MB = {MBcurrentHeapUsed}\n";

            // The second pair, Unity's total reserved and total allocated memory, reuses the same
            // variables and the same megabyte conversion.
            long totalReserved = Profiler.GetTotalReservedMemoryLong();

            currentHeapUsed = Profiler.GetTotalAllocatedMemoryLong();

            MBtotalHeapSize = totalReserved >> 10;
            MBtotalHeapSize /= 1024;

            MBcurrentHeapUsed = currentHeapUsed >> 10;
            MBcurrentHeapUsed /= 1024;

            line += $"Memory Usage:\n\tMax MB = {MBtotalHeapSize}, Current MB = {MBcurrentHeapUsed}\n";

            return line;
        }

        #endregion

        /// <summary>
        /// Builds the same text as SaveLogs without the memory header, creates the date folder if
        /// needed, then picks a free file name. If 14-05-09.txt exists it tries 14-05-09_1.txt,
        /// then _2, and so on.
        /// </summary>
        private static void SaveLogsNewThread(string[] logs)
        {
            string context = "";

            for (int i = 0; i < countLogs; i++)
            {
                if (logs[i] != null)
                {
                    context += logs[i] + "\n";
                }
            }


            string directory = Path.Combine(PathToSave, DateTime.Now.ToString("d").Replace('/', '-').Replace('\\', '-'));
            string fullPath = Path.Combine(directory, DateTime.Now.ToString("T").Replace(":", "-") + ".txt");

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            int increment = 0;

            while (File.Exists(fullPath))
            {
                increment++;
                string incrementPath = DateTime.Now.ToString("T").Replace(":", "-") + $"_{increment}" + ".txt";
                fullPath = Path.Combine(directory, incrementPath);
            }

            File.WriteAllText(fullPath, context);
        }

        /// <summary>
        /// Judges each date folder by the creation time of the first file GetFiles returns. With
        /// DELETE_DAY 7, a folder whose file is more than seven days older than now is deleted
        /// along with its contents. Empty folders are kept.
        /// </summary>
        private static void CheckForDeleteLogs()
        {
            if (!Directory.Exists(PathToSave))
            {
                return;
            }


            string[] subdirectoryEntries = Directory.GetDirectories(PathToSave);

            foreach (string subdirectory in subdirectoryEntries)
            {
                string[] files = Directory.GetFiles(subdirectory);

                if (files.Length == 0)
                {
                    continue;
                }

                if (new FileInfo(files[0]).CreationTime < DateTime.Now.AddDays(-DELETE_DAY))
                {
                    Directory.Delete(subdirectory, true);
                }
            }
        }
    }
}
