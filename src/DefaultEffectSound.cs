/// <summary>
/// An EffectSounds component that adds no members of its own.
/// </summary>
public class DefaultEffectSound : EffectSounds
{
}
