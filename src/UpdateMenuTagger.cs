/*
 * Update menu for one tagger, built on UpdateMenuConfigurator. Unlike the other menus, Set does
 * not check the battery; the check runs in CheckConnection, so every connection result first
 * re-evaluates the charge. Updates go through FirmwareUpdater, which routes them via the tagger's
 * current band. The base two-second unblock follows without deleting the tagger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateMenuTagger : UpdateMenuConfigurator
{
    private Tagger currentTag;

    protected override void UpdateToLastVersion()
    {
        UpdateWebHelper.GetLastVersion(currentTag, delegate (UpdateWebHelper.VersionFirmware msg)
        {
            if (msg != null)
            {
                UpdateToFirmware(msg);
            }
        });
    }

    #region Update Functions
    public void Set(Tagger tag)
    {
        if (!CheckForMessages()) return;
        currentTag = tag;

        revision.SetValue(tag.REVISION);
        version.SetValue(tag.VERSION);

        AfterSet();
    }

    public void UnSet()
    {
        HideAllContainers();
        HideAllMessages();
        currentTag = null;
        messageSelectOnlyOne.SetActive(true);
    }
    #endregion
    protected override void CheckConnection(WebSender.ConnectionResult result)
    {
        // With no tagger set the result is dropped. On low charge the battery message stays and
        // the base method never runs; otherwise LowBattary has already shown the buttons, and the
        // base method hides and re-shows them by result.
        if (currentTag == null || LowBattary()) return;
        base.CheckConnection(result);
    }

    protected override bool LowBattary()
    {
        base.LowBattary();
        // A charge of 0 is not treated as low, so only 1 to 3 blocks the update.
        if (currentTag.charge != 0 && currentTag.charge <= 3)
        {
            HideAllContainers();
            messageLowBattery.SetActive(true);
            return true;
        }
        else
        {
            buttonsContainerGO.SetActive(true);
            return false;
        }
    }


    protected override void LoadVersions()
    {
        UpdateWebHelper.GetAllVersions(currentTag, delegate (UpdateWebHelper.VersionFirmware[] msg)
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
        firmwareUpdater.UpdateDevice(currentTag, firmware, updateLoadBar, CallbackOnUpdate);
    }
}
