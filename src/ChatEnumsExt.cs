/*
 * Display names and tooltips of the settings enums in region-ChatEnums.cs, and what a language
 * needs: its culture code and the glyph ranges its script is drawn with.
 */
using IxroTra.Resources;

namespace IxroTra;

/// <summary>
/// Name and Code read the same table, so a language missing from it makes both throw
/// KeyNotFoundException. RequiredGlyphRanges uses its own switch instead and returns 0, meaning no
/// extra range, for every language it does not list.
/// </summary>
internal static class LanguageOverrideExt
{
    /// <summary>Each language's own name for itself, and its culture code.</summary>
    private static readonly Dictionary<LanguageOverride, (string Name, string Code)> Languages = new()
    {
        [LanguageOverride.ChineseSimplified] = ("简体中文", "zh-Hans"),
        [LanguageOverride.ChineseTraditional] = ("繁體中文", "zh-Hant"),
        [LanguageOverride.Dutch] = ("Nederlands", "nl"),
        [LanguageOverride.English] = ("English", "en"),
        [LanguageOverride.French] = ("Français", "fr"),
        [LanguageOverride.German] = ("Deutsch", "de"),
        [LanguageOverride.Greek] = ("Ελληνικά", "el"),
        [LanguageOverride.Japanese] = ("日本語", "ja"),
        [LanguageOverride.PortugueseBrazil] = ("Português (Brasil)", "pt-BR"),
        [LanguageOverride.Romanian] = ("Română", "ro"),
        [LanguageOverride.Russian] = ("Русский", "ru"),
        [LanguageOverride.Spanish] = ("Español", "es"),
        [LanguageOverride.Swedish] = ("Svenska", "sv"),
        [LanguageOverride.Italian] = ("Italiano", "it"),
        [LanguageOverride.Korean] = ("한국어", "ko"),
        [LanguageOverride.Norwegian] = ("Norsk", "nb"),
        [LanguageOverride.Catalan] = ("Català", "ca"),
        [LanguageOverride.Czech] = ("Čeština", "cs"),
        [LanguageOverride.Danish] = ("Dansk", "da"),
        [LanguageOverride.Finnish] = ("Suomi", "fi"),
        [LanguageOverride.Hungarian] = ("Magyar", "hu"),
        [LanguageOverride.Polish] = ("Polski", "pl"),
        [LanguageOverride.PortuguesePortugal] = ("Português (Portugal)", "pt-PT"),
        [LanguageOverride.Turkish] = ("Türkçe", "tr"),
        [LanguageOverride.Ukrainian] = ("Українська", "uk"),
    };

    /// <summary>
    /// None is checked before the lookup because the table has no entry for it. The other names are
    /// each language's name in its own script, so German shows as "Deutsch" whatever the interface
    /// language.
    /// </summary>
    internal static string Name(this LanguageOverride language) =>
        language == LanguageOverride.None ? Language.LanguageOverride_None : Languages[language].Name;

    /// <summary>
    /// Unlike Name, this has no None guard: Code(LanguageOverride.None) throws
    /// KeyNotFoundException, so callers must rule None out first. For example, PortugueseBrazil
    /// gives "pt-BR" and Norwegian gives "nb".
    /// </summary>
    internal static string Code(this LanguageOverride language) => Languages[language].Code;

    /// <summary>The ranges the language's script needs beyond the default font's; none for most.</summary>
    internal static ExtraGlyphRanges RequiredGlyphRanges(this LanguageOverride language) => language switch
    {
        LanguageOverride.ChineseSimplified => ExtraGlyphRanges.ChineseSimplifiedCommon,
        LanguageOverride.ChineseTraditional => ExtraGlyphRanges.ChineseFull,
        LanguageOverride.Japanese => ExtraGlyphRanges.Japanese,
        LanguageOverride.Korean => ExtraGlyphRanges.Korean,
        LanguageOverride.Russian or LanguageOverride.Ukrainian => ExtraGlyphRanges.Cyrillic,
        LanguageOverride.Greek => ExtraGlyphRanges.Greek,
        LanguageOverride.Czech or LanguageOverride.Hungarian or LanguageOverride.Polish
            or LanguageOverride.Romanian or LanguageOverride.Turkish => ExtraGlyphRanges.LatinExtended,
        _ => 0,
    };
}

/// <summary>
/// The setting is a set of flags, since FontManager tests each one with HasFlag, but this names
/// only a single flag. A value of 0 or a combination of flags matches no arm and falls back to the
/// enum's ToString instead of throwing.
/// </summary>
internal static class ExtraGlyphRangesExt
{
    /// <summary>
    /// Each arm reads a localised string from Language, so the label follows whatever resource
    /// culture is in force when it is called.
    /// </summary>
    internal static string Name(this ExtraGlyphRanges ranges) => ranges switch
    {
        ExtraGlyphRanges.ChineseFull => Language.ExtraGlyphRanges_ChineseFull_Name,
        ExtraGlyphRanges.ChineseSimplifiedCommon => Language.ExtraGlyphRanges_ChineseSimplifiedCommon_Name,
        ExtraGlyphRanges.Cyrillic => Language.ExtraGlyphRanges_Cyrillic_Name,
        ExtraGlyphRanges.Japanese => Language.ExtraGlyphRanges_Japanese_Name,
        ExtraGlyphRanges.Korean => Language.ExtraGlyphRanges_Korean_Name,
        ExtraGlyphRanges.Thai => Language.ExtraGlyphRanges_Thai_Name,
        ExtraGlyphRanges.Vietnamese => Language.ExtraGlyphRanges_Vietnamese_Name,
        ExtraGlyphRanges.LatinExtended => Language.ExtraGlyphRanges_LatinExtended_Name,
        ExtraGlyphRanges.Greek => Language.ExtraGlyphRanges_Greek_Name,
        _ => ranges.ToString(),
    };
}

