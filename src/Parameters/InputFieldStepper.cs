/*
 * Steps a float value by a fixed step within [minValue, maxValue] through a text field and
 * optional buttons, and exposes it as an integer count of steps. User input flows through
 * SetValue, which normalizes via SetClampedValue and then raises a string event carrying the float
 * and onValueChanged carrying the step count. mainText points at the field's text component, so
 * the base placeholder logic can write into it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Parameters
{
    public class InputFieldStepper : MultyTypeIntParameter
    {
        public delegate void OnValueChangedString(string value);

        public event OnValueChangedString OnValueStringStepperChanged;

        #region Fields

        [SerializeField]
        private float value;
        [SerializeField]
        private float minValue;
        [SerializeField]
        private float maxValue;
        [SerializeField]
        private float step;
        [SerializeField]
        private Button inc;
        [SerializeField]
        private Button dec;
        [SerializeField]
        private InputField inputField;

        #endregion Fields

        #region Properties

        #endregion Properties

        #region Methods

        public override int Value
        {
            // Value is the number of steps. Example: step 0.5 and value 2.5 give 5, and setting 3
            // stores 1.5 after normalization.
            get => Convert.ToInt32(value / step);
            set => SetClampedValue(value * step);
        }

        private void Start()
        {
            if (inc)
                inc.onClick.AddListener(() =>
                {
                    SetValue(value + step);
                });
            if (dec)
                dec.onClick.AddListener(() =>
                {
                    SetValue(value - step);
                });

            inputField.onEndEdit.AddListener(SetValueField);

            // Button clicks also mark the parameter active; typed input and the Value setter leave
            // the flag unchanged.
            if (inc)
            {
                inc.onClick.AddListener(() =>
                {
                    SetActive(true);
                });
            }
            if (dec)
            {
                dec.onClick.AddListener(() =>
                {
                    SetActive(true);
                });
            }

            // A whole-number step needs only integer input, while a fractional step needs decimal
            // input.
            if (step == Mathf.Floor(step))
            {
                inputField.contentType = InputField.ContentType.IntegerNumber;
            }
            else
            {
                inputField.contentType = InputField.ContentType.DecimalNumber;
            }

            mainText = inputField.textComponent;
        }

        private void SetValueField(string newValue)
        {
            // The placeholder and an emptied field are not numbers to apply, so the value stays as
            // it was.
            if (newValue == "•••" || newValue == "")
            {
                return;
            }

            float outValue;
            // Parsed with the invariant culture first, then with the device culture, so the
            // text shown in the device locale is accepted as well.
            if (float.TryParse(newValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out outValue)
                || float.TryParse(newValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out outValue))
            {
                SetValue(outValue);
            }
        }

        private void SetValue(float value)
        {
            SetClampedValue(value);

            OnValueStringStepperChanged?.Invoke(this.value.ToString());

            onValueChanged?.Invoke(Convert.ToInt32(this.value / step));
        }

        private void SetClampedValue(float _value)
        {
            if (step == Mathf.Floor(step))
            {
                // With a whole step the value snaps to the nearest multiple before clamping.
                // Example: step 5 and input 12 → 12/5 = 2.4 → 2 → 10.
                _value = Convert.ToInt32(_value / step) * step;
            }
            else
            {
                // With a fractional step the value is only rounded to one decimal, without
                // snapping to a step multiple. Example: 1.26 → 1.3.
                _value = (float)Math.Round(_value, 1);
            }
            this.value = Mathf.Clamp(_value, minValue, maxValue);
            if (inc)
            {
                // Buttons are disabled only at exactly the bound; clamping makes that equality
                // hold once the bound is reached.
                inc.interactable = this.value != maxValue;
            }
            if (dec)
            {
                dec.interactable = this.value != minValue;
            }
            inputField.text = $"{this.value}";
        }

        public override void SetActive(bool flag)
        {
            // The base writes "•••" into mainText, which is the field's text component assigned in
            // Start.
            base.SetActive(flag);

            if (!flag)
            {
                // Keeps the current numeric content type so it can be restored after writing the
                // dots, which either numeric type would strip.
                var content = inputField.contentType;
                inputField.contentType = InputField.ContentType.Standard;
                inputField.text = "•••";
                inputField.contentType = content;
            }
        }
        #endregion Methods
    }
}
