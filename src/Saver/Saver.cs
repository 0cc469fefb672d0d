using System.IO;
using UnityEngine;

namespace Saver
{
    /// <summary>
    /// The file store under the data folder: a relative folder is taken from ApplicationDataPath.
    /// </summary>
    public static class Saver
    {
        public static string ApplicationDataPath => Application.dataPath;

        private static string Folder(string folder)
        {
            string path = Path.Combine(ApplicationDataPath, folder ?? "");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Writes the object as JSON to the file in the folder.</summary>
        public static void Save<T>(string file, string folder, T content)
        {
            File.WriteAllText(Path.Combine(Folder(folder), file), JsonUtility.ToJson(content, true));
        }

        /// <summary>Writes the object as JSON to the named file in the data folder.</summary>
        public static void SaveSingle<T>(string file, T content)
        {
            Save(file, "", content);
        }

        /// <summary>Reads a JSON file, by full path or in the data folder; default when there is none.</summary>
        public static T LoadSingle<T>(string file, bool fullPath)
        {
            string path = fullPath ? file : Path.Combine(ApplicationDataPath, file);
            return File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : default(T);
        }

        /// <summary>Writes name.ext in the folder: a string as it is, anything else as JSON.</summary>
        public static void Save_New(string name, string folder, object content, string ext)
        {
            string text = content as string ?? JsonUtility.ToJson(content, true);
            File.WriteAllText(Path.Combine(Folder(folder), name + "." + ext), text);
        }

        /// <summary>Writes the text to a new file fileName.txt, numbered when one of that name exists.</summary>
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
    }
}
