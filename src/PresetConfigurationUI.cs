/*
 * Shows one preset's name and id as a row, striped by position, and colours it for hover and
 * selection. Init subscribes both the row's own SelectPreset and the spawner's callback to a
 * click, and listens for onInfoChange to redraw. OnDestroy drops the info subscription. IsSelected
 * decides whether hover and exit change the colour.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class PresetConfigurationUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] private Image background;
    [SerializeField] private Text idText;
    [SerializeField] private Text nameText;
    [SerializeField] private Text createDate;
    [SerializeField] private Color evenColor;
    [SerializeField] private Color oddColor;
    [SerializeField] private List<GameObject> typeObjects;
    private Color currentColor;
    public PresetConfiguration currentConfig;
    private Action<long> onSelect;

    [Header("Color animations")]
    [SerializeField] private Color hoverColor;
    [SerializeField] private Color selectColor;
    private bool IsSelected;

    public void Init(PresetConfiguration presetConfiguration, Action<long> onselect)
    {
        currentConfig = presetConfiguration;
        UpdateInfo();
        onSelect += SelectPreset;
        onSelect += onselect;
        currentConfig.onInfoChange += UpdateInfo;
    }



    /// <summary>
    /// An even sibling index gets oddColor, so indexes 0 and 2 use oddColor and index 1 uses
    /// evenColor. Only main and tag types switch the type marker; other types leave the markers as
    /// they were.
    /// </summary>
    public void UpdateInfo()
    {
        nameText.text = currentConfig.Name;

        if (transform.GetSiblingIndex()%2==0)
        {
            currentColor = oddColor;
        }
        else
        {
            currentColor = evenColor;
        }
        background.color = currentColor;

        idText.text = currentConfig.id.ToString();
        
        switch (currentConfig.type)
        {
            case PresetConfiguration.presetType.main: ShowType(0); break;

            case PresetConfiguration.presetType.tag: ShowType(1); break;
        }
    }

    /// <summary>
    /// Only stores the stripe colour for position index. It shows once exit_animation next runs
    /// with the row unselected.
    /// </summary>
    public void SetSiblingIndex(int index)
    {
        if (index % 2 == 0)
        {
            currentColor = oddColor;
        }
        else
        {
            currentColor = evenColor;
        }
    }

    private void ShowType(int index)
    {
        for (int i = 0; i < typeObjects.Count; i++)
        {
            if (i == index)
            {
                typeObjects[i].SetActive(true);
            }
            else
            {
                typeObjects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// A non-matching UID unselects the row first, so exit_animation restores the stripe colour.
    /// </summary>
    public void SelectPreset(long uid)
    {
        if (currentConfig.UID != uid)
        {
            IsSelected = false;
            exit_animation();
            return;
        }
        IsSelected = true;
        select_animation();
    }

    private void OnDestroy()
    {
        onSelect -= SelectPreset;
        currentConfig.onInfoChange -= UpdateInfo;
    }

    /// <summary>
    /// Invokes both subscribers: this row's SelectPreset and the callback passed to Init, which in
    /// the spawner notifies every row.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        onSelect?.Invoke(currentConfig.UID);
    }


    /// <summary>
    /// Hover and exit leave a selected row in selectColor.
    /// </summary>
    private void hover_animation()
    {
        if (!IsSelected)
            background.color = hoverColor;
    }

    private void exit_animation()
    {
        if (!IsSelected)
            background.color = currentColor;
    }

    private void select_animation()
    {
        background.color = selectColor;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        hover_animation();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        exit_animation();
    }
}
