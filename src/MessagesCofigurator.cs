/*
 * Shows one status message at a time in each of two groups of GameObjects. The messages list is
 * parallel to both block lists: index i in messages names the block at index i in each list. Both
 * block lists therefore need at least as many entries as messages. Start hides everything.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagesCofigurator : MonoBehaviour
{
    public enum MessageBlock
    {
        OK,
        RadiobaseNotFound,
        DevicesNotFound,
        AllDevicesDisabled,
        RadiobseFail,
    }

    [SerializeField] private List<GameObject> messageBlocksDevice;
    [SerializeField] private List<GameObject> messageBlockAdditional;

    [SerializeField] private List<MessageBlock> messages;

    private void Start()
    {
        HideAll();
    }

    private void HideAll()
    {
        HideAllDevicesMessage();
        HideAllAdditionalMessage();
    }

    private void HideAllDevicesMessage()
    {
        foreach(GameObject block in messageBlocksDevice)
        {
            block.SetActive(false);
        }
    }

    private void HideAllAdditionalMessage()
    {
        foreach (GameObject block in messageBlockAdditional)
        {
            block.SetActive(false);
        }
    }

    /// <summary>
    /// Every index whose entry equals m is activated, so a duplicated enum value shows several
    /// blocks. A value that is not in the list leaves the whole group hidden.
    /// </summary>
    public void ShowDeviceMessage(MessageBlock m)
    {
        HideAllDevicesMessage();
        for(int i = 0; i < messages.Count; i++)
        {
            if(messages[i] == m)
            {
                messageBlocksDevice[i].SetActive(true);
            }
        }
    }

    public void ShowAdditionalMessage(MessageBlock m)
    {
        HideAllAdditionalMessage();

        for(int i = 0; i < messages.Count; i++)
        {
            if (messages[i] == m)
            {
                messageBlockAdditional[i].SetActive(true);
            }
        }
    }
}
