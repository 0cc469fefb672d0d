/*
 * Pairs the control-point context menu with a full-screen closer button. Show turns on both, and
 * Hide turns off both. Hide runs on a closer click and on the inner menu's hideAction.
 */
using Parameters;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class ContextMenuAdditional : MonoBehaviour
{
    [SerializeField] private ContextMenuControlPoint contextMenuControlPoint;
    [SerializeField] private Button contextCloser;

    private void Start()
    {
        AddListeners(); 
        // The menu starts hidden after the listeners are attached.
        Hide();
    }

    public void Hide()
    {
        contextMenuControlPoint.Hide(); 
        contextCloser.gameObject.SetActive(false);
    }

    public void Show(ControlPoint point)
    {
        contextCloser.gameObject.SetActive(true);
        contextMenuControlPoint.Show(point);
    }

    private void AddListeners()
    {
        contextCloser.onClick.AddListener(() =>
        {
            Hide();
        }); 

        contextMenuControlPoint.hideAction += Hide;
    }
}
