/*
 * Update menu for an additional device such as a control point, built on UpdateMenuConfigurator.
 * Set(ControlPoint) updates the header, runs the shared checks and shows the panel.
 * Set(AdditionalDevice) stores the device and stops when too many devices are connected or the
 * charge is low; otherwise it fills revision and version and hands over to AfterSet. Updates go
 * through FirmwareUpdater, and two seconds after any result the screen is unblocked and the device
 * deleted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpdateMenuAdditional : UpdateMenuConfigurator
{
    private AdditionalDevice device;

    [SerializeField] UpdateMenuAdditionalHeader header = null;

    /// <summary>
    /// Looked up with GetComponent on every access.
    /// </summary>
    private CanvasGroup canvasGroup { get => gameObject.GetComponent<CanvasGroup>(); }

    protected override void UpdateToLastVersion()
    {
        UpdateWebHelper.GetLastVersion(device, delegate (UpdateWebHelper.VersionFirmware msg)
        {
            if(msg != null)
            {
                UpdateToFirmware(msg);
            }
        });
    }

    public void Set(ControlPoint point)
    {
        header.Set(point);
        Set((AdditionalDevice)point);
        // The panel is shown even when Set returned early, so the device-count or low-battery
        // message becomes visible.
        canvasGroup.AlphaAndRaycastAndInteractiveToggle(true);
    }
    public void Hide()
    {
        canvasGroup.AlphaAndRaycastAndInteractiveToggle(false);
    }

    public void Set(AdditionalDevice device)
    {
        // The device is stored only after the count check passes, so a refused call keeps the
        // previous device.
        if (!CheckForMessages()) return;
        this.device = device;

        if (LowBattary()) return;

        revision.SetValue(this.device.REVISION);
        version.SetValue(this.device.VERSION);

        AfterSet();
    }

    protected override bool LowBattary()
    {
        base.LowBattary();
        // Example: a charge of 3 shows the low-battery message and returns true, while 4 shows the
        // buttons and returns false.
        if (device.charge <= 3)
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
        UpdateWebHelper.GetAllVersions(device, delegate (UpdateWebHelper.VersionFirmware[] msg)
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
        firmwareUpdater.UpdateDevice(device, firmware, updateLoadBar, CallbackOnUpdate);
    }

    protected override void CallbackOnUpdate(FirmwareUpdater.UpdateResult updateResult)
    {
        base.CallbackOnUpdate(updateResult);
        // The base call also starts UnblockAfterUpdate with the same two-second delay. Deletion
        // follows every result, failures included.
        StartCoroutine(UnblockAndDeleteAfterUpdate());
    }

    IEnumerator UnblockAndDeleteAfterUpdate()
    {
        yield return new WaitForSeconds(2f);
        BlockApplication(false);
        updateLoadBar.Hide();
        device.Delete();
    }
}
