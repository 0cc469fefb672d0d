/*
 * Holds the tuning numbers for translator polling. Each field is 0 until Default is called, which
 * sets three loop counts to 5, 3 and 3 and interval_get to 400.
 */
using UnityEngine;

public static class SettingClasses
{
    public class TranslatorSettings
    {
        public int count_loop_check_config;
        public int update_firmware_cycle_count;
        public int count_loop_get_devices;
        public int interval_get;

        public void Default()
        {
            count_loop_check_config = 5;
            update_firmware_cycle_count = 3;
            count_loop_get_devices = 3;
            interval_get = 400;
        }

    }
}
