/*
 * Sends per-device commands to control points through the commander that Start takes from
 * Handler.instance, so none of these methods should run before Start. Each game-control method
 * casts the AdditionalDevice to ControlPoint. A device of any other type gets Base.Dunno at once,
 * and nothing is sent. On a Base.OK reply, the wrapper callback sets device.status to Game, Pause,
 * UnPause, Stop or End, then passes the reply on, so the caller's callback already sees the new
 * status. Any other reply leaves the status unchanged.
 */
using System;
using System.Collections.Generic;
using LowLevel;
using UnityEngine;


public class AdditionalHandler : MonoBehaviour
{
    /// <summary>
    /// Static access point, which Awake sets to the handler that awoke most recently.
    /// </summary>
    public static AdditionalHandler instance;

    private ICommander commander;

    private void Awake()
    {
        // When a second handler awakes, the earlier component is destroyed and the static
        // reference moves to the newer one.
        if (instance != null)
        {
            Destroy(instance);
        }

        instance = this;
    }



    private void Start()
    {
        // This is read in Start, not Awake, so Handler.instance has already run its own Awake.
        // Every command method below dereferences this field.
        commander = Handler.instance.commander;
    }

    #region StartGame
    /// <summary>
    /// Единичный старт игры
    /// </summary>
    /// <param name="device"></param>
    /// <param name="time"></param>
    public void StartGame(AdditionalDevice device, uint time, Action<Base> callback = null, Priority priority = Priority.Default)
    {
        // The time is split into two ints, the high byte then the full value, each sent as a byte.
        // For time 300, that gives 1 and 300 (0x01 0x2C on the wire).
        List<int> timeRound = new List<int> //byteArray
         {
            (int)(time >> 8),
            (int)time,
         };
        // The as cast yields null for devices that are not control points, which sends them to the
        // Dunno branch below.
        ControlPoint controlPoint = device as ControlPoint;
        if (controlPoint != null)
        {
            // The payload is the two byte values built above. The status becomes Game only when
            // the device answers OK.
            commander.SetIndividual(controlPoint, Translator.CommandToControlPoint.StartRoundPlayer, timeRound, (msg) =>
            {
                if (msg == Base.OK)
                {
                    device.status = Status.Game;
                }
                // The caller's callback runs for every reply, after any status update.
                callback?.Invoke(msg);
            }, priority);
        }
        else
        {
            callback?.Invoke(Base.Dunno);
        }
    }
    #endregion
    #region Пауза
    /// <summary>
    /// Unlike the other game-control methods, callback and priority have no defaults here, so
    /// callers must pass both.
    /// </summary>
    public void PauseGame(AdditionalDevice device, Action<Base> callback, Priority priority)
    {
        ControlPoint controlPoint = device as ControlPoint;

        if (controlPoint != null)
        {
            // Pause, unpause, stop and end send no payload, hence the null values.
            commander.SetIndividual(controlPoint, Translator.CommandToControlPoint.PausePlayer, null, (msg) =>
            {
                if (msg == Base.OK)
                {
                    device.status = Status.Pause;
                }
                callback.Invoke(msg);
            }, priority);
        }
        else
        {
            callback?.Invoke(Base.Dunno);
        }
    }
    public void UnPauseGame(AdditionalDevice device, Action<Base> callback, Priority priority = Priority.Default)
    {
        ControlPoint controlPoint = device as ControlPoint;

        if (controlPoint != null)
        {
            commander.SetIndividual(controlPoint, Translator.CommandToControlPoint.PauseOff, null, (msg) =>
            {
                if (msg == Base.OK)
                {
                    device.status = Status.UnPause;
                }
                callback.Invoke(msg);
            }, priority);
        }
        else
        {
            callback?.Invoke(Base.Dunno);
        }
    }
    #endregion
    #region Стоп
    public void StopRound(AdditionalDevice device, Action<Base> callback, Priority priority = Priority.Default)
    {
        ControlPoint controlPoint = device as ControlPoint;

        if (controlPoint != null)
        {
            commander.SetIndividual(controlPoint, Translator.CommandToControlPoint.StopRoundPlayer, null,
                (msg) =>
                {
                    if (msg == Base.OK)
                    {
                        device.status = Status.Stop;
                    }
                    callback.Invoke(msg);
                }, priority);
        }
        else
        {
            callback?.Invoke(Base.Dunno);
        }
    }
    #endregion
    #region Обновиться
    /// <summary>
    /// Sends EndGamePlayer with no payload; on OK the device status becomes End.
    /// </summary>
    public void EndGame(AdditionalDevice device, Action<Base> callback, Priority priority = Priority.Default)
    {
        ControlPoint controlPoint = device as ControlPoint;

        if (controlPoint != null)
        {
            commander.SetIndividual(controlPoint, Translator.CommandToControlPoint.EndGamePlayer, null,
                (msg) =>
                {
                    if (msg == Base.OK)
                    {
                        device.status = Status.End;
                    }

                    callback.Invoke(msg);
                }, priority);
        }
        else
        {
            callback?.Invoke(Base.Dunno);
        }
    }
    #endregion
    #region обновления информации о аддитивных устройствах
    /// <summary>
    /// Получить статус выбранных устройств
    /// </summary>
    /// <param name="devices">Выбранные устройства</param>
    ///<param name="callback">Куда вернуться</param>
    public void GetStatus(List<AdditionalDevice> devices, Action callback)
    {
        // A null list still completes: the callback fires at once and no request is made.
        if (devices == null) { callback?.Invoke(); return; }
        // The commander's reply is discarded, and the callback only signals completion, whatever
        // the result was.
        commander.GetStatus(devices, (msg) =>
        {
            callback?.Invoke();
        });
    }
    #endregion

