/*
 * Lets one headband element be dragged onto another to make the dragged band a slave of the target
 * band. During a drag, the dragged element stops blocking raycasts so the element beneath can
 * receive the drop. Ending or dropping restores blocking and hides the delete areas.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragDropBand : MonoBehaviour, IDropHandler, IBeginDragHandler, IEndDragHandler {

    private CanvasGroup canvasGroup;
    
    private bool isDrag = false;

    /// <summary>
    /// Looked up again on each access, so it is null when this object has no HeadbandUI, which
    /// OnDrop checks.
    /// </summary>
    private HeadbandUI headbandUI => GetComponent<HeadbandUI>();

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void OnDrop(PointerEventData eventData) {
        isDrag = false;
        canvasGroup.blocksRaycasts = true;
        DeleteAreaHeadband.DeactivateDeleteAreas();
        Debug.Log("OnDrop");

        if(headbandUI == null)
            return;
        
        // pointerDrag is the object being dragged, and only a dragged HeadbandUI is accepted.
        if(!eventData.pointerDrag.TryGetComponent(out HeadbandUI draggable))
            return;
        
        Debug.Log($"Drop on {draggable.band.admin_id} for {headbandUI.band.admin_id}");
        // Links by band id, with the dragged band as slave and this band as master.
        MasterSlaveHandler.instance.SetSlaveToMasterByID(draggable.band.id, headbandUI.band.id);
    }

    private void Update()
    {
        // Reapplied every frame, keeping raycast blocking in step with isDrag.
        if(isDrag == true)
        {
            canvasGroup.blocksRaycasts = false;
        }
        else
        {
            canvasGroup.blocksRaycasts = true;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        canvasGroup.blocksRaycasts = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        DeleteAreaHeadband.DeactivateDeleteAreas();
        isDrag = false;
        canvasGroup.blocksRaycasts = true;
    }
}
