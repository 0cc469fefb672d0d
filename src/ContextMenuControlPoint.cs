/*
 * Runs the context menu for one control point. Show records the point and places the panel at the
 * cursor. Indicate and ChangeFrequency send a command for that point through AdditionalHandler.
 * Each action ends by raising hideAction, which closes the menu, and Hide clears the recorded
 * point.
 */
using LowLevel;
using Parameters;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ContextMenuControlPoint : MonoBehaviour
{
    [SerializeField] private AdditionalHandler additionalHandler;
    [Header("Frequency parameter")]
    [SerializeField] private InputFieldIntParameter inputFrequency;
    [SerializeField] private GameObject frequencyGO;
    [SerializeField] private RadiobaseConfiguration radiobaseConfiguration;

    public Action hideAction;

    public void Hide()
    { 
        currentPoint = null;
        contextMenuContainer.SetActive(false);
    }

    [SerializeField] private GameObject contextMenuContainer;
    private ControlPoint currentPoint;

    private void HideContextMenu()
    { 
        hideAction?.Invoke();
    }

    public void Show(ControlPoint point)
    {
        currentPoint = point;
        contextMenuContainer.SetActive(true);
        // The panel is placed 5 screen units below the mouse position.
        contextMenuContainer.GetComponent<RectTransform>().transform.position =
            new Vector3(Input.mousePosition.x, Input.mousePosition.y - 5f, 0f);
        // The frequency field is shown and prefilled only when the current radio base supports a
        // frequency.
        if (radiobaseConfiguration.currentBase.HaveFrequency)
        {
            frequencyGO.SetActive(true);
            inputFrequency.Value = radiobaseConfiguration.currentBase.frequency;
        }
        else
        {
            frequencyGO.SetActive(false);
        }
    }

    public void Indicate()
    { 
        // Does nothing when no point is recorded.
        if (currentPoint == null) { return; }
        additionalHandler.SendCommand(currentPoint, Translator.CommandToControlPoint.Indicate, (msg) =>
        {

        });


        HideContextMenu();
    }

    public void ChangeFrequency()
    {
        List<int> values = new List<int>();
        values.Add(5); //Тип меняем значения группы
        values.Add(inputFrequency.Value);
        // HideContextMenu below can clear currentPoint before the reply arrives, so the callback
        // uses this local copy.
        ControlPoint cp = currentPoint;
        additionalHandler.SetValue(cp, Translator.CommandToControlPoint.Group_1Byte, values, (msg) =>
        {

            // On OK the point is removed locally. On any other reply, an error notification with
            // the point's id is shown.
            if (cp != null && msg == Base.OK)
            {
                cp.Delete();
            }
            else if(cp != null && msg != Base.OK)
            {
                NotificationManager.CreateNotification(NotificationsUI.NotificationType.error, "Ошибка",
                   NotificationManager.NotificationTranslation.GetTranslation(21, cp.id));
            }

        });

        HideContextMenu();
    }
}
