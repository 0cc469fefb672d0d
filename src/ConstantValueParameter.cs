/*
 * Writes values into one Text. Ints show as decimal, uints as eight uppercase hex digits (255
 * shows "000000FF"), and strings as given. A null string or SetActive(false) shows a dot
 * placeholder. SetActive(true) leaves the text unchanged, while SetActive(float) writes the
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstantValueParameter : MonoBehaviour
{
    [SerializeField]
    private Text valueText;

    public void SetValue(int value)
    {
        valueText.text = value.ToString();
    }

    public void SetValue(uint valueUID)
    {
        valueText.text = valueUID.ToString("X8");
    }

    public void SetValue(string value)
    {
        if (value != null)
        {
            valueText.text = value;
        }
        else
        {
            valueText.text = "•••";
        }
    }

    public void SetActive(bool flag)
    {
        if (!flag)
        {
            valueText.text = "•••";
        }
    }

    public void SetActive(float value)
    {
        valueText.text = value.ToString();
    }
}
