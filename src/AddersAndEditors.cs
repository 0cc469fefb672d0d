/*
 * Base for panels that hide by turning off their canvas group.
 */
using UnityEngine;

public abstract class AddersAndEditors : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    public virtual void Show()
    {

    }
    
    public virtual void Hide()
    {
        canvasGroup.AlphaAndRaycastAndInteractiveToggle(false);
    }
}
