/*
 * Shared base for the firmware update menus. A subclass's Set calls CheckForMessages, stores its
 * device, checks the battery through an overridden LowBattary, fills revision and version, and
 * ends with AfterSet. AfterSet resets the panels and checks the connection, so the buttons appear
 * only when online. The buttons lead either to UpdateToLastVersion or to PickVersion, which loads
 * versions that SpawnVersions turns into rows, and each row can show the firmware comment or start
 * UpdateToFirmware. UpdateToFirmware blocks the application and shows the load bar, and
 * CallbackOnUpdate unblocks it two seconds after the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdateMenuConfigurator : MonoBehaviour
{
    [Header("Info Parameters")]

    [SerializeField] protected ConstantValueParameter revision = null;
    [SerializeField] protected ConstantValueParameter version = null;

    [Header("GameObject containers")]

    [SerializeField] protected GameObject buttonsContainerGO = null;
    [SerializeField] protected GameObject versionsScrollGO = null;
    [SerializeField] protected GameObject infoContainerGO = null;

    [Header("Buttons to show and load Versions")]

    [SerializeField] protected Button updateLastButton = null;
    [SerializeField] protected Button pickVersionButton = null;

    [Header("Version spawner container")]

    [SerializeField] protected Transform versionContainer = null;

    [Header("Version prefab")]

    [SerializeField] protected FirmwareVersionUI firmwareVersionUIPrefab = null;

    [Header("Update Load Bar")]

    [SerializeField] protected UpdateLoadBar updateLoadBar = null;

    [Header("Messages")]

    [SerializeField] protected GameObject messageNoInternet = null;
    [SerializeField] protected GameObject messageDRADELORServersCrashed = null;
    [SerializeField] protected GameObject messageLowBattery = null;
    [SerializeField] protected GameObject messageSelectOnlyOne = null;
    [SerializeField] protected GameObject messageToMuchDevices = null;

    [Header("Firmware information")]

    [SerializeField] protected UpdateMenuFirmwareInfo updateMenuFirmwareInfo = null;

    [Header("Updater")]

    [SerializeField] protected FirmwareUpdater firmwareUpdater = null;

    [Header("Block Application objects")]

    [SerializeField] protected GameObject blockContainer = null;


    /// <summary>
    /// Clears any version rows already in the container when the scene starts.
    /// </summary>
    protected void Start()
    {
        updateLastButton.onClick.AddListener(UpdateToLastVersion);
        pickVersionButton.onClick.AddListener(PickVersion);

        // Only HideExit on the info panel raises onHide, so leaving the comment view reopens the
        // version list, while the Hide calls made here do not.
        updateMenuFirmwareInfo.onHide += OnHideFirmwareInfo;

        versionContainer.DestroyAllChildren();
    }

    protected void OnHideFirmwareInfo()
    {
        versionsScrollGO.gameObject.SetActive(true);
    }

    /// <summary>
    /// Empty in the base class; subclasses request the latest version for their own device.
    /// </summary>
    protected virtual void UpdateToLastVersion()
    {
       
    }

    protected void AfterSet()
    {
        infoContainerGO.SetActive(true);
        versionsScrollGO.SetActive(false);
        updateLoadBar.Hide();
        updateMenuFirmwareInfo.Hide();

        CheckInternet();
    }

    protected void PickVersion()
    {
        buttonsContainerGO.SetActive(false);
        versionsScrollGO.SetActive(true);
        LoadVersions();
    }

    protected void CheckInfo(UpdateWebHelper.VersionFirmware firmware)
    {
        updateMenuFirmwareInfo.Show(firmware.comment);
        versionsScrollGO.SetActive(false);
    }

    protected void CheckInternet()
    {
        // The current connection state is applied at once, and CheckConnection is also passed to
        // WebManager.UpdateInternetConnection for later results.
        CheckConnection(WebManager.Connection);
        WebManager.UpdateInternetConnection(CheckConnection);
    }

    protected virtual void CheckConnection(WebSender.ConnectionResult result)
    {
        HideAllMessages();
        // Buttons start hidden and are shown only on success. LostInternet shows the no-internet
        // message, and any other result shows the server-failure message.
        buttonsContainerGO.SetActive(false);
        if(result == WebSender.ConnectionResult.success)
        {
            buttonsContainerGO.SetActive(true);
        } else if(result == WebSender.ConnectionResult.LostInternet)
        {
            HideAllContainers();
            messageNoInternet.SetActive(true);
        } else
        {
            HideAllContainers();
            messageDRADELORServersCrashed.SetActive(true);
        }
    }

    protected virtual void CallbackOnUpdate(FirmwareUpdater.UpdateResult updateResult)
    {
        StartCoroutine(UnblockAfterUpdate());
    }

    protected virtual void UpdateToFirmware(UpdateWebHelper.VersionFirmware firmware)
    {
        BlockApplication(true);
        updateLoadBar.Show();
    }

    /// <summary>
    /// The base version only clears messages and returns true; subclasses call it first and then
    /// return their own answer.
    /// </summary>
    protected virtual bool LowBattary()
    {
        HideAllMessages();
        return true;
    }

    protected bool CheckForMessages()
    {
        HideAllMessages();

        // Example: five headbands or three selected taggers hide every container, show the
        // too-many-devices message and return false, while four and two still pass.
        if (HeadbandsAdder.instance.allHeadBands.Count > 4 || TaggerAdder.instance.SelectedBandsTaggers.Count > 2)
        {
            HideAllContainers();
            messageToMuchDevices.SetActive(true);
            return false;
        }
        return true;
    }

    protected virtual void LoadVersions()
    {

    }

    protected void SpawnVersions(UpdateWebHelper.VersionFirmware[] versions)
    {
        // Old rows are destroyed first, so repeated requests don't stack lists.
        versionContainer.DestroyAllChildren();

        for(int i = 0; i < versions.Length; i++)
        {
            FirmwareVersionUI version = Instantiate(firmwareVersionUIPrefab, versionContainer);
            // Each row gets CheckInfo to show its comment and UpdateToFirmware to start the
            // update, which resolves to the subclass override.
            version.Init(versions[i], CheckInfo, UpdateToFirmware);
        }
    }

    protected void HideAllMessages()
    {
        messageNoInternet.SetActive(false);
        messageDRADELORServersCrashed.SetActive(false);
        messageLowBattery.SetActive(false);
        messageSelectOnlyOne.SetActive(false);
        messageToMuchDevices.SetActive(false);
    }

    protected void HideAllContainers()
    {
        buttonsContainerGO.SetActive(false);
        versionsScrollGO.SetActive(false);
        infoContainerGO.SetActive(false);
        updateLoadBar.Hide();
        updateMenuFirmwareInfo.Hide();
    }

    /// <summary>
    /// Toggles the blocking overlay and passes the same flag to MenuPanelSwitcher.
    /// </summary>
    protected void BlockApplication(bool flag)
    {
        blockContainer.SetActive(flag);
        MenuPanelSwitcher.UpdateFirmware(flag);
    }

    /// <summary>
    /// The bar and overlay stay up for two seconds after the result, so the final message remains
    /// on screen before both are removed.
    /// </summary>
    IEnumerator UnblockAfterUpdate()
    {
        yield return new WaitForSeconds(2f);
        BlockApplication(false);
        updateLoadBar.Hide();
    }
}
