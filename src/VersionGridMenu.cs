/*
 * Offers firmware for the revision currently selected in the grid. Each action first refreshes the
 * connection state through WebManager.UpdateInternetConnection. If there is no internet connection
 * or the server is offline, the matching error message replaces the buttons. Otherwise it shows
 * the buttons, lists every version as FirmwareVersionUI rows, or fetches the latest version and
 * passes it to the update manager. Server answers are parsed with JsonUtility into FirmwareAnswer,
 * and a parse failure yields null.
 */
using UnityEngine;
using UnityEngine.UI;
using static UpdateWebHelper;

public class VersionGridMenu : MonoBehaviour
{
    [SerializeField] private Button downloadLastVersionButton;
    [SerializeField] private Button showAllVersionButton;
    [SerializeField] private GameObject versionsList;

    [SerializeField] private GridComplectSpawner complectSpawner;
    [SerializeField] private FirmwareVersionUI firmwareUIPrefab;
    [SerializeField] private Transform spawnVersionContainer;
    [SerializeField] private GameObject internetErrorMessage, serverErrorMessage;
    [SerializeField] private UpdateFirmwareGridMenuManager UpdateFirmwareGridMenuManager;
    /// <summary>
    /// Called from the grid's revision setter with flag true whenever a revision is selected. Once
    /// online, it also hides the version list and both error messages.
    /// </summary>
    public void ShowButtons(bool flag)
    {
        WebManager.UpdateInternetConnection(() => 
        {
            if (!WebManager.haveInternetConnection)
            {
                MessageNoInternet();
                return;
            }
            if (!WebManager.dradelorServersOnline)
            {
                MessageNoServer();
                return;
            }

            downloadLastVersionButton.gameObject.SetActive(flag);
            showAllVersionButton.gameObject.SetActive(flag);
            versionsList.SetActive(false);
            internetErrorMessage.gameObject.SetActive(false);
            serverErrorMessage.gameObject.SetActive(false);

        }); 
    }


    /// <summary>
    /// Hides everything and shows only the internet error; any server error message that is already
    /// showing is left as it was.
    /// </summary>
    private void MessageNoInternet()
    {
        downloadLastVersionButton.gameObject.SetActive(false);
        showAllVersionButton.gameObject.SetActive(false);
        versionsList.SetActive(false);
        internetErrorMessage.gameObject.SetActive(true);
    }
    private void MessageNoServer()
    {
        downloadLastVersionButton.gameObject.SetActive(false);
        showAllVersionButton.gameObject.SetActive(false);
        versionsList.SetActive(false);
        serverErrorMessage.gameObject.SetActive(true);
    }
    public void ShowAllVersions()
    {
        // The list is shown and old rows are cleared before the asynchronous check, so stale rows
        // vanish at once.
        versionsList.SetActive(true);
        DeleteVersions();
        WebManager.UpdateInternetConnection(() =>
        {
            if (!WebManager.haveInternetConnection)
            {
                MessageNoInternet();
                return;
            }
            if (!WebManager.dradelorServersOnline)
            {
                MessageNoServer();
                return;
            }

            // The revision is read when the callback runs, not when the button is pressed.
            WebManager.GetAllVersions(complectSpawner.currentSelectedRevision, (string result) =>
            {
                FirmwareAnswer firmware = FromJson(result);
                if (firmware != null)
                {
                    SpawnVersions(firmware);
                }
                else
                {
                    Debug.LogError("What? Maybe problems with server!, I dunno, maybe post request is not valid");
                }
            });

        }); 
    }
    public void DownloadLastVersion()
    {
        versionsList.SetActive(false);
        WebManager.UpdateInternetConnection(() =>
        {
            if (!WebManager.haveInternetConnection)
            {
                MessageNoInternet();
                return;
            }
            if (!WebManager.dradelorServersOnline)
            {
                MessageNoServer();
                return;
            }
            WebManager.GetLastVersion(complectSpawner.currentSelectedRevision, (string result) =>
            {
                var firmware = FromJson(result);
                if (firmware != null)
                {
                    // Exactly one version starts the update flow. More than one is only logged,
                    // and zero does nothing.
                    if (firmware.versions.Length == 1)
                    {
                        UpdateFirmwareGridMenuManager.UpdateSelected(firmware.versions[0]);
                    }
                    else if (firmware.versions.Length > 1)
                    {
                        Debug.Log("Server send me more that 1 version, how it can be?");
                    }
                }
                else
                {
                    Debug.LogError("What? Maybe problems with server!, I dunno, maybe post request is not valid");
                }

            });

        });
    }

    private void SpawnVersions(FirmwareAnswer answ)
    {
        foreach (var i in answ.versions)
        {
            var firmware = Instantiate(firmwareUIPrefab, spawnVersionContainer);
            // onDescription is null, so a row's info button does nothing. Its download button goes
            // straight to UpdateSelected with that row's version.
            firmware.Init(i, null, UpdateFirmwareGridMenuManager.UpdateSelected);
        }
    }

    private void DeleteVersions()
    {
        CanvasGroupExtension.DestroyAllChildren(spawnVersionContainer);
    }









    /// <summary>
    /// JsonUtility throws on malformed JSON. The catch turns that into null, which callers log as a
    /// server problem.
    /// </summary>
    private FirmwareAnswer FromJson(string answer)
    {
        try
        {
            return JsonUtility.FromJson<FirmwareAnswer>(answer);
        }
        catch
        {
            return null;
        }
    }
}
