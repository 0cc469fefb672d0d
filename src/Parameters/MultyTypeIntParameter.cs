/*
 * Base for UI parameters that expose an integer Value and report user changes through
 * onValueChanged. It keeps the active flag, and its SetActive shows "•••" in mainText when
 * deactivated. Subclasses assign mainText or override SetActive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Parameters
{
    public abstract class MultyTypeIntParameter : MonoBehaviour
    {
        public OnValueChanged onValueChanged;

        /// <summary>
        /// Starts false until SetActive(true) or a subclass sets it.
        /// </summary>
        protected bool active = false;
        //Main text
        protected Text mainText;

        public abstract int Value { get; set; }

        public virtual void SetActive(bool flag)
        {
            active = flag;
            // mainText may be unassigned in a subclass; the exception is swallowed, so only the
            // flag changes.
            try
            {
                if (!flag)
                {
                    mainText.text = "•••";
                }
            }
            catch
            {
            }
        }

        public bool GetActive()
        {
            return active;
        }

        public virtual void SetInteractable(bool value)
        {

        }

        public void RemoveEvents()
        {
            // Drops every subscriber, including ones added by other components.
            onValueChanged = null;
        }
    }
}
