// Stand-in for the text asset's namespace (TMPro), which src imports and does not use.
namespace TMPro
{
    public static class TMP_Settings
    {
    }
}
