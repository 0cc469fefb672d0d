/*
 * Runs firmware updates on the devices selected in the grid. UpdateSelected enters update mode: it
 * sets the static isUpdating, switches MenuPanelSwitcher, shows the blocking background and the
 * start and cancel buttons, and locks the version menu. It then arms the start button with the
 * chosen firmware. Pressing start prefers selected headbands, then selected taggers. It downloads
 * the firmware file and flashes the devices one at a time while driving each card's progress bar.
 * afterUpdate then waits 5 s, hides the bars, leaves update mode and deselects everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdateFirmwareGridMenuManager : MonoBehaviour
{
    [SerializeField] private VersionGridMenu versionGridMenu;
    [SerializeField] private CanvasGroup versionGridMenuCanvas;
    [SerializeField] private GridComplectSpawner complectSpawner;
    [SerializeField] private GameObject blockBackground;
    [SerializeField] private Button startUpdateButton, cancelUpdateButton;
    public static bool isUpdating = false;
    [SerializeField] private HeadbandHandler headbandHandler;
    void Start()
    {
        // Cancelling leaves update mode. UpdateBackground(false) also strips the start button's
        // listeners, so the armed firmware is dropped.
        cancelUpdateButton.onClick.AddListener(() => { isUpdating = false; UpdateBackground(false); });

        startUpdateButton.gameObject.SetActive(false);
        cancelUpdateButton.gameObject.SetActive(false);
    }
    public void UpdateSelected(UpdateWebHelper.VersionFirmware firmware)
    {
        isUpdating = true;
        // Must come before AddListener: UpdateBackground removes every start button listener, so
        // adding first would erase the new one.
        UpdateBackground(true);
        startUpdateButton.onClick.AddListener(delegate
        {
            // The listener removes itself on first use, so one press starts exactly one update
            // run.
            startUpdateButton.onClick.RemoveAllListeners();
            startUpdateButton.gameObject.SetActive(false);
            cancelUpdateButton.gameObject.SetActive(false);

            //Проверка на то , какой тип выбрали
            List<HeadBand> bands = complectSpawner.GetSelectedBands();
            // GetSelectedBands returns null when no headband is selected, so a non-null list has
            // at least one entry. Headbands win if both kinds convert.
            if (bands != null)
            {
                UpdateSelectedHeadbands(bands, firmware);
                return;
            }

            List<Tagger> tags = complectSpawner.GetSelectedTags();
            if (tags != null)
            {
                UpdateSelectedTaggers(tags, firmware);
                return;
            }
            // Neither kind of device is selected: isUpdating is cleared and an error is logged.
            isUpdating = false;
            Debug.LogError("What? Where is selected Devices?");
        });
    }

    private void UpdateBackground(bool flag)
    {


        //менять фон
        MenuPanelSwitcher.UpdateFirmware(flag);

        blockBackground.SetActive(flag);

        //кнопки
        startUpdateButton.gameObject.SetActive(flag);
        // Clears any start listener armed by an earlier UpdateSelected, on both entering and
        // leaving update mode.
        startUpdateButton.onClick.RemoveAllListeners();
        cancelUpdateButton.gameObject.SetActive(flag);

        //блочим меню
        versionGridMenuCanvas.AlphaAndRaycastAndInteractiveToggle(!flag);
    }




    private void UpdateSelectedHeadbands(List<HeadBand> bands, UpdateWebHelper.VersionFirmware firmware)
    {

        WebManager.GetFile(firmware.link, (byte[] data) =>
        {
            // State shared by the progress callbacks: the last percent shown and the position in
            // bands. bands[0] is safe because the list is never empty here.
            float curPercent = 0;
            int curIndex = 0;
            GridComplectBand currentbandComplect = complectSpawner.GetBandComplect(bands[curIndex]);
            currentbandComplect.StartFirmwareUpdate();
            headbandHandler.UpdateHeadbands(bands.ToArray(), data, (float perc, int index, UpdateStatus status) =>
            {
                Debug.Log($"Percent = {perc} Index = {index} Status = {status}");
                switch (status)
                {
                    case UpdateStatus.Loading:
                        {
                            // Throttles redraws: after showing 0.2, a report of 0.205 is skipped
                            // (the difference is 0.005) and 0.215 is shown.
                            if (perc - curPercent > 0.01)
                            {
                                curPercent = perc;
                                currentbandComplect.FirmwareUpdateStatus(curPercent);
                            }
                            break;
                        }
                    case UpdateStatus.Completed:
                        {
                            curPercent = 0;
                            currentbandComplect.StopFirmwareUpdate(status);
                            // Completed and Error both close the current card and start the next
                            // one. The next card comes from the index the handler reports plus
                            // one, so one failed headband does not stop the rest.
                            curIndex = ++index;
                            if (curIndex < bands.Count)
                            {
                                currentbandComplect = complectSpawner.GetBandComplect(bands[curIndex]);
                                currentbandComplect.StartFirmwareUpdate();
                            }
                            break;
                        }
                    case UpdateStatus.Error:
                        {
                            curPercent = 0;
                            currentbandComplect.StopFirmwareUpdate(status);
                            curIndex = ++index;
                            if (curIndex < bands.Count)
                            {
                                currentbandComplect = complectSpawner.GetBandComplect(bands[curIndex]);
                                currentbandComplect.StartFirmwareUpdate();
                            }
                            break;
                        }
                    // Only this status ends the run, through afterUpdate.
                    case UpdateStatus.CompletedAll:
                        {
                            StartCoroutine(afterUpdate());
                            curPercent = 0;
                            break;
                        }
                }
            });
        });
    }

    private void UpdateSelectedTaggers(List<Tagger> tags, UpdateWebHelper.VersionFirmware firmware)
    {
        WebManager.GetFile(firmware.link, (byte[] data) =>
        {
            // An invalid file goes straight to afterUpdate, so the UI still leaves update mode; no
            // tagger is touched.
            if (!Handler.IsValidFirmware(data))
            {
                StartCoroutine(afterUpdate());
                return;
            }
            UpdateTaggers(tags, 0, Handler.FromValidFirmware(data));
        });
    }

    /// <summary>
    /// Taggers are flashed in sequence, as the headbands are; one that errors still moves on to the
    /// next.
    /// </summary>
    private void UpdateTaggers(List<Tagger> tags, int index, byte[] file)
    {
        // Recursion ends once every tagger has been handled; each next call is made from the
        // previous tagger's final callback.
        if (index == tags.Count)
        {
            StartCoroutine(afterUpdate());
            return;
        }
        GridComplectTager tagComplect = complectSpawner.GetGridComplectband(tags[index]);
        tagComplect.StartFirmwareUpdate();
        Handler.instance.commander.UpdateTagger(tags[index].currentBand, tags[index], file, (UpdateStatus status, string msg) =>
        {
            if (status == UpdateStatus.Loading)
            {
                // Loading messages carry the percent as text, parsed with float.Parse under the
                // current culture.
                tagComplect.FirmwareUpdateStatus(float.Parse(msg));
                return;
            }
            if (status == UpdateStatus.Log)
            {
                return;
            }
            // Any status other than Loading or Log ends this tagger. The tile's bar gets its final
            // colour and its version is read again before moving on.
            tagComplect.StopFirmwareUpdate(status);
            tagComplect.ReadVersion();
            UpdateTaggers(tags, index + 1, file);
        });
    }

    private IEnumerator afterUpdate()
    {
        // The 5 s pause keeps the final bar colours visible before AfterUpdate hides them.
        yield return new WaitForSeconds(5f);
        complectSpawner.AfterUpdate();
        UpdateBackground(false);
        // Deselects every selected card; their callbacks empty Selected and reset the revision to
        // -1.
        complectSpawner.SelectAll(false);
        isUpdating = false;
    }
}
