/*
 * Drives one row of the firmware version list. Init stores the version, shades the row by its
 * position, shows its id and wires the two buttons to callbacks that receive the stored version.
 * OnDestroy removes the button listeners and drops the callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FirmwareVersionUI : MonoBehaviour
{
    [SerializeField] private Color evenColor, oddColor;
    private Color defaultColor;
    [SerializeField] private Image background;



    [SerializeField] private ConstantValueParameter versionID;

    [HideInInspector] public UpdateWebHelper.VersionFirmware currentFirmware;
    [SerializeField] public Button DownloadButton;
    [SerializeField] public Button CheckInfoButton;

    private Action<UpdateWebHelper.VersionFirmware> onDescription;
    private Action<UpdateWebHelper.VersionFirmware> onUpdateLast;

    public void Init(UpdateWebHelper.VersionFirmware firmware,System.Action<UpdateWebHelper.VersionFirmware> onDescription, System.Action<UpdateWebHelper.VersionFirmware> onUpdateLast)
    {
        currentFirmware = firmware;

        // Even sibling index gives evenColor and odd gives oddColor, so index 0 is even and index
        // 1 is odd, which stripes the list.
        int currentChildIndex = this.transform.GetSiblingIndex();
        background.color = (this.transform.GetSiblingIndex()  % 2 == 0) ? evenColor: oddColor;

        versionID.SetValue(currentFirmware.id_version);
        DownloadButton.onClick.AddListener(Download);
        CheckInfoButton.onClick.AddListener(CheckInfo);

        // The handlers are added with +=, so a second Init stacks on top of the first. A null
        // argument leaves the callback null, and the matching button then does nothing, because of
        // the ?. in Download and CheckInfo.
        this.onDescription += onDescription;
        this.onUpdateLast += onUpdateLast;
    }
    private void OnDestroy()
    {
        DownloadButton.onClick.RemoveAllListeners();
        CheckInfoButton.onClick.RemoveAllListeners();

        onDescription = null;
        onUpdateLast = null;

    }



    private void Download()
    {
        onUpdateLast?.Invoke(currentFirmware);
    }

    private void CheckInfo()
    {
        onDescription?.Invoke(currentFirmware);
    }
}
