/*
 * One list row for a control point. Init binds the point, shows its id and name, enables only the
 * first type image and refreshes the background colour. The row follows renames through
 * onNameChanged and unsubscribes in OnDestroy. A right click opens the context menu for the point,
 * and any other button opens its configuration.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AdditionalUI : DeviceUI, IPointerClickHandler
{
    [SerializeField] Text idText = null;
    [SerializeField] GameObject[] typeImage = null;
    [SerializeField] Text nameText = null;

    private AdditionalDevice m_currentAdditional;
    private ControlPoint currentCP;

    public AdditionalDevice currentAdditional { get => m_currentAdditional; private set => m_currentAdditional = value; }
    public additionalUIType type;

    public enum additionalUIType
    {
        controlPoint = 0,
        bomb,
    }

    public void Init(ControlPoint CP)
    {
        currentAdditional = CP;
        currentCP = CP;
        type = additionalUIType.controlPoint;
        idText.text = currentCP.id.ToString();

        // All images are switched off first, so only the first one stays visible.
        for(int i = 0; i < typeImage.Length; i++)
        {
            typeImage[i].SetActive(false);
        }
        typeImage[0].SetActive(true);

        nameText.text = CP.Name;
        CP.onNameChanged += OnNameChanged;


        UpdateColorBackground();
    }

    private void OnNameChanged()
    {
        nameText.text = currentAdditional.Name;
    }

    /// <summary>
    /// Detaching the handler stops a destroyed row from being called when the point is renamed
    /// later.
    /// </summary>
    private void OnDestroy()
    {
        if (currentCP != null)
            currentCP.onNameChanged -= OnNameChanged;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(eventData.button == PointerEventData.InputButton.Right)
        {
            ContextMenuManager.instance.Show(currentCP);
        } else
        {
            ControlPointConfiguration.instance.InitConfiguration(currentCP);
        }
    }
}
