/*
 * Writes a string, int or double into a text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsValue : MonoBehaviour
{
    [SerializeField] private Text text;

    public void Set(string value)
    {
        text.text = value;
    }

    public void Set(int value)
    {
        text.text = value.ToString();
    }

    public void Set(double value)
    {
        // An infinite value, such as a ratio divided by zero, is shown as 0, while NaN still goes
        // through ToString.
        if (double.IsInfinity(value))
        {
            text.text = "0";
            return;
        }
        text.text = value.ToString();
    }
}
