/*
 * Shows a duration in whole seconds as "HH : MM : SS" in a child Text component. Setting Value
 * clamps negatives to zero before formatting. OnValidate refreshes the same text in the editor
 * when the serialized field changes.
 */
using Parameters;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimerUI : MultyTypeIntParameter
{
    private Text text;

    [SerializeField]
    private int timeInSeconds;

    public override int Value
    {
        get
        {
            return timeInSeconds;
        }

        set
        {
            timeInSeconds = value;
            // Example: 3725 becomes "01 : 02 : 05"; hours above 99 print with more digits.
            if (timeInSeconds < 0) timeInSeconds = 0;

            int hour = timeInSeconds / (60 * 60);
            int minute = (timeInSeconds % (60 * 60)) / 60;
            int second = timeInSeconds % 60;

            text.text = string.Format("{0:D2} : {1:D2} : {2:D2}", hour, minute, second);
        }
    }

    /// <summary>
    /// The Text is looked up here, so Value can only format once Start has run.
    /// </summary>
    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Fetches the Text on demand, since in the editor OnValidate can run before Start.
    /// </summary>
    private void OnValidate()
    {
        if (text == null)
        {
            Initialize();
        }

        int hour = timeInSeconds / (60 * 60);
        int minute = (timeInSeconds % (60 * 60)) / 60;
        int second = timeInSeconds % 60;

        text.text = string.Format("{0:D2} : {1:D2} : {2:D2}", hour, minute, second);
    }

    private void Initialize()
    {
        text = GetComponentInChildren<Text>();
    }

    /// <summary>
    /// Reads up to six digit characters as HHMMSS: "012530" gives 0*36000 + 1*3600 + 2*600 + 5*60 +
    /// 3*10 + 0 = 5130 seconds, shown as "01 : 25 : 30".
    /// </summary>
    private void InitializeNewTime(string Text)
    {
        char[] chars = Text.ToCharArray();
        timeInSeconds = 0;

        for (int i = 0; i < 6; i++)
        {
            // A string shorter than six characters throws past its end; the empty catch turns each
            // missing digit into 0.
            try
            {
                // Subtracting 48, the code of '0', turns a digit character into its value.
                chars[i] -= (char)48;

                switch (i)
                {
                    case 0:
                        Convert.ToInt32(chars[i]);
                        timeInSeconds += Convert.ToInt32(chars[i]) * 60*60 * 10;
                        break;
                    case 1:
                        timeInSeconds += Convert.ToInt32(chars[i]) * 60*60;
                        break;
                    case 2:
                        timeInSeconds += Convert.ToInt32(chars[i]) * 60 * 10;
                        break;
                    case 3:
                        timeInSeconds += Convert.ToInt32(chars[i]) * 60;
                        break;
                    case 4:
                        timeInSeconds += Convert.ToInt32(chars[i]) * 10;
                        break;
                    case 5:
                        timeInSeconds += Convert.ToInt32(chars[i]);
                        break;
                }
            }
            catch
            {
                
            }
        }

        if (text == null)
        {
            Initialize();
        }

        int hour = timeInSeconds / (60*60);
        int minute = (timeInSeconds % (60 * 60))/60;
        int second = timeInSeconds %60;

        text.text = string.Format("{0:D2} : {1:D2} : {2:D2}", hour, minute, second);
    }
}
