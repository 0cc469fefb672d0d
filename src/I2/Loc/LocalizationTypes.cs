/*
 * Declares small I2.Loc contracts and flag enums. The contracts cover a source that exposes its
 * LanguageSourceData, a parameter lookup by name, and loading an asset from a bundle by path and
 * Type, which is why System is imported.
 */
using System;

namespace I2.Loc
{
    public interface ILanguageSource
    {
        LanguageSourceData SourceData { get; set; }
    }

    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }

    public interface IResourceManager_Bundles
    {
        UnityEngine.Object LoadFromBundle(string path, Type assetType);
    }

    /// <summary>
    /// Stored as a byte, so each flag fits in one byte per translation.
    /// </summary>
    public enum TranslationFlag : byte
    {
        Normal = 1,
        AutoTranslated = 2
    }

    /// <summary>
    /// Values are powers of two, so they can be combined with bitwise OR even though the enum
    /// carries no Flags attribute.
    /// </summary>
    public enum eLanguageDataFlags
    {
        DISABLED = 1,
        KEEP_LOADED = 2,
        NOT_LOADED = 4
    }

    public enum ePluralType
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Few = 3,
        Many = 4,
        Plural = 5
    }

    public enum eSpreadsheetUpdateMode
    {
        None = 0,
        Replace = 1,
        Merge = 2,
        AddNewTerms = 3
    }
}
