/*
 * List entry for a preset that shows its name and id and hands the preset to the click callback
 * supplied by Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class presetUI_weaponRace : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Image background;
    [SerializeField] private Text namePreset;
    [SerializeField] private Text numberText;
    [SerializeField] private Color oddColor;
    [SerializeField] private Color evenColor;
    private Action<PresetConfiguration> click;
    private PresetConfiguration currentPreset;

    public void Init(PresetConfiguration preset, Action<PresetConfiguration> click)
    {
        currentPreset = preset;
        namePreset.text = preset.name;
        numberText.text = (preset.id).ToString();
        this.click = click;
        // The stripe colour comes from the sibling index at Init time: index 0 gets oddColor and
        // index 1 gets evenColor.
        if(transform.GetSiblingIndex() % 2 == 0)
        {
            background.color = oddColor;
        }
        else
        {
            background.color = evenColor;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        click?.Invoke(currentPreset);
    }
}
