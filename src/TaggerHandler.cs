/*
 * Wraps ICommander operations on a headband's taggers: firmware update, tagger discovery and
 * preset configuration, each returning results through callbacks. The commander is taken from
 * Handler.instance in Start, so calls made before Start would use a null commander.
 */
using AillieoUtils;
using static LowLevel.Translator;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaggerHandler : MonoBehaviour
{
    public static TaggerHandler instance;
    private ICommander commander;
    void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    private void Start()
    {
        commander = Handler.instance.commander;
    }

    public void UpdateTagger(Tagger tag, HeadBand band, BattaryLoadManager load)
    {
        if (tag == null || band == null)
        {
            Debug.Log("Таггер или повязка не выбраны");
            return;
        }
        // Firmware is fetched asynchronously. A null or invalid result ends the update silently,
        // and only an image that passes IsValidFirmware is sent, after FromValidFirmware converts
        // it.
        FileManager.instance.GetBin_1((res1) =>
        {
            if (res1 == null)
            {
                return;
            }
            if (!Handler.IsValidFirmware(res1))
            {
                return;
            }
            byte[] firm = Handler.FromValidFirmware(res1);
            this.commander.UpdateTagger(band, tag, firm, (status, msg) =>
            {
                // A Completed status is only logged; other statuses lead to no action.
                if (status == UpdateStatus.Completed)
                {
                    Debug.Log(msg);
                }
                else if (status == UpdateStatus.Error)
                {
                    return;
                }
            });
        });
    }

    public void GetTaggers(HeadBand band, Action<List<Tagger>> callback)
    {
        Debug.Log("GetTaggers");
        commander.GetTaggers(band, (index, tags, msg) =>
        {
            // The headband records the found taggers before the caller receives the same list.
            band.SeeTaggers(tags, 25);
            callback(tags);
        }, Priority.Default);
    }

    /// <summary>
    /// Tagger selection is done by the commander from tag; the configured tagger gets onUpdate.
    /// </summary>
    public void SetConfig(TaggerConfigScenario type, HeadBand band, Tagger tag, PresetConfiguration preset, Action<Base> calback, Priority priority = Priority.Default)
    {
        commander.SetPresetTagger(type, band, tag, preset, (msg) =>
        {
            // UIDUndefined refreshes the tagger the same way OK does. calback receives every
            // result unchanged, so callers such as WeaponRace_SetNewWeapon decide on retries
            // themselves.
            if (msg == Base.OK || msg == Base.UIDUndefined)
            {
                tag.onUpdate?.Invoke();
            }
            if (msg == Base.UndefinedCommand)
            {
                NotificationManager.CreateNotification(NotificationsUI.NotificationType.warning, "Предупреждение", NotificationManager.NotificationTranslation.GetTranslation(7, ""));
            }
            calback?.Invoke(msg);
        }, priority);
    }
}
