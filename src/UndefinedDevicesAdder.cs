/*
 * Lists devices of unrecognized type, one UndefinedDeviceUI card per device, keeping allDevices
 * and allUndefinedDeviceUI side by side. AddUndefinedDevice ignores a device whose uid is already
 * listed. A toggle button slides the undefined-device scroll into view while pushing the headband
 * scroll up by its own height, or reverses both. AdaptiveCanvasScaler's AdaptiveFirstScreen event
 * snaps both back to the hidden layout at once.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UndefinedDeviceUI : MonoBehaviour
{
    [SerializeField] private Text uidText;
    public Device device;
    /// <summary>
    /// Returns itself, so creating and registering a card fit in one expression in
    /// AddUndefinedDevice.
    /// </summary>
    public UndefinedDeviceUI Init(Device dev)
    {
        uidText.text = dev.UID8X;
        device = dev;
        return this;
    }
}
public class UndefinedDevicesAdder : MonoBehaviour
{
    [SerializeField] private Transform deviceContainer;
    [SerializeField] private UndefinedDeviceUI prefabDevice;

    [HideInInspector] public List<UndefinedDeviceUI> allUndefinedDeviceUI = new List<UndefinedDeviceUI>();
    [HideInInspector] public List<Device> allDevices = new List<Device>();
    [SerializeField] private RectTransform scrollWithUndefined;
    [SerializeField] private RectTransform scrollWithHeadbands;
    [SerializeField] private Button showContainerButton;
    /// <summary>
    /// false means the undefined list is hidden, so the first click shows it.
    /// </summary>
    private bool _showToggle;


    private void Start()
    {
        showContainerButton.onClick.AddListener(() =>
        {
            if (_showToggle)
            {
                HideContainer();
            }
            else
            {
                ShowContainer();
            }

            _showToggle = !_showToggle;
        });

        AdaptiveCanvasScaler.AdaptiveFirstScreen += SyncAdapriveContainers;
    }

    /// <summary>
    /// Добавить неопределенное устройство
    /// </summary>
    /// <param name="dev">Устройство</param>
    public void AddUndefinedDevice(Device dev)
    {
        if (AlreadyHave(dev)) { return; }
        allDevices.Add(dev);
        var _dev = Instantiate(prefabDevice, deviceContainer);
        allUndefinedDeviceUI.Add(_dev.Init(dev));
    }

    /// <summary>
    /// Есть ли такое устройство
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    public bool AlreadyHave(Device device)
    {
        foreach (var d in allDevices)
        {
            // Duplicates are found by uid, not by reference, so a new Device object with a known
            // uid is rejected.
            if (d.uid == device.uid) { return true; }
        }
        return false;
    }
    #region Действия

    /// <summary>
    /// Удалить всё
    /// </summary>
    public void DeleteAll()
    {
        // Empties the data list, destroys every card, then empties the card list.
        allDevices.Clear();
        foreach (var i in allUndefinedDeviceUI)
        {
            Destroy(i.gameObject);
        }

        allUndefinedDeviceUI.Clear();
    }

    /// <summary>
    /// Удалить одного по устройству
    /// </summary>
    /// <param name="dev"></param>
    public void DeleteOne(Device dev)
    {
        // Removes the device by reference and destroys each card whose device field is that same
        // object.
        allDevices.Remove(dev);
        for (int i = 0; i < allUndefinedDeviceUI.Count; i++)
        {
            if (allUndefinedDeviceUI[i].device == dev)
            {
                Destroy(allUndefinedDeviceUI[i].gameObject);
                allUndefinedDeviceUI.RemoveAt(i);
            }
        }
    }
    #endregion
    #region Анимации

    /// <summary>
    /// Показать
    /// </summary>
    private void ShowContainer()
    {
        // The undefined list moves to local y 0 and the headband list rises by its own height. For
        // example, a 400-unit-tall rect moves to y 400. The button rotates to 180 degrees around
        // z, all over half a second.
        scrollWithUndefined.DOLocalMoveY(0f, 0.5f);
        scrollWithHeadbands.DOLocalMoveY(scrollWithHeadbands.rect.height, 0.5f);
        showContainerButton.transform.DORotate(new Vector3(0f, 0, 180f), 0.5f);
    }

    /// <summary>
    /// Скрыть
    /// </summary>
    private void HideContainer()
    {
        // The reverse: headbands return to y 0, the undefined list drops by its own height, and
        // the button turns back to 0 degrees.
        scrollWithHeadbands.DOLocalMoveY(0f, 0.5f);
        scrollWithUndefined.DOLocalMoveY(-scrollWithUndefined.rect.height, 0.5f);
        showContainerButton.transform.DORotate(new Vector3(0f, 0, 0f), 0.5f);
    }
    /// <summary>
    /// Синхронизация адаптива
    /// </summary>
    private void SyncAdapriveContainers()
    {
        // Zero-duration tweens apply the hidden layout at once instead of animating it.
        scrollWithHeadbands.DOLocalMoveY(0f, 0f);
        scrollWithUndefined.DOLocalMoveY(-scrollWithUndefined.rect.height, 0f);
        showContainerButton.transform.DORotate(new Vector3(0f, 0, 0f), 0);
    }
    #endregion
}
