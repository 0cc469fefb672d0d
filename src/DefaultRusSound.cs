/// <summary>
/// A VoiceSounds subclass with an empty body, adding no members.
/// </summary>
public class DefaultRusSound : VoiceSounds
{
}
