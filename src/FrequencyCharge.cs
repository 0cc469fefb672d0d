/// <summary>
/// Group_1Byte sub-codes for the charging station and channel.
/// </summary>
public enum FrequencyCharge
{
    setFrequency = 5
}
