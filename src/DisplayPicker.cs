/*
 * Shows one display as a tile sized to that display's aspect ratio and colored as main, picked or
 * unpicked, with a hover tint only on tiles that are neither. Init must run first, since every
 * handler reads the display, index and flags it stores. Clicking a non-main tile writes its index
 * as the additional display number in the shared MonitorSettingsHandler settings and asks the
 * handler to apply them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DisplayPicker : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image displayImage;
    [SerializeField] private Text numberText;
    [SerializeField] private RectTransform rect;

    private Display currentDisplay;
    private int m_currentIndex;
    private bool isMain;
    [SerializeField] private Color mainColor;
    [SerializeField] private Color additionalColor;
    [SerializeField] private Color noneColor;
    [SerializeField] private Color hoverColor;
    private bool m_isPicked;
    float widthDefault = 212;
    float heightDefault = 243;

    private int currentIndex
    {
        get { return m_currentIndex; }
        set 
        {
            // Keeps the label in step with the index, so the tile shows the number a click will
            // store.
            m_currentIndex = value;
            numberText.text = m_currentIndex.ToString();
        }
    }
    private bool isPicked
    {
        get { return m_isPicked; }
        set 
        { 
            m_isPicked = value;
            Recolor();
        }
    }

    public void Init(Display display, int index, bool isMain, bool isPicked)
    {
        currentDisplay = display;

        currentIndex = index;
        // isMain is set before isPicked because the isPicked setter recolors, and Recolor checks
        // isMain first.
        this.isMain = isMain;
        this.isPicked = isPicked;

        InitSize();
    }

    private void InitSize()
    {
        float aspect = currentDisplay.systemWidth / (float)currentDisplay.systemHeight;
        // Height stays fixed and width follows the aspect ratio; a 1920 by 1080 display gives
        // about 376.9 by 243.
        rect.sizeDelta = new Vector2(widthDefault*aspect, heightDefault);
    }

    private void Recolor()
    {
        // Main takes precedence over picked, so a main display that is also picked shows
        // mainColor.
        if(isMain)
        {
            displayImage.color = mainColor;
            return;
        }
        if(isPicked)
        {
            displayImage.color = additionalColor;
            return;
        }
        else
        {
            displayImage.color = noneColor;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isMain)
            return;

        Debug.Log("Picked display "+ currentIndex);

        MonitorSettingsHandler.instance.userDisplaysSettings.additionalDisplay.number = currentIndex;
        MonitorSettingsHandler.instance.SetSettingsOnDisplays();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isMain || isPicked)
            return;

        displayImage.DOColor(hoverColor, .2f);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (isMain || isPicked)
            return;

        displayImage.DOColor(noneColor, .2f);
    }
}
