/*
 * Row for one weapon-race entry that shows the preset's weapon sprite, name, position number and
 * required kills. It reports clicks and edits to its owner. Init supplies the preset and both
 * callbacks, and InitID sets the displayed number and stripe colour. Editing the kills field
 * updates the public killsToSwitch and invokes the save callback, so the owner reads the new value
 * from the row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Parameters;

public class SpecialScenario_weaponRace_weapon : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Image weaponType;
    [SerializeField] private Text number;//текст

    [SerializeField] private Text presetNameText;
    [SerializeField] private InputFieldIntParameter killsToSwitchField;
    public PresetConfiguration currentPreset;
    private Action<int> click;
    private Action save;

    [SerializeField] private Color defaultColor;
    [SerializeField] private Color selectedColor;
    [SerializeField] private Color evenColor;
    [SerializeField] private Color oddColor;
    [SerializeField] private Image background;
    private int currentNumber;
    public int killsToSwitch;

    public void Deselect()
    {
        background.color = defaultColor;
    }

    public void Select()
    {
        background.color = selectedColor;
    }

    public void Init(PresetConfiguration preset,int killsToSwitch, Action<int> click,Action save)
    {
        currentPreset = preset;
        killsToSwitchField.Value = killsToSwitch;
        this.killsToSwitch = killsToSwitch;

        weaponType.sprite = WeaponSprites.GetSprite(preset.configTag[11]);//Пушка обозначена 11-ым тегом в пресете!!!
        presetNameText.text = preset.name;
        this.click = click;
        this.save = save;

        // Removed again in OnDestroy, so the field stops calling into a destroyed row.
        killsToSwitchField.onValueChanged += OnKillsToSwitch;
    }

    private void OnKillsToSwitch(int value)
    {
        killsToSwitch = Convert.ToInt32(value);
        save?.Invoke();
    }

    public void InitID(int id)
    {
        currentNumber = id;
        // The index is shown 1-based: index 0 displays 1, which is odd, so it gets evenColor;
        // index 1 displays 2 and gets oddColor. Deselect later restores this colour.
        id++;
        number.text = id.ToString();
        if (id % 2 == 0) defaultColor = oddColor;
        else defaultColor = evenColor;

        background.color = defaultColor;
    }

    /// <summary>
    /// Passes the zero-based index from InitID, not the displayed number.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) => click?.Invoke(currentNumber);

    private void OnDestroy()
    {
        killsToSwitchField.onValueChanged -= OnKillsToSwitch;
    }
}
