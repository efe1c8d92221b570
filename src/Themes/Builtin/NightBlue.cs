/*
 * Builds one fixed theme record from literal values, turning each hex string into a packed value
 * through ColourUtil.HexToRgba. The theme carries no chat colours of its own.
 */
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Night Blue — cobalt and cyan over a midnight slate. ID: night-blue.
/// </summary>
internal static class NightBlue
{
    /// <summary>
    /// ThemeRegistry lists this slug among its built-in ones, so a custom theme with the same slug,
    /// in any letter case, is skipped when loaded and refused when saved. Switch and Get find this
    /// theme by it without regard to case.
    /// </summary>
    public const string Slug = "night-blue";

    /// <summary>
    /// Each call makes a new record, and building it also fills AbgrCache from these colours.
    /// ThemeRegistry calls it once, when it fills its built-in list. Only PrimaryGlow and Border
    /// give eight hex digits, so they carry their own alpha. The layout radii are pixels at scale
    /// 1, and FrameBorderSize 0 draws frames with no border. Null typography sizes leave the user's
    /// font settings in charge.
    /// </summary>
    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Night Blue",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#1E3A8A"),
            Primary:        ColourUtil.HexToRgba("#2563EB"),
            PrimaryLight:   ColourUtil.HexToRgba("#93C5FD"),
            PrimaryGlow:    ColourUtil.HexToRgba("#3B82F688"),
            AccentDark:     ColourUtil.HexToRgba("#0E7490"),
            Accent:         ColourUtil.HexToRgba("#06B6D4"),
            AccentLight:    ColourUtil.HexToRgba("#A5F3FC"),
            Identity:       ColourUtil.HexToRgba("#FDE68A"),
            WindowBg:       ColourUtil.HexToRgba("#0A0F1E"),
            ChildBg:        ColourUtil.HexToRgba("#0F172A"),
            FrameBg:        ColourUtil.HexToRgba("#172036"),
            Surface:        ColourUtil.HexToRgba("#1E293B"),
            SurfaceHover:   ColourUtil.HexToRgba("#273449"),
            Border:         ColourUtil.HexToRgba("#475569AA"),
            TextPrimary:    ColourUtil.HexToRgba("#E2E8F0"),
            TextMuted:      ColourUtil.HexToRgba("#94A3B8"),
            TextDim:        ColourUtil.HexToRgba("#475569"),
            StatusSuccess:  ColourUtil.HexToRgba("#22C55E"),
            StatusDanger:   ColourUtil.HexToRgba("#EF4444"),
            StatusWarning:  ColourUtil.HexToRgba("#EAB308"),
            StatusInfo:     ColourUtil.HexToRgba("#60A5FA")),
        Layout: new ThemeLayout(
            WindowRounding: 4f, ChildRounding: 3f, PopupRounding: 3f,
            FrameRounding: 3f, GrabRounding: 3f, TabRounding: 3f,
            ScrollbarRounding: 6f, WindowBorderSize: 1f, FrameBorderSize: 0f),
        Typography: new ThemeTypography(null, null),
        ChatColors: null);
}
