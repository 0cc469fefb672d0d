/*
 * Downloads a firmware file and sends it to a device through the commander taken from Handler,
 * showing progress on an UpdateLoadBar and reporting the outcome through an UpdateResult callback.
 * The public UpdateDevice fetches the file, then dispatches by device type. Headbands and control
 * points share the generic path, while taggers use a path that goes through the tagger's current
 * band. Both paths validate and strip the file with Handler, handle Loading, Log, Completed and
 * other statuses, and gather Log messages into text that is saved to a file when the update ends.
 * Start must have run before an update so that commander is set.
 */
using UnityEngine;

public class FirmwareUpdater : MonoBehaviour
{
    public enum UpdateResult
    {
        DownloadFail,
        Completed,
        ErrorUpdate,
        FileNotValid,
        somethingWrong
    }
       
    private ICommander commander;

    private void Start()
    {
        // Assigned in Start, so an update requested before Start would find commander null.
        commander = Handler.instance.commander;
    }

    public void UpdateDevice(Device device, UpdateWebHelper.VersionFirmware versionFirmware, UpdateLoadBar loadBar, System.Action<UpdateResult> callback)
    {
        loadBar.SetMessage("Скачивание файла прошивки");
        WebManager.GetFile(versionFirmware.link, 
            delegate(byte[] data)
            {
                // On a failed download the callback fires before the error message is set, and no
                // device path runs.
                if(data == null)
                {
                    callback?.Invoke(UpdateResult.DownloadFail);
                    loadBar.SetMessage("Ошибка обновления!");
                    return;
                } else { loadBar.SetMessage("Считывание прошло успешно"); }

                if (isHeadband(device))
                {
                    UpdateDevice(device, data, loadBar, callback);
                } else if(isTagger(device))
                {
                    UpdateTagger((Tagger)device, data, loadBar, callback);
                } else if(device is ControlPoint)
                {
                    UpdateDevice(device, data, loadBar, callback);
                } else
                {
                    // Devices that are not headbands, taggers or control points get
                    // somethingWrong, and the bar message is left unchanged.
                    callback?.Invoke(UpdateResult.somethingWrong);
                }
            });
    }

    private bool isHeadband(Device device)
    {
        return device is HeadBand;
    }
    private bool isTagger(Device device)
    {
        return device is Tagger;
    }

    /// <summary>
    /// Shared path for headbands and control points; an invalid file stops here with FileNotValid
    /// before anything is sent to the device.
    /// </summary>
    private void UpdateDevice(Device device, byte[] data, UpdateLoadBar loadBar, System.Action<UpdateResult> callback)
    {
        if (!Handler.IsValidFirmware(data))
        {
            loadBar.SetMessage("Файл прошивки не подходит");
            callback?.Invoke(UpdateResult.FileNotValid);
            return;
        }
        byte[] rightData = Handler.FromValidFirmware(data);
        

        string UpdateLog = "";
        loadBar.SetMessage("Обновление ... ");
        commander.UpdateDevice(device, rightData, true, delegate (UpdateStatus status, string msg)
        {
            // Loading messages carry progress as text, which is parsed into a float for the bar
            // fill and not added to the log.
            if(status == UpdateStatus.Loading)
            {
                loadBar.Fill(float.Parse(msg));
                Debug.Log("Load status : " + msg);
                return;
            }

            // The caller's callback runs before the log file is written.
            if (status == UpdateStatus.Completed)
            {
                loadBar.Fill(1);
                loadBar.SetMessage("Обновление завершено");
                UpdateLog += "Обновление завершено\n";
                callback?.Invoke(UpdateResult.Completed);
                SaveUpdateLog(device, UpdateLog);
            } else if (status == UpdateStatus.Log)
            {
                UpdateLog += msg + "\n";
            } else
            {
                // Any status other than Loading, Completed or Log is treated as a failure, and the
                // log is still saved.
                loadBar.SetMessage("Ошибка при обновлении");
                callback?.Invoke(UpdateResult.ErrorUpdate);
                UpdateLog += "Ошибка при обновлении\n";
                SaveUpdateLog(device, UpdateLog);
            }
        });
    }

    private void UpdateTagger(Tagger tag, byte[] data, UpdateLoadBar loadBar, System.Action<UpdateResult> callback)
    {
        if (!Handler.IsValidFirmware(data))
        {
            loadBar.SetMessage("Файл прошивки не подходит");
            callback?.Invoke(UpdateResult.FileNotValid);
            return;
        }
        byte[] rightData = Handler.FromValidFirmware(data);

        string UpdateLog = "";
        loadBar.SetMessage("Обновление ... ");
        // The tagger update is sent together with its currentBand, and the log is saved under that
        // band's UID with the tagger's UID appended.
        commander.UpdateTagger(tag.currentBand, tag, rightData, delegate (UpdateStatus status, string msg)
        {
            if (status == UpdateStatus.Loading)
            {
                loadBar.Fill(float.Parse(msg));
                Debug.Log("Load status : " + msg);
                return;
            }

            if (status == UpdateStatus.Completed)
            {
                loadBar.Fill(1);
                loadBar.SetMessage("Обновление завершено");
                UpdateLog += "Обновление завершено\n";
                callback?.Invoke(UpdateResult.Completed);
                SaveUpdateLog(tag.currentBand, UpdateLog, tag);
            }
            else if (status == UpdateStatus.Log)
            {
                UpdateLog += msg + "\n";
            }
            else
            {
                loadBar.SetMessage("Ошибка при обновлении");
                callback?.Invoke(UpdateResult.ErrorUpdate);
                UpdateLog += "Ошибка при обновлении\n";
                SaveUpdateLog(tag.currentBand, UpdateLog, tag);
            }
        });
    }

    /// <summary>
    /// Example: for a tagger the name is the band UID8X, a space, the tagger UID8X, two spaces, the
    /// timestamp, then ".txt". The "G" date format can contain ':' and '/', so both are replaced
    /// with '-' to make a usable file name.
    /// </summary>
    private void SaveUpdateLog(Device device, string logData, Device tagger = null)
    {
        string lognName = device.UID8X;
        if(tagger != null)
        {
            lognName += " " + tagger.UID8X + " ";
        }
        lognName += " " + System.DateTime.Now.ToString("G").Replace(':', '-').Replace('/', '-');

        Saver.Saver.SaveUpdateLog(logData, lognName + ".txt");
    }
}
