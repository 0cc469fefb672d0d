/*
 * Tab-like switcher that shows its own canvases, colors its image and hides the switchers listed
 * in combineSwitchers. A left click, or any click when HaveSecondMenu is false, calls Show. Show
 * sets isEnabled and writes menuType to AutomaticDeviceConfiguration.currentWindow, and
 * OptionSwitherMenu later reads both. A right click with a second menu opens the
 * IRightClickSwitcher instead and disables this switcher's canvases. Awake sets the starting state
 * from shouldStartOnAwake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionsSwitcher : MonoBehaviour, IPointerClickHandler
{
    [Header("Colors")]
    [SerializeField] Color colorOn;
    [SerializeField] Color colorOff;
    [SerializeField] Image coloredImage;

    [Header("Canvases to Show")]
    [SerializeField] List<Canvas> listCanvasesShow;

    [Header("Main button settings")]
    [SerializeField] private bool shouldStartOnAwake;

    [Header("Combinate buttons")]
    [SerializeField] private List<OptionsSwitcher> combineSwitchers;

    [Header("RightClick")]
    [SerializeField] private bool HaveSecondMenu;
    [SerializeField] private GameObject rightClickCanvasGO;
    private IRightClickSwitcher rightClickCanvas;

    [Header("Menu type")]
    [SerializeField] private ConfigurationWindowOpen menuType;
    [SerializeField] private bool interactive = true;

    public bool isEnabled {get; private set;}
    public ConfigurationWindowOpen MenuType
    {
        get {
            return menuType;
        }
    }

    #region Unity Methods
    void Awake()
    {
        if (HaveSecondMenu)
        {
            // When HaveSecondMenu is set, rightClickCanvasGO must carry an IRightClickSwitcher.
            // The lookup happens once, here.
            rightClickCanvas = rightClickCanvasGO.GetComponent<IRightClickSwitcher>();
        }

        AwakeChecker();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // When interactive is false, every click is ignored, including the right click.
        if (interactive)
        {
            if (HaveSecondMenu)
            {
                // With a second menu, a middle click does nothing.
                if (eventData.button == PointerEventData.InputButton.Left)
                {
                    Show();
                }
                else if (eventData.button == PointerEventData.InputButton.Right)
                {
                    ShowRightClickMenu();
                }
            }
            else
            {
                Show();
            }
        }
    }


    #endregion
    #region Private Methods

    [ContextMenu("Show")]
    private void Show() // включает себя и выключает остальных 
    {
        AutomaticDeviceConfiguration.currentWindow = menuType;
        isEnabled = true;

        // Hide is private but can be called on the other instances because they are the same
        // class. It clears their isEnabled, canvases, color and right-click menus.
        foreach (OptionsSwitcher combineSwither in combineSwitchers)
        {
            combineSwither.Hide();
        }

        // turn on this
        coloredImage.color = colorOn;
        foreach (Canvas item in listCanvasesShow)
        {
            item.enabled = true;
        }

        // A normal show always closes this switcher's own right-click menu.
        if (HaveSecondMenu)
        {
            rightClickCanvas.Hide();
        }
    }

    private void ShowRightClickMenu() // включает себя и выключает остальных 
    {

        // The right-click path leaves isEnabled and currentWindow as they were. It keeps the image
        // colored on while its canvases are off.
        foreach (OptionsSwitcher combineSwither in combineSwitchers)
        {
            combineSwither.Hide();
        }

        // turn on this
        coloredImage.color = colorOn;
        foreach (Canvas item in listCanvasesShow)
        {
            item.enabled = false;
        }


        // This always holds here, because ShowRightClickMenu is reached only when HaveSecondMenu
        // is true.
        if (HaveSecondMenu)
        {
            rightClickCanvas.Show();
        }
    }

    private void Hide() // только себя 
    {
        isEnabled = false;
        // turn off this
        foreach (Canvas item in listCanvasesShow)
        {
            item.enabled = false;
        }

        //switch color on image
        coloredImage.color = colorOff;

        if (HaveSecondMenu)
        {
            rightClickCanvas.Hide();
        }
    }

    private void AwakeChecker()
    {
        // The starting state does not touch combined switchers or currentWindow. Two switchers
        // that both start on stay on together until a click.
        if (shouldStartOnAwake)
        {
            isEnabled = true;
            foreach (Canvas item in listCanvasesShow)
            {
                item.enabled = true;
            }
            coloredImage.color = colorOn;
        }
        else
        {
            foreach (Canvas item in listCanvasesShow)
            {
                item.enabled = false;
            }
            coloredImage.color = colorOff;
        }
    }

    #endregion
    #region Public Methods
    public void OpenMenu()
    {
    }
    #endregion
}
