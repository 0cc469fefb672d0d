/*
 * Plays a UI sound through SoundManager when the pointer clicks or enters this object. Awake turns
 * the serialized click and hover choices into delegates; the editor context menu can also redo
 * this. The pointer handlers then invoke those delegates with their own serialized index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler
{
    private Action<int> onClick;

    private Action<int> onHover;

    [SerializeField]
    private sound_button button_sound_click;

    [SerializeField]
    private int click_index;

    [SerializeField]
    private sound_button button_sound_hover;

    [SerializeField]
    private int hover_index;

    private void Awake()
    {
        UpdateActions();
    }

    /// <summary>
    /// Maps each sound_button choice to one of the four wrapper methods, and NULL clears the
    /// delegate so the handler plays nothing. A value that matches no case leaves the previous
    /// delegate in place. Changing the serialized fields at runtime has no effect until this method
    /// runs again.
    /// </summary>
    [ContextMenu("UpdateActions")]
    private void UpdateActions()
    {
        switch (button_sound_click)
        {
        case sound_button.NULL:
            onClick = null;
            break;
        case sound_button.select:
            onClick = play_button_sound_select;
            break;
        case sound_button.select_other_menu:
            onClick = play_button_sound_select_other_menu;
            break;
        case sound_button.accept:
            onClick = play_button_sound_accept;
            break;
        case sound_button.accept_other_menu:
            onClick = play_button_sound_accept_other_menu;
            break;
        }
        switch (button_sound_hover)
        {
        case sound_button.NULL:
            onHover = null;
            break;
        case sound_button.select:
            onHover = play_button_sound_select;
            break;
        case sound_button.select_other_menu:
            onHover = play_button_sound_select_other_menu;
            break;
        case sound_button.accept:
            onHover = play_button_sound_accept;
            break;
        case sound_button.accept_other_menu:
            onHover = play_button_sound_accept_other_menu;
            break;
        }
    }

    private void play_button_sound_select(int index)
    {
        SoundManager.Play_select(index);
    }

    private void play_button_sound_select_other_menu(int index)
    {
        SoundManager.Play_select_other_menu(index);
    }

    private void play_button_sound_accept(int index)
    {
        SoundManager.Play_accept(index);
    }

    private void play_button_sound_accept_other_menu(int index)
    {
        SoundManager.Play_accept_other_menu(index);
    }

    /// <summary>
    /// The null-conditional invoke makes a NULL click choice do nothing. click_index is passed
    /// unchanged to the chosen SoundManager method.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        onClick?.Invoke(click_index);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        onHover?.Invoke(hover_index);
    }
}
