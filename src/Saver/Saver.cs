using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Saver
{
    /// <summary>
    /// The JSON file store under the data folder: a relative folder is taken from
    /// ApplicationDataPath, a full path as it is.
    /// </summary>
    public static class Saver
    {
        private const string UPDATE_LOGS_FOLDER = "Update_Logs";

        public static string ApplicationDataPath => Application.dataPath;

        private static string Folder(string folder)
        {
            string path = Path.Combine(ApplicationDataPath, folder ?? "");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The files of the folder in name order; null when there is no such folder.
        /// </summary>
        public static string[] LoadFolder(string folder)
        {
            string path = Path.Combine(ApplicationDataPath, folder);
            if (!Directory.Exists(path))
            {
                return null;
            }
            string[] files = Directory.GetFiles(path);
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        /// <summary>
        /// Reads a JSON file into the callback; a file that does not read is logged and skipped.
        /// </summary>
        public static void Load_New_ByFullPath<T>(string path, Action<T> callback)
        {
            T result;
            try
            {
                result = JsonUtility.FromJson<T>(File.ReadAllText(path));
            }
            catch (Exception e)
            {
                Debug.LogError("Load " + path + ": " + e.Message);
                return;
            }
            callback?.Invoke(result);
        }

        public static void Load_New_ByFullPath_List(string path, Action<List<EventPacket>> callback)
        {
            Load_New_ByFullPath(path, callback);
        }

        /// <summary>
        /// Reads a JSON file, by full path or in the data folder; default when there is none.
        /// </summary>
        public static T LoadSingle<T>(string file, bool fullPath)
        {
            string path = fullPath ? file : Path.Combine(ApplicationDataPath, file);
            return File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : default(T);
        }

        /// <summary>
        /// Writes the object as JSON to the file in the folder.
        /// </summary>
        public static void Save<T>(string file, string folder, T content)
        {
            File.WriteAllText(Path.Combine(Folder(folder), file), JsonUtility.ToJson(content, true));
        }

        public static void Save<T>(string file, T content)
        {
            Save(file, "", content);
        }

        public static void SaveSingle<T>(string file, T content)
        {
            Save(file, "", content);
        }

        public static void SaveSinglePath<T>(string folder, string file, T content)
        {
            Save(file, folder, content);
        }

        public static void DeleteSingle(string file)
        {
            File.Delete(Path.Combine(ApplicationDataPath, file));
        }

        /// <summary>
        /// Writes name.ext in the folder: a string as it is, anything else as JSON.
        /// </summary>
        public static void Save_New(string name, string folder, object content, string ext)
        {
            string text = content as string ?? JsonUtility.ToJson(content, true);
            File.WriteAllText(Path.Combine(Folder(folder), name + "." + ext), text);
        }

        public static void Save_New_fullPath<T>(string name, string folder, T content, string ext)
        {
            Save_New(name, folder, content, ext);
        }

        public static void Save_New_fullPath<T>(string name, string folder, List<T> content, string ext)
        {
            Save_New(name, folder, content, ext);
        }

        /// <summary>
        /// Deletes name.ext in the folder; without an extension, every file of that name.
        /// </summary>
        public static void Delete_New(string name, string folder, string ext)
        {
            string path = Path.Combine(ApplicationDataPath, folder);
            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path, ext == null ? name + ".*" : name + "." + ext))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Writes the text to a new file fileName.txt, numbered when one of that name exists.
        /// </summary>
        public static void Save_New_only_specimen(string fileName, string folder, string text)
        {
            string directory = Folder(folder);
            string path = Path.Combine(directory, fileName + ".txt");
            for (int increment = 1; File.Exists(path); increment++)
            {
                path = Path.Combine(directory, fileName + "_" + increment + ".txt");
            }
            File.WriteAllText(path, text);
        }

        /// <summary>
        /// Writes a firmware update's log to the update log folder.
        /// </summary>
        public static void SaveUpdateLog(string text, string fileName)
        {
            File.WriteAllText(Path.Combine(Folder(UPDATE_LOGS_FOLDER), fileName), text);
        }
    }
}
