public static class DeviceImageEnum
{
    /// <summary>
    /// Headband image types; a headband whose type is unset (0) shows as not connected.
    /// </summary>
    public enum ImageTypeHeadband
    {
        NotConnected = 0
    }
}
