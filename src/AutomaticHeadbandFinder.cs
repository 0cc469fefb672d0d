/*
 * Keeps the headband list in step with the radio base in the background, doing one low-priority
 * request at a time. Play is called every frame while the headband configurator window is open. It
 * is gated by alreadyPlay, which the request's callback clears, and by the static automizeFlag,
 * set from the UI toggle. Each Play takes the next step from the inspector-set searchArray: test a
 * headband's link, read its taggers, scan for new devices, resolve undefined ones, retest weak
 * headbands, or check the radio base itself. Each step rotates its own index over its list.
 * Results update connection scores, tagger lists and user-facing status messages through
 * MessagesCofigurator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutomaticHeadbandFinder : MonoBehaviour
{
    [SerializeField] Handler handler;
    [SerializeField] HeadbandsAdder headbandsAdder;
    [SerializeField] TaggerAdder taggerAdder;
    [SerializeField] UndefinedDevicesAdder undefinedDevicesAdder;
    [SerializeField] HeadbandHandler headbandHandler;
    [SerializeField] AdditionalAdder additionalAdder;
    [SerializeField] GridComplectSpawner gridComplectSpawner;
    [SerializeField] MessagesCofigurator messagesCofigurator;
    [SerializeField] ConfigurationMenuSwitcher configurationMenuSwitcher;

    IEnumerator ErrorShittyWait()
    {
        yield return new WaitForSeconds(10);
        alreadyPlay = false;
    }
    public  void ToggleAutomizeDevices(bool flag)
    {
        automizeFlag = flag;
    }



    /// <summary>
    /// Off until AutomaticDeviceConfiguration applies the toggle state in its Start.
    /// </summary>
    public static bool automizeFlag = false;
    Coroutine coroutineErrorWait;
    bool alreadyPlay = false;
    /// <summary>
    /// Unity stores enum fields as integers, so renumbering these values changes what existing
    /// entries in the serialized searchArray mean.
    /// </summary>
    enum Search 
    { 
        undefined = 0,
        connected = 1,
        taggers = 2,
        newBands = 3, 
        radiobaseConnection = 4,
        lastFailed = 5,
        findTaggersSelected = 6,
        rnd = 7

    }
    [SerializeField] Search[] searchArray;
    int counter;
    Search now = Search.connected;

    /// <summary>
    /// Moves the cursor to the first newBands entry so the next Play that gets past the flag check
    /// scans for devices. If searchArray has no such entry, the cursor is left unchanged.
    /// </summary>
    public void DoFindNewDevises()
    {
        for (int i = 0; i < searchArray.Length; i++)
        {
            if (searchArray[i] == Search.newBands)
            {
                counter = i;
                break;
            }
        }
    }

    public void Play()
    {
        if (alreadyPlay || !automizeFlag) return;
        alreadyPlay = true;
        DevLog.instance.automizeConfigCounter++;
        // Wraps the cursor so the configured sequence repeats; with five entries, counter 5
        // returns to 0.
        if (counter >= searchArray.Length) counter = 0;
        now = searchArray[counter];
        switch (now)
        {
            case Search.connected:
                SearchConnected();
                break;
            case Search.taggers:
                SearchTaggers();
                break;
            case Search.undefined:
                SearchUndefined();
                break;
            case Search.newBands:
                SearchNewDevices();
                break;
            case Search.radiobaseConnection:
                SearchRadiobase();
                break;
            case Search.rnd:
                TestRND();
                break;
            case Search.lastFailed:
                SearchLastFailed();
                break;
            case Search.findTaggersSelected:
                SearchTaggersSelected();
                break;

            default:
                now = Search.connected;
                break;
        }
        // Incremented after dispatch, so it points at the step after the one now pending.
        counter++;
    }
    int connectedIndex;
    private void SearchConnected()
    {
        if (headbandsAdder.allHeadBands.Count == 0)
        {
            alreadyPlay = false;
            return;
        }
        // The headband list can shrink when TestHeadband deletes a band, so the index is wrapped
        // against the current count before use.
        if (connectedIndex >= headbandsAdder.allHeadBands.Count) connectedIndex = 0;

        HeadBand head = headbandsAdder.allHeadBands[connectedIndex];
        if (head != null)
        {
            TestHeadband(head, () =>
            {
                alreadyPlay = false;
                return;
            });
        }
        else
        {
            alreadyPlay = false;
        }
        connectedIndex++;
    }

    int lastFailedIndex;
    /// <summary>
    /// Retests only headbands whose connection score is below 100. The filtered list is rebuilt on
    /// every call, so lastFailedIndex walks a list whose size and order can change between rounds.
    /// </summary>
    private void SearchLastFailed()
    {
        if (headbandsAdder.allHeadBands.Count == 0)
        {
            alreadyPlay = false;
            return;
        }

        List<HeadBand> list = new List<HeadBand>();
        for (int i = 0; i < headbandsAdder.allHeadBands.Count; i++)
        {
            if (headbandsAdder.allHeadBands[i].connection < 100)
                list.Add(headbandsAdder.allHeadBands[i]);
        }
        if (list.Count == 0)
        {
            alreadyPlay = false;
            return;
        }

        if (lastFailedIndex >= list.Count) lastFailedIndex = 0;

        HeadBand head = list[lastFailedIndex];
        if (head != null)
        {
            TestHeadband(head, () =>
            {
                alreadyPlay = false;
                return;
            });
        }
        else
        {
            alreadyPlay = false;
        }
        lastFailedIndex++;
    }
    int findSelectedTaggersIndex;
    public void SearchTaggersSelected()
    {
        if (headbandsAdder.allHeadBands.Count == 0)
        {
            alreadyPlay = false;
            return;
        }
        List<HeadBand> selected = new();
        // Copies the current selection into a new list, so selection changes during this call do
        // not affect it.
        selected.AddRange(HeadBandConfiguration.instance.selectedHeadbands);
        if (selected.Count == 0)
        {
            alreadyPlay = false;
            return;
        }
        if (findSelectedTaggersIndex >= selected.Count) findSelectedTaggersIndex = 0;

        HeadBand head = selected[findSelectedTaggersIndex];
        if (head != null)
        {
            FindTaggers(head, () =>
            {
                alreadyPlay = false;
                return;
            });
        }
        else
        {
            alreadyPlay = false;
        }
        findSelectedTaggersIndex++;
    }
    
    int taggerIndex;
    private void SearchTaggers()
    {
        if (headbandsAdder.allHeadBands.Count == 0)
        {
            alreadyPlay = false;
            return;
        }
        if (taggerIndex >= headbandsAdder.allHeadBands.Count) taggerIndex = 0;

        HeadBand head = headbandsAdder.allHeadBands[taggerIndex];
        if (head != null)
        {
            FindTaggers(head, () =>
            {
                alreadyPlay = false;
                return;
            });
        }
        else
        {
            alreadyPlay = false;
        }
        taggerIndex++;
    }

    /// <summary>
    /// Any reply, including a failure, ends the step; the result is not examined.
    /// </summary>
    private void TestRND()
    {
        handler.SendRadiobaseCommand(RadiobaseCommands.rnd_number, (msg) =>
        {
            alreadyPlay = false;
        });
    }

    int undefinedIndex;
    private void SearchUndefined()
    {
        if (undefinedDevicesAdder.allDevices.Count == 0)
        {
            alreadyPlay = false;
            return;
        }
        if (undefinedIndex >= undefinedDevicesAdder.allDevices.Count) undefinedIndex = 0;

        Device device = undefinedDevicesAdder.allDevices[undefinedIndex];
        if (device != null)
        {
            FindUndefined(device, (msg) => 
            {
                alreadyPlay = false;
                return;
            });
        }
        else
        {
            alreadyPlay = false;
        }
            
        undefinedIndex++;
    }

    private void SearchNewDevices()
    {
        FindNewDevices(() =>
        {
            alreadyPlay = false;
            return;
        });
    }

    private void SearchRadiobase()
    {
        handler.commander.CheckConnection((msg) =>
        {
            switch (msg)
            {
                case Base.OK:
                case Base.Busy: break;
                default: //не подключена
                    // When the base is not reachable, all headband and tagger selections are
                    // cleared, the menu is told about the disconnect, a new radio base search
                    // starts and the user is shown a not-found message.
                    headbandsAdder.SetAllSelect(false);
                    taggerAdder.SetAllSelect(false);
                    configurationMenuSwitcher.RadiobaseDisconnect();
                    handler.FindRadiobase();
                    messagesCofigurator.ShowDeviceMessage(MessagesCofigurator.MessageBlock.RadiobaseNotFound);
                    break;
            }
            // A Busy reply shows no message. An OK reply reports either that no headbands are
            // known yet or that everything is fine.
            if (msg == Base.OK)
            {
                if (headbandsAdder.allHeadBands.Count == 0)
                    messagesCofigurator.ShowDeviceMessage(MessagesCofigurator.MessageBlock.DevicesNotFound);
                else
                    messagesCofigurator.ShowDeviceMessage(MessagesCofigurator.MessageBlock.OK);
            }
            
            
            alreadyPlay = false;
        }, Priority.Low);
    }


    /// <summary>
    /// On OK the device moves out of the undefined list into the regular content and a success
    /// message is shown. The callback receives true for every reply.
    /// </summary>
    private void FindUndefined(Device dev, System.Action<bool> callback)
    {
        handler.GetDeviceConf(dev, (msg) =>
        {
            if (msg == Base.OK)
            {
                handler.PutDeviceInContent(dev);
                messagesCofigurator.ShowDeviceMessage(MessagesCofigurator.MessageBlock.OK);
                undefinedDevicesAdder.DeleteOne(dev);
            }
            callback(true);
        }, Priority.Low);
    }

    /// <summary>
    /// The completion callback carries no status, so the band is marked configured and its update
    /// event fires whenever GetTaggers calls back.
    /// </summary>
    private void FindTaggers(HeadBand band, System.Action callback)
    {
        handler.GetTaggers(band, () =>
        {
            taggerAdder.UpdateTaggers();
            band.HaveConfiguration = true;
            band.OnHeadbandUpdate?.Invoke();
            callback();
        }, Priority.Low);
    }

    /// <summary>
    /// Busy replies change nothing. Other failures lower connection by 25 until it reaches 0 or
    /// below, and only then count configurationFails. From 50, two failures give 25 and then 0, and
    /// five more reach 5 fails and delete the band. Any OK adds 25 and resets the fail count.
    /// </summary>
    private void TestHeadband(HeadBand band, System.Action callback)
    {
        handler.GetDeviceConf(band, (msg) =>
        {
            if (msg == Base.OK)
            {
                band.HaveConfiguration = true;
                band.connection += 25;
                band.additionalParameters.configurationFails = 0;
                band.UpdateConfig();
            }
            else if (msg != Base.Busy)
            {
                if (band.connection <= 0) band.additionalParameters.configurationFails++;
                else band.connection -= 25;
                if (band.additionalParameters.configurationFails == 5)
                {
                    band.Delete();
                }
            }
            callback();
        }, Priority.Low);
    }

    private void FindNewDevices(System.Action callback)
    {
        handler.GetAllDevices((devs, msg) =>
        {
            if (devs != null && msg == Base.OK)
            {
                foreach (var dev in devs)//если устройства не удовлетворяют типам в глобальном списке
                    if (!headbandsAdder.AlreadyHave(dev) && !additionalAdder.AlreadyHave(dev))
                        undefinedDevicesAdder.AddUndefinedDevice(dev);
                // An empty device list from the base still counts as a successful reply, so the
                // user is told no devices were found.
                if(devs.Count == 0)
                    messagesCofigurator.ShowDeviceMessage(MessagesCofigurator.MessageBlock.DevicesNotFound);
            }
            callback();
        }, Priority.Low);
    }
}
