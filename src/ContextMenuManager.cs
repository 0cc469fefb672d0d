/*
 * Singleton that routes context-menu requests by overload. Headbands and taggers go to the main
 * menu, and control points go to the additional menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextMenuManager : MonoBehaviour
{
    public static ContextMenuManager instance;
    [SerializeField] private ContextMenuConfigurator.ContextMenuMain contextMenuMain;
    [SerializeField] private ContextMenuAdditional contextMenuAdditional;

    private void Awake()
    {
        // A newer manager replaces any earlier one.
        if (instance != null)
        {
            Destroy(instance);
        }

        instance = this;
    }

    public void Show(HeadBand band)
    {
        contextMenuMain.Show(band);
    }

    public void Show(Tagger tag)
    {
        contextMenuMain.Show(tag);
    }

    public void Show(ControlPoint point)
    {
        contextMenuAdditional.Show(point);
    }
}
