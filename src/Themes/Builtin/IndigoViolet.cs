/*
 * Builds one fixed theme record from literal values, turning each hex string into a packed value
 * through ColourUtil.HexToRgba. The theme carries no chat colours of its own.
 */
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Indigo Violet — indigo and violet over deep ink. ID: indigo-violet.
/// </summary>
internal static class IndigoViolet
{
    /// <summary>
    /// Build passes this constant as the theme's Slug, so the constant and the built record share
    /// one identifier; editing it changes both together.
    /// </summary>
    public const string Slug = "indigo-violet";

    /// <summary>
    /// Each call constructs a new Theme from these literals, with nothing cached between calls. The
    /// corners are graded: windows and scrollbars round at 6, while the child, popup, frame, grab
    /// and tab elements round at 4. There is a one-unit window border and no frame border.
    /// PrimaryGlow and Border are written with eight hex digits, the other colours with six. Both
    /// Typography slots are null.
    /// </summary>
    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Indigo Violet",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#3730A3"),
            Primary:        ColourUtil.HexToRgba("#4F46E5"),
            PrimaryLight:   ColourUtil.HexToRgba("#A5B4FC"),
            PrimaryGlow:    ColourUtil.HexToRgba("#6366F199"),
            AccentDark:     ColourUtil.HexToRgba("#7E22CE"),
            Accent:         ColourUtil.HexToRgba("#A855F7"),
            AccentLight:    ColourUtil.HexToRgba("#D8B4FE"),
            Identity:       ColourUtil.HexToRgba("#E9D5FF"),
            WindowBg:       ColourUtil.HexToRgba("#0D0B1F"),
            ChildBg:        ColourUtil.HexToRgba("#141130"),
            FrameBg:        ColourUtil.HexToRgba("#1C1840"),
            Surface:        ColourUtil.HexToRgba("#252052"),
            SurfaceHover:   ColourUtil.HexToRgba("#2F2965"),
            Border:         ColourUtil.HexToRgba("#818CF855"),
            TextPrimary:    ColourUtil.HexToRgba("#EEF2FF"),
            TextMuted:      ColourUtil.HexToRgba("#A5A3D0"),
            TextDim:        ColourUtil.HexToRgba("#4E4A7A"),
            StatusSuccess:  ColourUtil.HexToRgba("#34D399"),
            StatusDanger:   ColourUtil.HexToRgba("#FB7185"),
            StatusWarning:  ColourUtil.HexToRgba("#FBBF24"),
            StatusInfo:     ColourUtil.HexToRgba("#818CF8")),
        Layout: new ThemeLayout(
            WindowRounding: 6f, ChildRounding: 4f, PopupRounding: 4f,
            FrameRounding: 4f, GrabRounding: 4f, TabRounding: 4f,
            ScrollbarRounding: 6f, WindowBorderSize: 1f, FrameBorderSize: 0f),
        Typography: new ThemeTypography(null, null),
        ChatColors: null);
}
