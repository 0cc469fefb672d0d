/*
 * Colours a device row's background from its status and the pointer. Setting status repaints at
 * once; hovering tints only rows in the default state, and leaving restores the status colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeviceUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Colors")]
    [SerializeField] protected Color32 colorError;
    [SerializeField] protected Color32 colorDefault;
    [SerializeField] protected Color32 colorSelected;
    [SerializeField] protected Color32 colorHover;
    protected enum Status
    {
        Def, selected, error
    }
    protected Status m_status;
    protected Status status
    {
        get { return m_status; }
        set
        {
            m_status = value;

            // Routing every status change through this setter keeps the background colour in step
            // with the status.
            UpdateColorBackground();
        }
    }

    [SerializeField] protected Image background;


    protected void MouseEnter(bool value)
    {
        if(value)
        {
            // Selected and error colours take precedence over the hover tint.
            if (status == Status.selected || status == Status.error) return;
            background.color = colorHover;
        }
        else
        {
            // Leaving the row repaints from the current status instead of remembering the colour
            // shown before the hover.
            UpdateColorBackground();
        }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseEnter(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseEnter(false);
    }

    protected void UpdateColorBackground()
    {
        if (status == Status.Def)
        {
            background.color = colorDefault;
        }
        else if (status == Status.selected)
        {
            background.color = colorSelected;
        }
        else if (status == Status.error)
        {
            background.color = colorError;
        }
    }

}
