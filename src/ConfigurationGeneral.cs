/*
 * Reports whether a string converts to Int32 or decimal with System.Convert: true on success,
 * false on any exception. For example, "12" passes the integer check and "1.5" fails it.
 */
using UnityEngine;

public static class ConfigurationGeneral
{
    public static bool CheckErrorInteger(string value)
    {
        try
        {
            System.Convert.ToInt32(value);
            return true;
        }
        catch
        {
            return false;
        }
    }
    public static bool CheckErrorDecimal(string value)
    {
        try
        {
            System.Convert.ToDecimal(value);
            return true;
        }
        catch
        {
            return false;
        }
    }

}
