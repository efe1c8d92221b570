/*
 * Builds one fixed theme record from literal values, turning each hex string into a packed value
 * through ColourUtil.HexToRgba. The theme carries no chat colours of its own.
 */
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Telrotro Arctic — glacier cyan and aurora teal over polar night. ID: telrotro-arctic.
/// </summary>
internal static class TelrotroArctic
{
    public const string Slug = "telrotro-arctic";

    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Telrotro Arctic",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#0369A1"),
            Primary:        ColourUtil.HexToRgba("#0EA5E9"),
            PrimaryLight:   ColourUtil.HexToRgba("#7DD3FC"),
            PrimaryGlow:    ColourUtil.HexToRgba("#38BDF899"),
            AccentDark:     ColourUtil.HexToRgba("#0F766E"),
            Accent:         ColourUtil.HexToRgba("#2DD4BF"),
            AccentLight:    ColourUtil.HexToRgba("#99F6E4"),
            Identity:       ColourUtil.HexToRgba("#E0F2FE"),
            WindowBg:       ColourUtil.HexToRgba("#0B1220"),
            ChildBg:        ColourUtil.HexToRgba("#101A2B"),
            FrameBg:        ColourUtil.HexToRgba("#16233A"),
            Surface:        ColourUtil.HexToRgba("#1C2C47"),
            SurfaceHover:   ColourUtil.HexToRgba("#25395C"),
            Border:         ColourUtil.HexToRgba("#7DD3FC44"),
            TextPrimary:    ColourUtil.HexToRgba("#F0F9FF"),
            TextMuted:      ColourUtil.HexToRgba("#A5B8CC"),
            TextDim:        ColourUtil.HexToRgba("#52637A"),
            StatusSuccess:  ColourUtil.HexToRgba("#34D399"),
            StatusDanger:   ColourUtil.HexToRgba("#F87171"),
            StatusWarning:  ColourUtil.HexToRgba("#FBBF24"),
            StatusInfo:     ColourUtil.HexToRgba("#38BDF8")),
        Layout: new ThemeLayout(
            WindowRounding: 6f, ChildRounding: 4f, PopupRounding: 4f,
            FrameRounding: 3f, GrabRounding: 3f, TabRounding: 4f,
            ScrollbarRounding: 6f, WindowBorderSize: 1f, FrameBorderSize: 0f),
        Typography: new ThemeTypography(null, null),
        ChatColors: null);
}
