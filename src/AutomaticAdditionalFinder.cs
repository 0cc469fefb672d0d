/*
 * Runs background checks on additional devices and the radio base, one request at a time, stepping
 * through the inspector-set searchArray in a loop. Play is called repeatedly, every frame from
 * AutomaticDeviceConfiguration while its additional-device window is open. The alreadyPlay flag
 * makes each call return early until the pending request's callback clears it, so this finder has
 * at most one request in flight. Each kind of step keeps its own rotating index, so successive
 * rounds visit the next device in its list. Results are written back into AdditionalAdder and
 * UndefinedDevicesAdder.
 */
using UnityEngine;

public class AutomaticAdditionalFinder : MonoBehaviour
{
    [SerializeField] Handler handler;
    [SerializeField] HeadbandsAdder headbandsAdder;
    [SerializeField] AdditionalAdder additionalAdder;
    [SerializeField] UndefinedDevicesAdder undefinedDevicesAdder;
    /// <summary>
    /// Static, so it is shared by every instance; while it is false, Play does nothing.
    /// </summary>
    public static bool automizeFlag = true;
    bool alreadyPlay = false;
    /// <summary>
    /// Unity stores enum fields as integers, so changing these numbers changes what existing
    /// entries in the serialized searchArray mean.
    /// </summary>
    enum Search
    {
        undefined = 0,
        connected = 1,
        newBands = 2,
        radiobaseConnection = 3
    }
    [SerializeField] Search[] searchArray;

    int counter;
    Search now = Search.connected;

    public void Play()
    {
        if (alreadyPlay || !automizeFlag) return;
        alreadyPlay = true;
        DevLog.instance.automizeConfigCounter++;
        // Wraps the cursor so the sequence repeats; with three entries, counter 3 goes back to 0.
        if (counter >= searchArray.Length) counter = 0;
        now = searchArray[counter];
        switch (now)
        {
            case Search.connected:
                SearchConnected();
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
            default:
                now = Search.connected;
                break;
        }
        // Advanced right after dispatch, so the next Play that gets past the flag check moves to
        // the next entry even though the current request may still be pending.
        counter++;
    }
    int connectedIndex;
    private void SearchConnected()
    {
        if (additionalAdder.allAdditinalDevices.Count == 0)
        {
            alreadyPlay = false;
            return;
        }
        // Devices can be deleted between rounds, so the index is wrapped against the current count
        // here rather than when it is incremented.
        if (connectedIndex >= additionalAdder.allAdditinalDevices.Count) connectedIndex = 0;

        AdditionalDevice device = additionalAdder.allAdditinalDevices[connectedIndex];
        if (device != null)
        {
            TestAdditional(device, () =>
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

    /// <summary>
    /// Busy replies leave the scores untouched. Other failures first drain connection by 20 and
    /// only count losses once it is exactly 0. Starting from 40, two failures give 20 and then 0,
    /// and five more raise connectionLosts to 5, which deletes the device; an OK reply in between
    /// resets the loss count. The callback runs for every reply.
    /// </summary>
    private void TestAdditional(AdditionalDevice device, System.Action callback)
    {
        handler.GetDeviceConf(device, (msg) =>
        {
            if (msg == Base.OK)
            {
                device.connection += 25;
                device.connectionLosts = 0;
                device.UpdateConfig();
            }
            else if (msg != Base.Busy)
            {
                if (device.connection == 0) device.connectionLosts++;
                else device.connection -= 20;
                if (device.connectionLosts >= 5)
                {
                    device.Delete();
                }
            }
            callback();
        }, Priority.Low);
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

    /// <summary>
    /// A device that now answers with its configuration is moved into the regular content and
    /// removed from the undefined list; the callback reports true whatever the reply was.
    /// </summary>
    private void FindUndefined(Device dev, System.Action<bool> callback)
    {
        handler.GetDeviceConf(dev, (msg) =>
        {
            if (msg == Base.OK)
            {
                handler.PutDeviceInContent(dev);
                undefinedDevicesAdder.DeleteOne(dev);
            }
            callback(true);
        }, Priority.Low); 
    }

    private void SearchNewDevices()
    {
        FindNewDevices(() =>
        {
            alreadyPlay = false;
            return;
        });
    }

    /// <summary>
    /// Every device the radio base reports that neither the headband nor the additional list
    /// recognises is handed to the undefined list; a failed or empty reply adds nothing.
    /// </summary>
    private void FindNewDevices(System.Action callback)
    {
        handler.GetAllDevices((devs, msg) =>
        {
            if (devs != null && msg == Base.OK)
            {
                foreach (var dev in devs)//если устройства не удовлетворяют типам в глобальном списке
                    if (!headbandsAdder.AlreadyHave(dev) && !additionalAdder.AlreadyHave(dev))
                        undefinedDevicesAdder.AddUndefinedDevice(dev);
            }
            callback();
        }, Priority.Low);
    }

    /// <summary>
    /// OK and Busy both count as connected; any other reply restarts the radio base search. The
    /// flag is cleared in every case.
    /// </summary>
    private void SearchRadiobase()
    {
        handler.commander.CheckConnection((msg) =>
        {
            switch (msg)
            {
                case Base.OK:
                case Base.Busy: break;
                default: //не подключена
                    handler.FindRadiobase();
                    break;
            }
            alreadyPlay = false;
        }, Priority.Low);
    }
}
