/*
 * Holds an unsigned integer kept within minValue and maxValue, edited by typing or with the
 * increment and decrement buttons. Every path goes through SetClampedValue, which stores the
 * clamped value, disables the button that would step past a bound and rewrites the field text.
 * Only typed edits raise onValueChanged; the buttons, the Value setter and OnValidate update
 * without raising it.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldUIntParameter : MonoBehaviour
{
    [SerializeField] private uint value;

    [SerializeField] private uint minValue;
    [SerializeField] private uint maxValue;

    [SerializeField] private Button inc;
    [SerializeField] private Button dec;

    [SerializeField] private InputField inputField;

    public OnValueChanged onValueChanged;

    public uint Value
    {
        get => value;
        set => SetClampedValue(value);
    }

    private void Start()
    {
        if (inc)
        {
            // The closures read the field at click time, so each click steps from the current
            // value.
            inc.onClick.AddListener(delegate { SetClampedValue(value + 1); });
        }
        
        if (dec)
        {
            dec.onClick.AddListener(delegate { SetClampedValue(value - 1); });
        }
        
        inputField.onEndEdit.AddListener(SetValueField);
    }

    public void SetInteractive(bool flag)
    {
        inputField.interactable = flag;
        if (inc)
        {
            // Even when flag is true, a button stays disabled while the value sits at its bound.
            inc.interactable = flag && value != maxValue;
        }
        
        if (dec)
        {
            dec.interactable = flag && value != minValue;
        }
    }

    void SetValueField(string newValue)
    {
        try
        {
            uint parsed;
            // Tries the current culture first, then the invariant culture. Input that neither
            // accepts, such as empty, negative or above uint.MaxValue, throws, and the catch
            // leaves the stored value unchanged.
            if (!uint.TryParse(newValue, out parsed))
                parsed = uint.Parse(newValue, CultureInfo.InvariantCulture);

            SetValue(parsed);
        }
        catch
        {
        }
    }

    void SetValue(uint value)
    {
        SetClampedValue(value);
        onValueChanged?.Invoke(Value);
    }

    void SetClampedValue(uint _value)
    {
        // Any exception here, such as one from an unassigned inputField, is swallowed after value
        // has already been stored.
        try
        {
            // Example: with min 1 and max 10, an input of 15 stores 10, disables inc and rewrites
            // the field to "10".
            value = ClampUint(_value, minValue, maxValue);

            if (inc)
            {
                inc.interactable = value != maxValue;
            }
            
            if (dec)
            {
                dec.interactable = value != minValue;
            }
            
            inputField.text = value.ToString();
        }
        catch
        {
        }
    }

    private uint ClampUint(uint value, uint min, uint max)
    {
        if (value < min) return min;
        if (value > max) return max;

        return value;
    }

    public void SetActive(bool flag)
    {
        // SetActive(true) changes nothing, so the masked text stays until the next value is set.
        if (!flag)
        {
            inputField.text = "•••";
        }
    }

    private void OnValidate()
    {
        // Re-clamps and refreshes the display whenever the inspector values change.
        SetClampedValue(value);
    }

    public delegate void OnValueChanged(uint value);
}
