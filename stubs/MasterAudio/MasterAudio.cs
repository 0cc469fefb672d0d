// Stand-in for the audio manager asset's namespace (DarkTonic.MasterAudio), which src imports and does not use.
namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
    }
}
