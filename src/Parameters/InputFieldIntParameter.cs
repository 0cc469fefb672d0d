/*
 * Edits a clamped integer through a text field and optional increment and decrement buttons. Typed
 * text, button clicks and the Value setter all go through SetClampedValue, which clamps to
 * [minValue, maxValue], refreshes the buttons and rewrites the text; only user input also raises
 * onValueChanged. The shared active flag decides whether re-entering the same number is reported,
 * and SetActive(false) replaces the text with "•••".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Parameters
{
    public class InputFieldIntParameter : MultyTypeIntParameter
    {
        #region Fields

        /// <summary>
        /// Holds the last clamped value; an inspector value is not clamped until something is set.
        /// </summary>
        [SerializeField]
        private int m_value;
        [SerializeField]
        private int minValue;
        [SerializeField]
        private int maxValue;
        [SerializeField]
        private Button inc;
        [SerializeField]
        private Button dec;
        [SerializeField]
        private InputField inputField;

        #endregion Fields

        #region Properties

        public int MaxValue => maxValue;
        public int MinValue => minValue;

        public override int Value
        {
            get => m_value;
            set => SetClampedValue(value);
        }

        #endregion Properties

        #region Methods

        private void SetClampedValue(int _value)
        {
            try
            {
                m_value = Mathf.Clamp(_value, minValue, maxValue);
                if (inc)
                {
                    // A button is enabled only while the field is interactable and the value is
                    // not at its bound. Example: min 1, max 10, input 15 → 10, so inc is disabled
                    // and dec stays enabled.
                    inc.interactable = inputField.interactable && m_value != maxValue;
                }
                if (dec)
                {
                    dec.interactable = inputField.interactable && m_value != minValue;
                }
                inputField.text = m_value.ToString();

                // Any set, from code or from the user, marks the parameter active, so
                // SetValueField treats the shown number as real.
                active = true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        private void Start()
        {
            if (inc)
                inc.onClick.AddListener(() =>
                {
                    SetValue(m_value + 1);
                });

            if (dec)
                dec.onClick.AddListener(() =>
                {
                    SetValue(m_value - 1);
                });

            inputField.onEndEdit.AddListener(SetValueField);
            // IntegerNumber makes the field reject non-digit input, so onEndEdit normally receives
            // a parsable number.
            inputField.contentType = InputField.ContentType.IntegerNumber;
        }

        public void SetInteractive(bool flag)
        {
            // This enables both buttons even at a bound; the next set reapplies the bound checks.
            inputField.interactable = flag;
            if (inc)
            {
                inc.interactable = flag;
            }
            if (dec)
            {
                dec.interactable = flag;
            }
        }

        private void SetValueField(string newValue)
        {
            try
            {
                // Restores the numeric content type after SetActive. Text that fails to parse is
                // ignored and leaves m_value unchanged.
                inputField.contentType = InputField.ContentType.IntegerNumber;

                int text;
                if (int.TryParse(newValue, out text))
                {
                    if (text == m_value)
                    {
                        if (active)
                        {
                            //пришел такой же размер, как и тот, что был
                            //сообщать об этом не стоит
                            return;
                        }
                        else
                        {
                            // While inactive the field shows "•••", so the same number typed back
                            // must still be applied and reported to make the parameter active.
                            SetValue(text);
                        }
                    }
                    else
                    {
                        SetValue(text);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }

        private void SetValue(int value)
        {
            SetClampedValue(value);
            // Reports Value after clamping, so listeners get the stored number rather than the
            // typed one.
            onValueChanged?.Invoke(Value);
        }

        public override void SetActive(bool flag)
        {
            active = flag;

            if (!flag)
            {
                // Under IntegerNumber the field would strip the dots, so the type is switched to
                // Standard for the write and restored afterwards.
                inputField.contentType = InputField.ContentType.Standard;
                inputField.text = "•••";
                inputField.contentType = InputField.ContentType.IntegerNumber;
            }
        }

        #endregion Methods
    }
}
