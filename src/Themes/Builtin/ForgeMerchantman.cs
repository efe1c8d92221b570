/*
 * Builds one fixed theme record from literal values, turning each hex string into a packed value
 * through ColourUtil.HexToRgba. The theme carries no chat colours of its own.
 */
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Forge Merchantman — forge orange and brass over dark leather. ID: forge-merchantman.
/// </summary>
internal static class ForgeMerchantman
{
    /// <summary>
    /// Build passes this constant as the theme's Slug instead of repeating the literal, so the
    /// public constant and the built record always carry the same identifier, and a change here
    /// changes both.
    /// </summary>
    public const string Slug = "forge-merchantman";

    /// <summary>
    /// Each call constructs a new Theme from the same literals, so nothing is cached between calls.
    /// Unlike the Classic and Event Horizon themes in this document, every rounding here is 2 and
    /// FrameBorderSize is 1, so frames get an outline as well as windows. PrimaryGlow and Border
    /// are written with eight hex digits and the other colours with six. Both Typography slots are
    /// null.
    /// </summary>
    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Forge Merchantman",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#9A3412"),
            Primary:        ColourUtil.HexToRgba("#EA580C"),
            PrimaryLight:   ColourUtil.HexToRgba("#FDBA74"),
            PrimaryGlow:    ColourUtil.HexToRgba("#FB923C88"),
            AccentDark:     ColourUtil.HexToRgba("#A16207"),
            Accent:         ColourUtil.HexToRgba("#EAB308"),
            AccentLight:    ColourUtil.HexToRgba("#FDE68A"),
            Identity:       ColourUtil.HexToRgba("#FCD34D"),
            WindowBg:       ColourUtil.HexToRgba("#17110C"),
            ChildBg:        ColourUtil.HexToRgba("#1F1711"),
            FrameBg:        ColourUtil.HexToRgba("#2A1F17"),
            Surface:        ColourUtil.HexToRgba("#35271C"),
            SurfaceHover:   ColourUtil.HexToRgba("#443224"),
            Border:         ColourUtil.HexToRgba("#FDBA7444"),
            TextPrimary:    ColourUtil.HexToRgba("#FFF7ED"),
            TextMuted:      ColourUtil.HexToRgba("#C8B29C"),
            TextDim:        ColourUtil.HexToRgba("#6B5846"),
            StatusSuccess:  ColourUtil.HexToRgba("#84CC16"),
            StatusDanger:   ColourUtil.HexToRgba("#DC2626"),
            StatusWarning:  ColourUtil.HexToRgba("#F59E0B"),
            StatusInfo:     ColourUtil.HexToRgba("#38BDF8")),
        Layout: new ThemeLayout(
            WindowRounding: 2f, ChildRounding: 2f, PopupRounding: 2f,
            FrameRounding: 2f, GrabRounding: 2f, TabRounding: 2f,
            ScrollbarRounding: 2f, WindowBorderSize: 1f, FrameBorderSize: 1f),
        Typography: new ThemeTypography(null, null),
        ChatColors: null);
}
