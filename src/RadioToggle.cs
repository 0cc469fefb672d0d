/*
 * Wraps a Toggle as one member of a radio group. Turning it on, by code or by the user, makes the
 * Toggle non-interactable so it cannot be clicked off, and raises OnEnable with the number given
 * to SetNumber. Turning it off makes the Toggle clickable again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RadioToggle : MonoBehaviour
{
    [SerializeField]
    private Toggle toggle;
    private int number;
    [SerializeField]
    private bool startON;
    public Action<int> OnEnable;

    private bool m_isOn;
    public bool isOn {
        get 
        {
            return m_isOn;
        }
        set 
        {
            m_isOn = value;
            if (m_isOn)
            {
                toggle.interactable = false;
                OnEnable?.Invoke(number);
            }
            else
            {
                toggle.interactable = true;
            }
            toggle.isOn = m_isOn;
        } 
    }

    public void SetNumber (int num)
	{
        number = num;
	}

    private void Start()
    {
        // The start state is applied before the change listener is added, so this assignment
        // reaches OnEnable subscribers but is not echoed back through onValueChanged.
        if (startON) 
        {
           isOn = true; 
        }
        else 
        {
            isOn = false;
        }
        toggle.onValueChanged.AddListener((value) =>
        {
            isOn = value;
        });
    }


}
