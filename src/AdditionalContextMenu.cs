/*
 * Context menu actions for one selected additional device. Show stores the device. Each button
 * handler sends a command through the serialized AdditionalHandler and then hides the shared menu
 * through ContextMenuContainer. Start, pause, unpause, stop and end change the device's status
 * only when the reply callback reports Base.OK, so a failed command leaves the status as it was.
 * Indicate, the four team fault actions and deletion treat the device as a ControlPoint.
 */
using System.Collections.Generic;
using static LowLevel.Translator;
using UnityEngine;
using UnityEngine.UI;
using LowLevel;

public class AdditionalContextMenu : MonoBehaviour
{
    private AdditionalDevice selected;

    [SerializeField]
    private AdditionalHandler handler;

    public void Show(AdditionalDevice additionalDevice)
    {
        selected = additionalDevice;
    }

    public void StartPlayer()
    {
        // The device is copied to a local so that the reply callback updates the device the
        // command went to, even if the menu is shown for another device before the reply arrives.
        AdditionalDevice device = selected;
        handler.StartGame(device, 0, (msg) =>
        {
            if (msg == Base.OK)
            {
                device.status = Status.Game;
            }
        });

        ContextMenuContainer.Hide();
    }

    public void PausePlayer()
    {
        AdditionalDevice device = selected;
        handler.PauseGame(device, (msg) =>
        {
            if (msg == Base.OK)
            {
                device.status = Status.Pause;
            }
        }, Priority.Hight);

        ContextMenuContainer.Hide();
    }

    public void Indicate()
    {
        // The as-cast gives null when the selected device is not a ControlPoint, and the handler
        // then receives that null.
        handler.SendCommand(
            selected as ControlPoint,
            CommandToControlPoint.Indicate,
            (msg) =>
            {

            });
        ContextMenuContainer.Hide();
    }

    public void FaultTeamRed()
    {
        Fault(selected as ControlPoint, 0);
    }

    public void FaultTeamBlue()
    {
        Fault(selected as ControlPoint, 1);
    }

    public void FaultTeamYellow()
    {
        Fault(selected as ControlPoint, 2);
    }

    public void FaultTeamGreen()
    {
        Fault(selected as ControlPoint, 3);
    }

    public void DeleteAdditional()
    {
        AdditionalHandler.instance.DeleteAdditional(selected as ControlPoint);
    }


    /// <summary>
    /// Sends a two-value list, 4 followed by the team index, as a Group_1Byte value. FaultTeamRed
    /// passes 0, Blue passes 1, Yellow passes 2 and Green passes 3.
    /// </summary>
    private void Fault(ControlPoint point, int team)
    {
        List<int> value = new List<int>();
        value.Add(4);
        value.Add(team);
        handler.SetValue(point, CommandToControlPoint.Group_1Byte, value, (msg) =>
        {

        });
        ContextMenuContainer.Hide();
    }


    public void UnPausePlayer()
    {
        AdditionalDevice device = selected;
        handler.UnPauseGame(device, (msg) =>
        {
            if (msg == Base.OK)
            {
                device.status = Status.UnPause;
            }
        });
        ContextMenuContainer.Hide();
    }

    public void StopPlayer()
    {
        AdditionalDevice device = selected;
        handler.StopRound(device, (msg) =>
        {
            if (msg == Base.OK)
            {
                device.status = Status.Stop;
            }
        });
        ContextMenuContainer.Hide();
    }

    public void EndPlayer()
    {
        AdditionalDevice device = selected;
        handler.EndGame(device, (msg) =>
        {
            if (msg == Base.OK)
            {
                device.status = Status.End;
            }
        });
        ContextMenuContainer.Hide();
    }
}
