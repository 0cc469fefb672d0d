/*
 * Binds one UI toggle to one log type for the log filter. The toggle's on state is Value, and a
 * user change to it calls the callback supplied through Init. SetValue changes the state without
 * calling that callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FilterLogParameter : MonoBehaviour
{
    [SerializeField]
    private Toggle toggle;
    [SerializeField]
    private LogType logType;

    public LogType LogType
    {
        get
        {
            return this.logType;
        }
    }
    public bool Value
    {
        get
        {
            return this.toggle.isOn;
        }
        set
        {
            this.toggle.isOn = value;
        }
    }

    Action onValueChangedCallback;

    void AddListeners()
    {
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    void RemoveListeners()
    {
        toggle.onValueChanged.RemoveListener(OnValueChanged);
    }

    void OnValueChanged(bool value)
    {
        onValueChangedCallback?.Invoke();
    }

    public void Init(Action callback)
    {
        onValueChangedCallback += callback;
        AddListeners();
    }

    public void SetValue(bool value)
    {
        // The listener is removed around the assignment so that setting isOn from code does not
        // run the Init callback. Only user changes reach it.
        RemoveListeners();
        Value = value;
        AddListeners();
    }
}
