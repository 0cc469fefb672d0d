/*
 * Holds an integer clamped to [minValue, maxValue] and shows it in a text field padded to two
 * digits. Text the user enters is parsed, clamped and reported through onValueChanged. The Value
 * setter clamps and displays the value without reporting it.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Parameters
{
    public class InputFieldTimeIntParameter : MultyTypeIntParameter
    {
        #region Fields

        [SerializeField]
        private int value;
        [SerializeField]
        private int minValue;
        [SerializeField]
        private int maxValue;
        [SerializeField]
        private InputField inputField;

        #endregion Fields

        #region Properties
        public override int Value
        {
            get => value;
            set =>
                 SetClampedValue(value);
        }

        #endregion Properties

        #region Methods

        private void Start()
        {
            inputField.onEndEdit.AddListener(SetValue);
        }

        private void SetValue(string newValue)
        {
            // The parse writes into a local, so text that is not a number keeps the stored value.
            if (!int.TryParse(newValue, out int parsed)
                && !int.TryParse(newValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
            {
                // Text that parses in neither culture keeps the stored value. The field is still
                // rewritten and the event still raised, so bad input is replaced by the old
                // number.
                parsed = value;
            }
            SetClampedValue(parsed);
            onValueChanged?.Invoke(value);
        }

        private void SetClampedValue(int _value)
        {
            value = Mathf.Clamp(_value, minValue, maxValue);
            // The 00 format pads to two digits: 5 shows as "05", while 123 shows as "123".
            inputField.text = $"{value:00}";
        }

        /// <summary>
        /// Reclamps whenever the inspector changes, so edits to min or max pull the stored value
        /// into range.
        /// </summary>
        private void OnValidate()
        {
            SetClampedValue(value);
        }
        #endregion Methods
    }
}
