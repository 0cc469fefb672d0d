/*
 * Persists each additional device's display name as a JSON file named after the device's UID8X,
 * inside customize/additionalNames under Application.dataPath. SaveName writes the uid and the
 * name. LoadName finds the matching file, checks the stored uid against the device, and only then
 * overwrites device.Name.
 */
using System.IO;
using UnityEngine;

namespace Saver
{
    public class AdditionalNameSaver
    {
        [System.Serializable]
        public class AdditionalName
        {
            public uint uid;
            public string name;

            public AdditionalName(uint uid, string name)
            {
                this.uid = uid;
                this.name = name;
            }
        }

        private static string pathFolder = "additionalNames";
        private static string PathFolder
        {
            get
            {
                // Rebuilt from Application.dataPath on each access.
                return Path.Combine(Application.dataPath, "customize", pathFolder);
            }
        }

        public static void SaveName(AdditionalDevice device)
        {
            AdditionalName additionalName = new AdditionalName(device.uid, device.Name);
            // The file name carries the identifier that LoadName matches to find this record.
            Saver.Save<AdditionalName>(device.UID8X + ".json", PathFolder, additionalName);
        }

        public static void LoadName(AdditionalDevice device)
        {
            // No folder means nothing was saved yet, so the device keeps its current name.
            if (!Directory.Exists(PathFolder))
            {
                return;
            }

            string[] files = Directory.GetFiles(PathFolder);
            if (files != null)
            {
                // Only a file with the .json extension and a stem exactly equal to UID8X is read;
                // other files in the folder are skipped.
                foreach (var file in files)
                {
                    //если нашли файл с таким идентификатором, значит он наш
                    //сохраненный, и значит мы загружаем в него имя девайса
                    if (Path.GetExtension(file) == ".json" && Path.GetFileNameWithoutExtension(file) == device.UID8X)
                    {
                        AdditionalName additionalName = Saver.LoadSingle<AdditionalName>(file, true);

                        //дополнительная проверка, что имена сошлись
                        if (additionalName != null && additionalName.uid == device.uid)
                        {
                            device.Name = additionalName.name;
                        }

                        // Returns after the first matching file even if its uid did not match,
                        // leaving the device name unchanged in that case.
                        return;
                    }
                }
            }
        }
    }
}
