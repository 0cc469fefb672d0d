/*
 * Shows one page of a list of canvas groups at a time and hides the others. The page at index
 * firstShow opens at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeaderSwitchers : MonoBehaviour
{
    [SerializeField] private List<CanvasGroup> canvasGroups;
    [SerializeField] private int firstShow;

    private void Start()
    {
        Show(firstShow);
    }

    #region Private methods
    private void HideAll()
    {
        foreach (CanvasGroup item in canvasGroups)
        {
            item.AlphaAndRaycastAndInteractiveToggle(false);
        }
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Show page by index
    /// </summary>
    /// <param name="index"></param>
    public void Show(int index)
    {
        // An index past the end logs an error and leaves the current page showing.
        if (index >= canvasGroups.Count)
        {
            Debug.LogError("Index >= count");
            return;
        }
        // Every group is hidden first, so only the requested page ends up toggled on.
        HideAll();


        canvasGroups[index].AlphaAndRaycastAndInteractiveToggle(true);
    }

    #endregion
}