    #region Set
    /// <summary>
    /// Passes any control-point command, with an optional payload, straight through at
    /// Priority.Hight. No device status changes here.
    /// </summary>
    public void SetValue(ControlPoint point, Translator.CommandToControlPoint command, List<int> values = null, Action<Base> callback = null)
    {
        commander.SetIndividual(point, command, values, msg =>
        {
            callback?.Invoke(msg);
        }, Priority.Hight);
    }
    /// <summary>
    /// Works like SetValue with no payload, but also logs each reply to the Unity console.
    /// </summary>
    public void SendCommand(ControlPoint point, Translator.CommandToControlPoint command, Action<Base> callback = null)
    {
        commander.SetIndividual(point, command, null, msg =>
        {
            Debug.Log(msg);
            callback?.Invoke(msg);
        }, Priority.Hight);
    }
    #endregion

    #region Delete Add
    public void DeleteAdditional(ControlPoint point, Action<bool> callback = null)
    {
        List<int> values = new List<int>();
        values.Add(170);
        // Sends DeleteCP with a single-value payload at default priority.
        commander.SetIndividual(point, Translator.CommandToControlPoint.DeleteCP, values, msg =>
         {
             if (msg == Base.OK)
             { 
                 // On OK the caller hears true before point.Delete runs. Any other reply yields
                 // false, and the point is kept.
                 callback?.Invoke(true);
                 point.Delete();
                 
             }
             else{callback?.Invoke(false);}
           
         }, Priority.Default);
    }
    #endregion
    #region Configuration

    public void SetConfig(ControlPoint controlPoint, PresetConfiguration preset, Action<Base> callback)
    {
        // A null preset counts as nothing to do: it reports OK and sends nothing.
        if (preset == null)
        {
            Debug.Log("Preset is NULL");
            callback?.Invoke(Base.OK);
            return;
        }

        var data = preset.GetPacketControlPoint(controlPoint);

        // A null packet means the preset produced nothing for this control point, so the caller
        // gets UndefinedCommand and nothing is sent.
        if (data == null)
        {
            Debug.Log("Undefined preset or Verison and Revision");
            callback?.Invoke(Base.UndefinedCommand);
            return;
        }

        // Copies the packet element by element into a list of the same size, because the commander
        // takes List<int>. For example, a three-element packet becomes three ints in the same
        // order.
        List<int> values = new List<int>(new int[data.Length]);
        for (int j = 0; j < data.Length; j++)
        {
            values[j] = data[j];
        }

        commander.SetIndividual(controlPoint, Translator.CommandToControlPoint.SET_Config, values, (msg =>
        {
            if (msg == Base.OK)
            {
                // The point refreshes its configuration only after the device confirms with OK.
                controlPoint.UpdateConfig();
            }
            callback?.Invoke(msg);
        }), Priority.Hight);
    }
    #endregion
}
