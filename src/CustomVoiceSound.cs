/*
 * Holds custom voice and music clips plus one flat toggles array, and exposes fixed slices of that
 * array as named toggle groups. Each getter copies its slice into a new array, so writing to the
 * result does not change toggles.
 */
using UnityEngine;

public class CustomVoiceSound : VoiceSounds
{
    public AudioClip countdown;

    /// <summary>
    /// The properties below read fixed offsets: 6–9, 10–13, 19–22, 29–32, 33–36, 38–47 and 48–57.
    /// The array must therefore hold at least 58 entries, or the background getters throw
    /// IndexOutOfRangeException.
    /// </summary>
    public bool[] toggles;

    public AudioClip[] menu_background = new AudioClip[10];

    public AudioClip[] game_background = new AudioClip[10];

    public bool[] end_time_toggles
    {
        get
        {
            bool[] array = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                array[i] = toggles[6 + i];
            }
            return array;
        }
    }

    /// <summary>
    /// Example: team_win_toggles[2] is a copy of toggles[12].
    /// </summary>
    public bool[] team_win_toggles
    {
        get
        {
            bool[] array = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                array[i] = toggles[10 + i];
            }
            return array;
        }
    }

    public bool[] vip_dead_toggles
    {
        get
        {
            bool[] array = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                array[i] = toggles[33 + i];
            }
            return array;
        }
    }

    public bool[] team_lead_toggles
    {
        get
        {
            bool[] array = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                array[i] = toggles[29 + i];
            }
            return array;
        }
    }

    public bool[] bomb_win_toggles
    {
        get
        {
            bool[] array = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                array[i] = toggles[19 + i];
            }
            return array;
        }
    }

    public bool[] menu_background_toggles
    {
        get
        {
            bool[] array = new bool[10];
            for (int i = 0; i < 10; i++)
            {
                array[i] = toggles[38 + i];
            }
            return array;
        }
    }

    public bool[] game_background_toggles
    {
        get
        {
            bool[] array = new bool[10];
            for (int i = 0; i < 10; i++)
            {
                array[i] = toggles[48 + i];
            }
            return array;
        }
    }
}