/// <summary>
/// Name and Tooltip cover the same two modes, and both throw ArgumentOutOfRangeException for any
/// other value, such as a number cast to KeybindMode. A new mode needs an arm in each.
/// </summary>
internal static class KeybindModeExt
{
    internal static string Name(this KeybindMode mode) => mode switch
    {
        KeybindMode.Flexible => Language.KeybindMode_Flexible_Name,
        KeybindMode.Strict => Language.KeybindMode_Strict_Name,
        _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null),
    };

    /// <summary>
    /// This shares its two arms with Name, so each mode keeps a matching label and tooltip.
    /// </summary>
    internal static string Tooltip(this KeybindMode mode) => mode switch
    {
        KeybindMode.Flexible => Language.KeybindMode_Flexible_Tooltip,
        KeybindMode.Strict => Language.KeybindMode_Strict_Tooltip,
        _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null),
    };
}

/// <summary>
/// None here is an ordinary choice with its own label, not an error case. Only values outside None,
/// Left and Right throw.
/// </summary>
internal static class CommandHelpSideExt
{
    internal static string Name(this CommandHelpSide side) => side switch
    {
        CommandHelpSide.None => Language.CommandHelpSide_None,
        CommandHelpSide.Left => Language.CommandHelpSide_Left,
        CommandHelpSide.Right => Language.CommandHelpSide_Right,
        _ => throw new ArgumentOutOfRangeException(nameof(side), side, null),
    };
}

/// <summary>
/// There are five positions, None included. Any other value throws ArgumentOutOfRangeException.
/// </summary>
internal static class PreviewPositionExt
{
    internal static string Name(this PreviewPosition position) => position switch
    {
        PreviewPosition.None => Language.Options_Preview_None,
        PreviewPosition.Inside => Language.Options_Preview_Inside,
        PreviewPosition.Top => Language.Options_Preview_Top,
        PreviewPosition.Bottom => Language.Options_Preview_Bottom,
        PreviewPosition.Tooltip => Language.Options_Preview_Tooltip,
        _ => throw new ArgumentOutOfRangeException(nameof(position), position, null),
    };
}

/// <summary>
/// Labels come from TelrotroStrings rather than Language, as for NameFormMode below. An unlisted
/// value throws.
/// </summary>
internal static class WorldSuffixModeExt
{
    internal static string Name(this WorldSuffixMode mode) => mode switch
    {
        WorldSuffixMode.Never => TelrotroStrings.NameDisplay_WorldSuffix_Never,
        WorldSuffixMode.OtherWorldOnly => TelrotroStrings.NameDisplay_WorldSuffix_OtherWorldOnly,
        WorldSuffixMode.Always => TelrotroStrings.NameDisplay_WorldSuffix_Always,
        _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null),
    };
}

/// <summary>
/// This has the same shape as WorldSuffixModeExt: three modes read from TelrotroStrings, and
/// anything else throws ArgumentOutOfRangeException.
/// </summary>
internal static class NameFormModeExt
{
    internal static string Name(this NameFormMode mode) => mode switch
    {
        NameFormMode.Full => TelrotroStrings.NameDisplay_NameForm_Full,
        NameFormMode.FirstNameOnly => TelrotroStrings.NameDisplay_NameForm_FirstNameOnly,
        NameFormMode.Initials => TelrotroStrings.NameDisplay_NameForm_Initials,
        _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null),
    };
}

/// <summary>
/// Neither method takes this, so they are called as UnreadModeExt.Name(mode) rather than as
/// extension methods.
/// </summary>
internal static class UnreadModeExt
{
    internal static string Name(UnreadMode mode) => mode switch
    {
        UnreadMode.All => Language.UnreadMode_All,
        UnreadMode.Unseen => Language.UnreadMode_Unseen,
        UnreadMode.None => Language.UnreadMode_None,
        _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null),
    };

    /// <summary>
    /// Unlike Name, an unknown value gives null here rather than throwing, so callers must handle a
    /// missing tooltip.
    /// </summary>
    internal static string? Tooltip(UnreadMode mode) => mode switch
    {
        UnreadMode.All => Language.UnreadMode_All_Tooltip,
        UnreadMode.Unseen => Language.UnreadMode_Unseen_Tooltip,
        UnreadMode.None => Language.UnreadMode_None_Tooltip,
        _ => null,
    };
}
