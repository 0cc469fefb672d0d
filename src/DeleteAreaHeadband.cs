using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A drop zone that deletes the headband whose card is dropped on it. While a card is dragged over
/// the zone the area is active and the card shows its delete colour.
/// </summary>
public class DeleteAreaHeadband : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    private static readonly List<DeleteAreaHeadband> areas = new List<DeleteAreaHeadband>();

    [SerializeField] private bool withTaggers;

    private HeadbandUI markedBand;

    private void OnEnable()
    {
        areas.Add(this);
    }

    private void OnDisable()
    {
        Deactivate();
        areas.Remove(this);
    }

    /// <summary>
    /// Ends the delete look of every area: the cards marked for deleting get their normal colour
    /// back.
    /// </summary>
    public static void DeactivateDeleteAreas()
    {
        areas.RemoveAll(area => area == null);
        foreach (DeleteAreaHeadband area in areas)
        {
            area.Deactivate();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        HeadbandUI draggable = DraggedBand(eventData);
        if (draggable == null)
        {
            return;
        }

        Deactivate();
        markedBand = draggable;
        markedBand.SetDeleteColor(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Deactivate();
    }

    /// <summary>
    /// The card's band is removed from the base, with or without its taggers as this area is set;
    /// the card goes once the base confirms.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        Deactivate();

        HeadbandUI draggable = DraggedBand(eventData);
        if (draggable == null)
        {
            return;
        }

        Debug.Log($"Delete headband {draggable.band.admin_id}");
        HeadbandHandler.instance.DeleteHeadband(draggable.band, withTaggers);
    }

    /// <summary>
    /// The dragged card's HeadbandUI, or null when nothing with a band is dragged.
    /// </summary>
    private static HeadbandUI DraggedBand(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
        {
            return null;
        }
        if (!eventData.pointerDrag.TryGetComponent(out HeadbandUI draggable) || draggable.band == null)
        {
            return null;
        }
        return draggable;
    }

    private void Deactivate()
    {
        if (markedBand != null)
        {
            markedBand.SetDeleteColor(false);
        }
        markedBand = null;
    }
}
