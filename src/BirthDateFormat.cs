using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds a dot automatically after the second and fifth characters, e.g. typing 1 then 2 gives "12."
/// </summary>
public class BirthDateFormat : MonoBehaviour
{
    public InputField input;
    int prevLength;
    void Start()
    {
        input.onValueChanged.AddListener(OnValueChanged);
    }
    public void OnValueChanged(string str)
    {
        if (str.Length > 0)//If the user didn't remove everything				
        {
            // The listener is removed while the text is rewritten, so setting input.text does not
            // re-enter this method.
            input.onValueChanged.RemoveAllListeners();
            if (!char.IsDigit(str[str.Length - 1])//If the last inserted character is not a digit	
                && str[str.Length - 1] != '.')//and it is not a dot
            {
                input.text = str.Remove(str.Length - 1);//We remove the last character
                input.caretPosition = input.text.Length;
            }
            else if (str.Length == 2 || str.Length == 5)//we put the dots automatically in the correct spots
            {
                // A shorter text means the user is deleting. Backspace on "12." gives "12", which
                // is cut to "1" so the dot is not added straight back.
                if (str.Length < prevLength)
                {
                    input.text = str.Remove(str.Length - 1);
                    input.caretPosition = input.text.Length;
                }
                else
                {
                    input.text = str + ".";
                    input.caretPosition = input.text.Length;
                }

            }
            input.onValueChanged.AddListener(OnValueChanged);
        }
        // Recorded after any rewrite, so the next call compares against the text actually shown.
        prevLength = input.text.Length;
    }
}
