/*
 * Wraps the InputField on the same object and raises onValueChanged with the text when editing
 * ends. The Value setter detaches that listener during its own assignment, so text written from
 * code does not report back through onValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class StringInputField : MonoBehaviour
{
    public delegate void OnValueChanged(string value);
    public OnValueChanged onValueChanged;

    private InputField inputField;
    public string Value
    {
        get
        {
            return inputField.text;
        }
        set
        {
            inputField.onEndEdit.RemoveListener(SetValue);

            inputField.text = value;

            inputField.onEndEdit.AddListener(SetValue);
        }
    }

    void Awake()
    {
        // The InputField is fetched in Awake, so Value works for other components from their Start
        // onward.
        inputField = GetComponent<InputField>();
    }

    private void Start()
    {
        inputField.onEndEdit.AddListener(SetValue);
    }

    private void SetValue(string value)
    {
        onValueChanged?.Invoke(value);
    }
}
