/// <summary>
/// A VoiceSounds component that adds no members of its own.
/// </summary>
public class DefaultEngSound : VoiceSounds
{
}
