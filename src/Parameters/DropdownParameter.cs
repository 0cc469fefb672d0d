/*
 * Wraps a Unity Dropdown as an integer parameter whose value is the selected index. User picks are
 * forwarded to onValueChanged, setting Value from code never raises the dropdown's own event, and
 * an inactive parameter shows "•••" in its label until a value is set again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Parameters
{
    public class DropdownParameter : MultyTypeIntParameter
    {
        [SerializeField]
        private Dropdown dropdown;
        [SerializeField]
        private Text labelDropdown;
        
        public Dropdown Dropdown => dropdown;

        public override int Value
        {
            get => dropdown.value;
            set
            {
                // Unity's Dropdown ignores a set to the index it already holds, so a caption
                // overwritten with "•••" would stay. Stepping to another index first forces a
                // redraw. Example: index 2 stored, incoming 2 → set to 0, then to 2.
                if (dropdown.options.Count >= 2 && !active)
                {
                    if (value != 0)
                    {
                        dropdown.SetValueWithoutNotify(0);
                    }
                    else
                    {
                        dropdown.SetValueWithoutNotify(1);
                    }
                }

                SetActive(true);

                dropdown.SetValueWithoutNotify(value);
            }
        }

        private void Start()
        {
            // User changes reach onValueChanged only through this listener; SetValueWithoutNotify
            // in the Value setter bypasses it.
            dropdown.onValueChanged.AddListener(SetValue);
        }

        private void SetValue(int value)
        {
            onValueChanged?.Invoke(value);
        }

        public override void SetInteractable(bool value)
        {
            dropdown.interactable = value;
        }

        public override void SetActive(bool flag)
        {
            active = flag;

            // labelDropdown is optional; without it only the flag changes.
            if (!flag && labelDropdown)
            {
                labelDropdown.text = "•••";
            }
        }
    }
}
