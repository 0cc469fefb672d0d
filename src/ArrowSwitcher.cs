/*
 * Turns arrow-key presses into onUp, onDown, onLeft and onRight callbacks with keyboard-style
 * auto-repeat. A fresh press fires at once through CheckGetKeyDown and restarts both timers.
 * Holding the key fires again once WAIT_TIME_AFTER_FIRST has passed since the press, and then
 * every WAIT_TIME after that. The bool passed to each callback is true while either Control key is
 * held. Nothing is read while MenuPanelSwitcher.window is WindowOpen.Updating.
 */
using UnityEngine;

public class ArrowSwitcher : MonoBehaviour
{
    public System.Action<bool> onUp, onDown, onRight, onLeft;

    private float m_sec = 0;
    /// <summary>
    /// Time since the last repeat fire; the setter clamps negative values to 0.
    /// </summary>
    private float Sec
    {
        get
        {
            return m_sec;
        }
        set
        {
            m_sec = value;
            if (m_sec < 0)
                m_sec = 0;
        }
    }
    private const float WAIT_TIME = 0.05f;

    /// <summary>
    /// wasGetKey keeps repeating alive: it is set by a fresh press and by each repeat that finds an
    /// arrow still held, and cleared when a repeat check finds none held.
    /// </summary>
    private bool lastGetKey = false;
    /// <summary>
    /// Time since the last fresh press; repeat firing stays blocked until it reaches
    /// WAIT_TIME_AFTER_FIRST.
    /// </summary>
    private float getKeyDownTime = 0;
    private bool wasGetKey;
    private const float WAIT_TIME_AFTER_FIRST = 0.5f;
    void Update()
    {
        if (MenuPanelSwitcher.window == WindowOpen.Updating)
            return;

        // Returning here means a fresh press never also counts as a repeat in the same frame.
        if (CheckGetKeyDown())//Если первое нажатие
        {
            getKeyDownTime = 0;
            Sec = 0;
            wasGetKey = true;
            return;
        }
        
        

        //ЕСЛИ НЕ первое нажатие
        Sec += Time.deltaTime;
        getKeyDownTime += Time.deltaTime;
        // Both timers start at the press, so the first repeat comes at about 0.5 s. getKeyDownTime
        // is not reset afterwards, so later repeats wait only for Sec to reach 0.05 s, which takes
        // three frames at 60 fps. If the key was released before 0.5 s, the check at 0.5 s finds
        // no arrow held and clears wasGetKey.
        if (wasGetKey && Sec >= WAIT_TIME && getKeyDownTime >= WAIT_TIME_AFTER_FIRST)
        {
            Sec = 0;
            wasGetKey = false;
            // Each arrow is checked on its own, so holding Up and Left together fires both
            // callbacks in the same frame.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                wasGetKey = true;
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    onUp?.Invoke(true);
                }
                else
                {
                    onUp?.Invoke(false);
                }
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                wasGetKey = true;
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    onDown?.Invoke(true);
                }
                else
                {
                    onDown?.Invoke(false);
                }
            }


            if (Input.GetKey(KeyCode.LeftArrow))
            {
                wasGetKey = true;
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    onLeft?.Invoke(true);
                }
                else
                {
                    onLeft?.Invoke(false);
                }
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                wasGetKey = true;
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    onRight?.Invoke(true);
                }
                else
                {
                    onRight?.Invoke(false);
                }
            }
        }
    }

    /// <summary>
    /// Fires the callback for every arrow whose key went down this frame and returns true if there
    /// was at least one, which Update treats as a fresh press.
    /// </summary>
    private bool CheckGetKeyDown()
    {
        
        bool result = false;
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            result = true;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                onUp?.Invoke(true);
            }
            else
            {
                onUp?.Invoke(false);
            }
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            result = true;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                onDown?.Invoke(true);
            }
            else
            {
                onDown?.Invoke(false);
            }
        }


        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            result = true;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                onLeft?.Invoke(true);
            }
            else
            {
                onLeft?.Invoke(false);
            }
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            result = true;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                onRight?.Invoke(true);
            }
            else
            {
                onRight?.Invoke(false);
            }
        }
        return result;
    }
}
