/*
 * Edits a duration through three text fields for hours, minutes and seconds, stored as one count
 * of seconds. Setting Value splits the seconds into the fields. Finishing an edit in any field
 * rebuilds the total from all three fields and rewrites them through InitF.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CustomTimeAdminMenu : MonoBehaviour
{
    [SerializeField]
    private InputField hourField;
    [SerializeField]
    private InputField minuteField;
    [SerializeField]
    private InputField secondField;

    private uint timeInSeconds = 0;

    public uint Value
    {
        get
        {
            return timeInSeconds;
        }

        set
        {
            timeInSeconds = value;

            // Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as "01", "02" and
            // "05".
            uint hour = timeInSeconds / (60 * 60);
            uint minute = (timeInSeconds % (60 * 60)) / 60;
            uint seconds = timeInSeconds % 60;

            hourField.text = WriteBuityTime(hour);
            minuteField.text = WriteBuityTime(minute);
            secondField.text = WriteBuityTime(seconds);
        }
    }


    private string WriteBuityTime(uint time)
    {
        if (time < 10)
        {
            return "0" + time;
        }

        return time.ToString();
    }

    void Awake()
    {
        AddListeners();
    }

    private void RemoveListeners()
    {
        hourField.onEndEdit.RemoveAllListeners();
        minuteField.onEndEdit.RemoveAllListeners();
        secondField.onEndEdit.RemoveAllListeners();
    }

    private void AddListeners()
    {
        hourField.onEndEdit.AddListener((value) => InitH(value));
        minuteField.onEndEdit.AddListener((value) => InitM(value));
        secondField.onEndEdit.AddListener((value) => InitS(value));
    }

    private void InitF(uint timeInSec)
    {
        timeInSeconds = timeInSec;

        uint hour = timeInSeconds / (60 * 60);
        uint minute = (timeInSeconds % (60 * 60)) / 60;
        uint seconds = timeInSeconds % 60;

        // The end-edit listeners are detached while the texts are rewritten and then attached
        // again.
        RemoveListeners();

        hourField.text = WriteBuityTime(hour);
        minuteField.text = WriteBuityTime(minute);
        secondField.text = WriteBuityTime(seconds);

        AddListeners();
    }

    private void InitH(string value)
    {
        uint hourInSec = 0;
        try
        {
            hourInSec = Convert.ToUInt32(value);
        }
        catch
        {
            // Text that does not parse as a non-negative whole number, such as an empty field or
            // "-1", leaves the stored time unchanged.
            return;
        }

        uint h = hourInSec;
        uint m = tryTake(minuteField);
        uint s = tryTake(secondField);

        // Only the untouched fields go through tryTake's cap of 59; the edited one does not.
        // Typing 90 minutes with 0 hours and 0 seconds gives 5400 seconds, redisplayed as
        // 01:30:00.
        InitF(h * 60 * 60 + m * 60 + s);
    }

    private void InitM(string value)
    {
        uint minuteInSec = 0;
        try
        {
            minuteInSec = Convert.ToUInt32(value);
        }
        catch
        {
            return;
        }

        uint h = tryTake(hourField);
        uint m = minuteInSec;
        uint s = tryTake(secondField);

        InitF(h * 60 * 60 + m * 60 + s);
    }

    private void InitS(string value)
    {
        uint secondInSec = 0;
        try
        {
            secondInSec = Convert.ToUInt32(value);
        }
        catch
        {
            return;
        }

        uint h = tryTake(hourField);
        uint m = tryTake(minuteField);
        uint s = secondInSec;

        InitF(h * 60 * 60 + m * 60 + s);
    }

    private uint tryTake(InputField field)
    {
        try
        {
            uint value = Convert.ToUInt32(field.text);

            // The cap of 59 also applies when the hour field is read, and unparsable text counts
            // as 0.
            if (value > 59)
            {
                return 59;
            }

            return value;
        }
        catch
        {
            return 0;
        }
    }
}
