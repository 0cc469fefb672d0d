/*
 * Forwards radio base requests to Handler's commander: settings, configuration requests, player
 * search and feedback toggles, and frequency changes and queries. Frequency replies update the
 * Radiobase object's frequency field, and a successful change also clears every added headband and
 * additional device.
 */
using static LowLevel.Translator;
using static SettingClasses;
using System.Collections.Generic;
using UnityEngine;
using AillieoUtils;
public class RadiobaseHandler : MonoBehaviour
{
    public static RadiobaseHandler instance;
    private ICommander commander;

    private void Awake()
    {
        if (instance != null) Destroy(instance);
        instance = this;
    }

    private void Start()
    {
        commander = Handler.instance.commander;
    }

    public void SetSettings(TranslatorSettings settings)
    {
        commander.SetRadiobaseSettings(settings);
    }

    public void GetRadiobaseConfig(Radiobase Base, System.Action<Base> callback)
    {
        // Returns without calling callback when commander is not yet set.
        if (commander == null) return;
        commander.GetRadiobaseConfiguration(Base, (msg) =>
        {
            callback?.Invoke(msg);
        });
    }

    public void StartSearchPlayers()
    {
        if (commander == null) return;
        // Toggle replies are discarded.
        commander?.SetRadiobaseCommand(RadiobaseCommands.search_players_enable, (msg) => { });
    }
    public void StopSearchPlayers()
    {
        if (commander == null) return;
        commander?.SetRadiobaseCommand(RadiobaseCommands.search_players_disable, (msg) => { });
    }

    public void StartFeedback()
    {
        if (commander == null) return;
        commander?.SetRadiobaseCommand(RadiobaseCommands.feedBack_enable, (msg) => { });
    }
    public void StopFeedback()
    {
        if (commander == null) return;
        commander?.SetRadiobaseCommand(RadiobaseCommands.feedBack_disable, (msg) => { });
    }

    public void ChangeFrequency(Radiobase rb, int freq)
    {
        // The new frequency is the only payload value.
        List<int> content = new List<int> { freq };
        commander.SetRadiobaseCommand(RadiobaseCommands.changeFrequency, content, (msg, data) =>
        {
            if (msg == Base.OK)
            {
                // Stored as a byte, so values above 255 wrap: 300 is kept as 44.
                rb.frequency = (byte)freq;
                // Devices are cleared only after a successful change; a failure keeps them and
                // shows an error notification.
                HeadbandsAdder.instance.DeleteAll();
                AdditionalAdder.instance.DeleteAll();
            }
            else NotificationManager.CreateNotification(NotificationsUI.NotificationType.error,
                                                           "Ошибка",
                                                           NotificationManager.NotificationTranslation.GetTranslation(8, ""));
        }, Priority.Hight);
    }

    public void GetFrequency(Radiobase rb)
    {
        commander.SetRadiobaseCommand(RadiobaseCommands.requestFrequency, null, (msg, data) =>
        {
            // Only the first reply value is read, and only on OK with a non-empty list.
            if (msg == Base.OK && data.Count > 0)
            {
                rb.frequency = data[0];
            }
        }, Priority.Hight);
    }
}
