/*
 * Wraps a Commander behind ICommander so that device calls do not run on Unity's main thread. Each
 * call starts a new thread that runs the wrapped method, and every result it reports is queued
 * through UnityThread.executeInUpdate so the caller's callback runs during a later Update on the
 * main thread. Initialize must run first, because it creates the wrapped commander.
 * InterfaceReciever is the entry point: it attaches this component and hands it back as
 * ICommander. SetRadiobaseSettings is the one pass-through that runs on the calling thread.
 */
using AillieoUtils;
using static SettingClasses;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using LowLevel;
using static LowLevel.Translator;

/// <summary>
/// Most members are explicit interface implementations, so they can only be reached through an
/// ICommander reference, not through an Intaracton variable.
/// </summary>
public class Intaracton : MonoBehaviour, ICommander
{
    /// <summary>
    /// Stays null until Initialize runs, and every forwarded call goes through it.
    /// </summary>
    ICommander commander;

    /// <summary>
    /// Returns this so creation and setup can be chained in one expression, as RecieveIConfForm
    /// does.
    /// </summary>
    public Intaracton Initialize()
    {
        commander = new Commander();
        return this;
    }

    /// <summary>
    /// Each call gets its own thread, and the callbacks of two calls made back to back come back in
    /// whatever order the inner commander finishes; this wrapper adds no ordering. Priority is
    /// passed through unchanged.
    /// </summary>
    void ICommander.CheckConnection(Action<Base> callback, Priority priority)
    {
        // Everything in the lambda, including the wrapped call, runs off the main thread.
        new Thread(() => 
        {
            commander.CheckConnection((Base msg) =>
            {
                // Callbacks usually touch Unity objects, which must only be used from the main
                // thread, so the result is handed to the update queue instead of being delivered
                // here.
                UnityThread.executeInUpdate(() =>
                {
                    callback(msg);
                });
            }, priority);
        }).Start();
    }

