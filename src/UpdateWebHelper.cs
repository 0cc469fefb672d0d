/*
 * Static helpers that look up firmware versions for a device's revision on the server and parse
 * the JSON answer into the serializable classes here. GetLastVersion passes on the first version
 * in the answer, and GetAllVersions passes the whole array. Both hand null to the caller when the
 * revision is -1, when no response text arrives, or when the version list is empty. Only the
 * empty-list case also raises an error notification.
 */
using System;
using UnityEngine;

public class UpdateWebHelper : MonoBehaviour
{
    /// <summary>
    /// Field names must match the JSON keys, because JsonUtility maps fields by name.
    /// </summary>
    [System.Serializable]
    public class FirmwareAnswer
    {
        public VersionFirmware[] versions;
        public RevisionFirmware[] revisions;
    }
    [System.Serializable]
    public class VersionFirmware
    {
        public string id_revision;
        public string id_version;
        public string dateadd;
        public string comment;
        public string link;
    }

    [System.Serializable]
    public class RevisionFirmware
    {
        public string id_revision;
        public string dateadd;
        public string comment;
    }


    /// <summary>
    /// Returns REVISION for headbands and taggers; any other device type raises an error
    /// notification and yields -1.
    /// </summary>
    private static int GetRevision(Device dev)
    {
        if (dev is HeadBand)
        {
            return ((HeadBand)dev).REVISION;
        } else if(dev is Tagger)
        {
            return ((Tagger)dev).REVISION;
        }
        NotificationManager.CreateNotification(NotificationsUI.NotificationType.error,
                                                                    "Ошибка",
                                                                    NotificationManager.NotificationTranslation.GetTranslation(3));
        
        return -1;
    }

    public static void GetLastVersion(Device dev, Action<VersionFirmware> callback)
    {
        // Reads the device's own REVISION; -1 stops before any request is sent.
        int revision = dev.REVISION;

        if(revision == -1)
        {
            callback?.Invoke(null);
            return;
        }

        WebManager.GetLastVersion(revision, delegate (string msg)
        {
            if (msg != null)
            {
                FirmwareAnswer ans = JsonUtility.FromJson<FirmwareAnswer>(msg);
                // The answer's first entry is taken as the latest version.
                if (ans.versions.Length > 0)
                {
                    callback?.Invoke(ans.versions[0]);
                }
                else
                {
                    NotificationManager.CreateNotification(NotificationsUI.NotificationType.error,
                                                                    "Ошибка",
                                                                    NotificationManager.NotificationTranslation.GetTranslation(4));
                    callback?.Invoke(null);
                }
            }
            else
            {
                // A null response produces no notification here, only the null callback.
                callback?.Invoke(null);
            }
        });
    }

    public static void GetAllVersions(Device dev, Action<VersionFirmware[]> callback)
    {
        int revision = dev.REVISION;

        if (revision == -1)
        {
            callback?.Invoke(null);
            return;
        }

        WebManager.GetAllVersions(revision, delegate (string msg)
        {
            if (msg != null)
            {
                FirmwareAnswer ans = JsonUtility.FromJson<FirmwareAnswer>(msg);
                if (ans.versions.Length > 0)
                {
                    // The array is passed on as received, and the version menus spawn one row per
                    // entry.
                    callback?.Invoke(ans.versions);
                }
                else
                {
                    NotificationManager.CreateNotification(NotificationsUI.NotificationType.error,
                                                                    "Ошибка",
                                                                    NotificationManager.NotificationTranslation.GetTranslation(4));
                    callback?.Invoke(null);
                }
            }
            else
            {
                callback?.Invoke(null);
            }
        });
    }
}
