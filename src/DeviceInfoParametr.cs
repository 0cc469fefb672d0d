/*
 * Base for a device parameter display that gates reads and writes of the abstract Value behind an
 * active flag. While inactive, GetInt leaves the caller's variable untouched and SetInt is
 * ignored. A subclass must assign mainText before SetActive(false) or HideText is called.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class DeviceInfoParametr : MonoBehaviour
{
    private bool active;
    public abstract int Value { get; set; }
    protected Text mainText;

    public void GetInt(ref int parametr)
    {
        if (active) parametr = Value;
    }

    public void SetInt(int value)
    {
        if (active) Value = value;
    }

    public void SetActiveSample(int value, int sample)
    {
        // Deactivates only when the value differs from the sample and the parameter is currently
        // active.
        if (value != sample && active) SetActive(false);
    }

    public virtual void SetActive(bool flag)
    {
        active = flag;
        if (!flag) mainText.text = "•••";
    }

    public bool GetActive()
    {
        return active;
    }

    public virtual void HideText()
    {
        mainText.text = "";
    }
}