    /// <summary>
    /// The callback is invoked directly, without a null check, so callers must pass one.
    /// </summary>
    void ICommander.FindTranslator(Action<Base, string> callback)
    {
        new Thread(() =>
        {
            commander.FindTranslator((Base msg, string rbName) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback(msg, rbName);
                });
            });
        }).Start();
    }

    /// <summary>
    /// The count, the device list and the status object are captured together and delivered in one
    /// queued action.
    /// </summary>
    void ICommander.FindAllDevices(Action<int, List<Device>, Base> callback, Priority priority)
    {
        new Thread(() =>
        {
            commander.FindAllDevices((int count, List<Device> headbands, Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback(count, headbands, msg);
                });
            }, priority);
        }).Start();
    }

    /// <summary>
    /// The null-conditional invoke makes the callback optional here.
    /// </summary>
    void ICommander.FindDeviceConf(Device dev, Action<Base> callback, Priority priority)
    {
        new Thread(() =>
        {
            commander.FindDeviceConf(dev, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            }, priority);
        }).Start();
    }

    /// <summary>
    /// values is passed to the inner commander as is, so the caller should not change the list
    /// until the callback arrives.
    /// </summary>
    void ICommander.GeneralCommand(Translator.CommandInfo command, List<int> values, Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.GeneralCommand(command, values, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            });
        }).Start();
    }
    /// <summary>
    /// Unlike its neighbours this method is public rather than an explicit interface member, and
    /// its callback defaults to null, so it can be called without an ICommander reference and
    /// without a callback.
    /// </summary>
    public void GeneralIndividualCommands(Translator.CommandInfo command, List<int> values, List<HeadBand> bands, Action<Base> callback = null)
    {
        new Thread(() =>
        {
            commander.GeneralIndividualCommands(command, values, bands, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            });
        }).Start();
    }

    /// <summary>
    /// The result arrives as a string rather than a Base status object, and the callback must not
    /// be null.
    /// </summary>
    void ICommander.FindAllDevicesConf(List<Device> dev, Action<string> callback)
    {
        new Thread(() =>
        {
            commander.FindAllDevicesConf(dev, (string msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback(msg);
                });
            });
        }).Start();
    }

    /// <summary>
    /// The callback must not be null, since it is invoked directly on the main thread.
    /// </summary>
    void ICommander.TestActivate(Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.TestActivate((Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback(msg);
                });
            });
        }).Start();
    }

    /// <summary>
    /// One of two SetIndividual overloads; this one targets a headband with a CommandInfo, the
    /// other a control point with a CommandToControlPoint.
    /// </summary>
    void ICommander.SetIndividual(HeadBand band, Translator.CommandInfo command, List<int> values, Action<Base> callback, Priority priority)
    {
        new Thread(() => 
        {
            commander.SetIndividual(band, command, values, (Base msg) => 
            {
                UnityThread.executeInUpdate(() => 
                {
                    callback?.Invoke(msg);
                });
            }, priority);
        }).Start();
        
    }

    void ICommander.SetIndividual(ControlPoint point, Translator.CommandToControlPoint command, List<int> values, Action<Base> callback, Priority priority)
    {
        new Thread(() =>
        {
            commander.SetIndividual(point, command, values, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            }, priority);
        }).Start();
    }

    /// <summary>
    /// The callback is optional; count, taggers and status are delivered together in one queued
    /// action.
    /// </summary>
    void ICommander.GetTaggers(HeadBand band, Action<int, List<Tagger>, Base> callback, Priority priority)
    {
        new Thread(() =>
        {
            commander.GetTaggers(band, (int count, List<Tagger> taggers, Base msg) => 
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(count, taggers, msg);
                });
            }, priority);
        }).Start();
    }

    /// <summary>
    /// Addresses one tagger through the headband it belongs to.
    /// </summary>
    void ICommander.SetToTagger(HeadBand band, Tagger tag, Translator.CommandToTagger command, List<int> values, Action<Base> callback, Priority priority)
    {
        new Thread(() =>
        {
            commander.SetToTagger(band, tag, command, values, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            }, priority);
        }).Start();
    }

    /// <summary>
    /// Unlike most of the tagger calls, this callback is required.
    /// </summary>
    void ICommander.FindTaggerConf(HeadBand band, Tagger tag, Action<Base> callback, Priority priority)
    {
        new Thread(() =>
        {
            commander.FindTaggerConf(band, tag, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback(msg);
                });
            }, priority);
        }).Start();
    }

    /// <summary>
    /// StartRoundAll, StopRoundAll, StopGameAll, PauseAll and ResumeAll share the same shape: no
    /// arguments besides an optional callback.
    /// </summary>
    void ICommander.StartRoundAll(Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.StartRoundAll((Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            });
        }).Start();
    }

    void ICommander.StopRoundAll(Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.StopRoundAll((Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            });
        }).Start();
    }

    void ICommander.StopGameAll(Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.StopGameAll((Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            });
        }).Start();
    }

    void ICommander.PauseAll(Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.PauseAll((Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            });
        }).Start();
    }

    void ICommander.ResumeAll(Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.ResumeAll((Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            });
        }).Start();
    }

    /// <summary>
    /// If the inner commander reports status more than once, each report is queued separately and
    /// reaches the callback in that order on the main thread. The callback must not be null.
    /// </summary>
    void ICommander.UpdateDevice(Device band, byte[] file, bool shouldWait, Action<UpdateStatus, string> callback)
    {
        new Thread(() =>
        {
            commander.UpdateDevice(band, file, shouldWait, (UpdateStatus status, string msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback(status, msg);
                });
            });
        }).Start();
    }

    /// <summary>
    /// The firmware bytes go to the inner commander without being copied, so the array should stay
    /// unchanged while the update runs.
    /// </summary>
    void ICommander.UpdateTagger(HeadBand band, Tagger tag, byte[] file, Action<UpdateStatus, string> callback)
    {
        new Thread(() =>
        {
            commander.UpdateTagger(band, tag, file, (UpdateStatus status, string msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback(status, msg);
                });
            });
        }).Start();
    }

    /// <summary>
    /// The callback is required here, while priority is passed through like the other tagger calls.
    /// </summary>
    void ICommander.SetPresetTagger(Translator.TaggerConfigScenario type, HeadBand band, Tagger tag, PresetConfiguration preset, Action<Base> callback, Priority priority)
    {
        new Thread(() =>
        {
            commander.SetPresetTagger(type, band, tag, preset, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback(msg);
                });
            }, priority);
        }).Start();
    }

    /// <summary>
    /// The three GetStatus overloads differ only in target: a headband list, a list of additional
    /// devices, or a single headband.
    /// </summary>
    void ICommander.GetStatus(List<HeadBand> bands, Action<Base> callback)
    {
        new Thread(() => 
        {
            commander.GetStatus(bands, (Base msg) => 
            {
                UnityThread.executeInUpdate(() => 
                {
                    callback(msg);
                });
            });
        }).Start();
    }

    void ICommander.GetStatus(List<AdditionalDevice> devs, Action<Base> callback)
    {
        new Thread(() => 
        {
            commander.GetStatus(devs, (Base msg) => 
            {
                UnityThread.executeInUpdate(() => 
                {
                    callback(msg);
                });
            });
        }).Start();
    }

    void ICommander.GetStatus(HeadBand band, Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.GetStatus(band, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback(msg);
                });
            });
        }).Start();
    }

    /// <summary>
    /// timeout is passed through untouched. The answer and the event packet arrive together in one
    /// optional callback.
    /// </summary>
    void ICommander.ReadEvents(HeadBand band, int timeout, Action<Base, EventPacket> callback)
    {
        new Thread(() => 
        {
            commander.ReadEvents(band, timeout, (Base answer, EventPacket pack) => 
            {
                UnityThread.executeInUpdate(() => 
                {
                    callback?.Invoke(answer, pack);
                });
            });
        }).Start();
    }

    /// <summary>
    /// The bool tells the caller whether statistics are present, alongside the status object.
    /// </summary>
    void ICommander.CheckStatistic(HeadBand band, Action<Base, bool> callback)
    {
        new Thread(() =>
        {
            commander.CheckStatistic(band, (Base answer, bool haveStat) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(answer, haveStat);
                });
            });
        }).Start();
    }

    /// <summary>
    /// The packet list given to the callback is the one created by the inner commander, handed over
    /// without a copy.
    /// </summary>
    void ICommander.GetMultiEvent(List<Device> devs, Action<Base, List<EventPacket>> callback)
    {
        new Thread(() =>
        {
            commander.GetMultiEvent(devs, (Base msg, List<EventPacket> packs) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg, packs);
                });
            });
        }).Start();
    }

    void ICommander.SendMultiEvent(List<HeadBand> bands, Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.SendMultiEvent(bands, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            });
        }).Start();
    }

    /// <summary>
    /// The parameter named Base holds a Radiobase value; inside the lambda, Base in the parameter
    /// list is the type name.
    /// </summary>
    void ICommander.GetRadiobaseConfiguration(Radiobase Base, Action<Base> callback)
    {
        new Thread(() =>
        {
            commander.GetRadiobaseConfiguration(Base, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            });
        }).Start();
    }

    /// <summary>
    /// Runs on the calling thread with no callback, so it finishes before this method returns.
    /// </summary>
    void ICommander.SetRadiobaseSettings(TranslatorSettings settings)
    {
        commander.SetRadiobaseSettings(settings);
    }

    void ICommander.SetRadiobaseCommand(RadiobaseCommands command, Action<Base> callback, Priority priority)
    {
        new Thread(() =>
        {
            commander.SetRadiobaseCommand(command, (Base msg) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg);
                });
            }, priority);
        }).Start();
    }

    /// <summary>
    /// This overload also returns raw response bytes through a List of Byte next to the status.
    /// </summary>
    void ICommander.SetRadiobaseCommand(RadiobaseCommands command, List<int> values, Action<Base, List<Byte>> callback, Priority priority)
    {
        new Thread(() =>
        {
            commander.SetRadiobaseCommand(command, values, (Base msg, List<Byte> data) =>
            {
                UnityThread.executeInUpdate(() =>
                {
                    callback?.Invoke(msg, data);
                });
            }, priority);
        }).Start();
    }
}

/// <summary>
/// Entry point for getting an ICommander bound to a Unity GameObject.
/// </summary>
public static class InterfaceReciever
{
    public static ICommander RecieveIConfForm(GameObject entityForForm)
    {
        // Each call adds another Intaracton component, so calling it twice on the same object
        // gives two independent wrappers.
        return entityForForm.AddComponent<Intaracton>().Initialize();
    }
}
