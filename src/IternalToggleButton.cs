/*
 * Flips the referenced Toggle's isOn whenever IternalToggle is called, which raises the Toggle's
 * change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class IternalToggleButton : MonoBehaviour
{
    [SerializeField]
    private Toggle toggle;
    public void IternalToggle()
    {
        toggle.isOn = !toggle.isOn;
    }
}
