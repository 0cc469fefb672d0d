/*
 * Update menu for one headband, built on UpdateMenuConfigurator. Set runs the device-count check,
 * stores the band, stops on low charge, then shows revision and version and calls AfterSet. UnSet
 * clears the band and shows the select-only-one message. Version requests and updates use the
 * stored band, and after any update result the band is deleted once the two-second wait ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpdateMenuHeadband : UpdateMenuConfigurator
{
    private HeadBand currentBand;

    protected override void UpdateToLastVersion()
    {
        UpdateWebHelper.GetLastVersion(currentBand, delegate (UpdateWebHelper.VersionFirmware msg)
        {
            if (msg != null)
            {
                UpdateToFirmware(msg);
            }
        });
    }

    public void Set(HeadBand band)
    {
        if (!CheckForMessages()) return;
        currentBand = band;

        if (LowBattary()) return;

        revision.SetValue(band.REVISION);
        version.SetValue(band.VERSION);

        AfterSet();
    }

    protected override void CheckConnection(WebSender.ConnectionResult result)
    {
        // Connection results are ignored while no band is set, so a result that arrives after
        // UnSet cannot reveal the buttons over the select-only-one message.
        if (currentBand == null)
        {
            return;
        }
        base.CheckConnection(result);
    }

    public void UnSet()
    {
        HideAllContainers();
        HideAllMessages();
        currentBand = null;
        messageSelectOnlyOne.SetActive(true);
    }

    protected override bool LowBattary()
    {
        base.LowBattary();
        // A charge of 3 or lower counts as low, 0 included.
        if (currentBand.charge <= 3)
        {
            HideAllContainers();
            messageLowBattery.SetActive(true);
            return true;
        } else
        {
            buttonsContainerGO.SetActive(true);
            return false;
        }
    }


    protected override void LoadVersions()
    {
        UpdateWebHelper.GetAllVersions(currentBand, delegate (UpdateWebHelper.VersionFirmware[] msg)
        {
            if (msg != null)
            {
                SpawnVersions(msg);
            }
        });
    }


    protected override void UpdateToFirmware(UpdateWebHelper.VersionFirmware firmware)
    {
        base.UpdateToFirmware(firmware);
        firmwareUpdater.UpdateDevice(currentBand, firmware, updateLoadBar, CallbackOnUpdate);
    }

    protected override void CallbackOnUpdate(FirmwareUpdater.UpdateResult updateResult)
    {
        base.CallbackOnUpdate(updateResult);
        // Runs alongside the base unblock coroutine, and deletion happens on failure as well as on
        // success.
        StartCoroutine(UnblockAndDeleteAfterUpdate());
    }

    IEnumerator UnblockAndDeleteAfterUpdate()
    {
        yield return new WaitForSeconds(2f);
        BlockApplication(false);
        updateLoadBar.Hide();
        currentBand.Delete();
    }
}
