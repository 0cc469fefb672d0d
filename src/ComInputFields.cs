using Parameters;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row for one custom sound: a pick button, an on/off toggle and an optional numeric field, all
/// routed to CustomSoundManager under soundName.
/// </summary>
public class SoundInputField : MonoBehaviour
{
    protected string defaultName = "D\\data\\...";
    [SerializeField] protected Button button;
    [SerializeField] protected Text textNameUI;
    [SerializeField] protected CustomSoundManager.SoundNameEnum soundName;
    [SerializeField] protected Toggle toggleUI;
    [SerializeField] protected InputFieldIntParameter inputFieldParams;

    private void Start()
    {
        button.onClick.AddListener(PickSound);
        AddLIsteners();
    }

    private void AddLIsteners()
    {
        // inputFieldParams is optional, so rows without a numeric field skip its listener.
        if(inputFieldParams)
            inputFieldParams.GetComponentInChildren<InputField>().onValueChanged.AddListener(InputFieldStepper);

        toggleUI.onValueChanged.AddListener((value) => { ApplyToggle(value); });
    }

    private void RemoveListeners()
    {
        if (inputFieldParams)
            inputFieldParams.GetComponentInChildren<InputField>().onValueChanged.RemoveAllListeners();

        toggleUI.onValueChanged.RemoveAllListeners();
    }

    public bool toggle
    {
        get { return toggleUI != null && toggleUI.isOn; }
    }

    /// <summary>
    /// Sets the toggle and forwards the flag; the toggle is written without notifying
    /// onValueChanged, so the listener added above does not run again for a change made here.
    /// </summary>
    public virtual void ApplyToggle(bool flag, bool shouldupdateContainer = true)
    {
        toggleUI.SetIsOnWithoutNotify(flag);
        CustomSoundManager.PickToggle(flag, soundName, shouldupdateContainer);
    }

    private void PickSound()
    {
        CustomSoundManager.PickSound(soundName, this);
    }

    private void InputFieldStepper(string value)
    {
        // Convert.ToInt32 throws on empty or non-numeric text.
        CustomSoundManager.SetParams(soundName, Convert.ToInt32(value));
    }

    public void SetName(string name)
    {
        textNameUI.text = name;
    }
    public void RemoveName()
    {
        textNameUI.text = defaultName;
    }

    /// <summary>
    /// Listeners are detached while the value is written so a programmatic update does not call
    /// SetParams back into the manager.
    /// </summary>
    public void SetInputFieldParams(int value)
    {
        RemoveListeners();

        inputFieldParams.Value = value;

        AddLIsteners();
    }
}

/// <summary>
/// Background music variant: the same row, but addressed by soundName plus index.
/// </summary>
public class SoundInputFieldBackground : SoundInputField
{
    [SerializeField] private int index;

    /// <summary>
    /// Hides the base Start, so this row registers only the button and the background toggle, never
    /// the numeric field.
    /// </summary>
    private void Start()
    {
        button.onClick.AddListener(PickSound);
        toggleUI.onValueChanged.AddListener(PickToggle);
    }

    private void PickSound()
    {
        CustomSoundManager.SetMusicbackground(soundName, index, this);
    }

    /// <summary>
    /// Sets the toggle through isOn, so the listener added in Start applies the slot as a click
    /// does, then forwards the flag as the base row does.
    /// </summary>
    public override void ApplyToggle(bool flag, bool shouldupdateContainer = true)
    {
        toggleUI.isOn = flag;
        base.ApplyToggle(flag, shouldupdateContainer);
    }

    private void PickToggle(bool flag)
    {
        toggleUI.isOn = flag;

        CustomSoundManager.PicktoggleBackground(flag, soundName, index);
    }
}
