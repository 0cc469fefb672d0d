/*
 * Shows a statistic in one Text: ints in decimal, strings as given, and uints in unpadded
 * uppercase hex, so 255 shows "FF".
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerAdminUIStatisticValue : MonoBehaviour
{
    [SerializeField]
    protected Text valueText;

    public void Set(int value)
    {
        valueText.text = value.ToString();
    }

    public void Set(string value)
    {
        valueText.text = value;
    }

    public void Set(uint value)
    {
        valueText.text = value.ToString("X");
    }
}
