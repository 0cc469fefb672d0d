/*
 * Exposes a Unity Toggle as a 0/1 integer parameter and forwards user toggles to onValueChanged.
 * Both setters detach the forwarding listener around the write, so assigning from code changes the
 * toggle without reporting it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Parameters
{
    public class ToggleParameter : MultyTypeIntParameter
    {
        #region Fields

        [SerializeField]
        private Toggle toggle;

        #endregion

        #region Properties

        public override int Value
        {
            get => Convert.ToInt32(toggle.isOn);
            set
            {
                // Removing the listener first stops the isOn change from reaching SetValue and
                // onValueChanged.
                toggle.onValueChanged.RemoveListener(SetValue);
                // Any nonzero value turns the toggle on, so setting 2 makes Value read back 1.
                toggle.isOn = Convert.ToBoolean(value);
                toggle.onValueChanged.AddListener(SetValue);
            }
        }

        public bool ValueBool
        {
            get => toggle.isOn;
            set
            {
                toggle.onValueChanged.RemoveListener(SetValue);
                toggle.isOn = value;
                toggle.onValueChanged.AddListener(SetValue);
            }
        }

        #endregion

        #region Unity

        private void Start()
        {
            toggle.onValueChanged.AddListener(SetValue);
        }

        #endregion

        #region Methods

        private void SetValue(bool value)
        {
            onValueChanged?.Invoke(Convert.ToInt32(value));
        }

        #endregion
    }
}
