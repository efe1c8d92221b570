/*
 * Builds one fixed theme record from literal values, turning each hex string into a packed value
 * through ColourUtil.HexToRgba. The theme carries no chat colours of its own.
 */
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Mint Grove — mint and lime over a shaded forest floor. ID: mint-grove.
/// </summary>
internal static class MintGrove
{
    public const string Slug = "mint-grove";

    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Mint Grove",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#047857"),
            Primary:        ColourUtil.HexToRgba("#10B981"),
            PrimaryLight:   ColourUtil.HexToRgba("#6EE7B7"),
            PrimaryGlow:    ColourUtil.HexToRgba("#34D39988"),
            AccentDark:     ColourUtil.HexToRgba("#4D7C0F"),
            Accent:         ColourUtil.HexToRgba("#84CC16"),
            AccentLight:    ColourUtil.HexToRgba("#D9F99D"),
            Identity:       ColourUtil.HexToRgba("#FDE68A"),
            WindowBg:       ColourUtil.HexToRgba("#0A1410"),
            ChildBg:        ColourUtil.HexToRgba("#0F1C16"),
            FrameBg:        ColourUtil.HexToRgba("#15261E"),
            Surface:        ColourUtil.HexToRgba("#1C3128"),
            SurfaceHover:   ColourUtil.HexToRgba("#253F33"),
            Border:         ColourUtil.HexToRgba("#6EE7B744"),
            TextPrimary:    ColourUtil.HexToRgba("#ECFDF5"),
            TextMuted:      ColourUtil.HexToRgba("#9CC2B0"),
            TextDim:        ColourUtil.HexToRgba("#47665A"),
            StatusSuccess:  ColourUtil.HexToRgba("#22C55E"),
            StatusDanger:   ColourUtil.HexToRgba("#F87171"),
            StatusWarning:  ColourUtil.HexToRgba("#FACC15"),
            StatusInfo:     ColourUtil.HexToRgba("#5EEAD4")),
        Layout: new ThemeLayout(
            WindowRounding: 6f, ChildRounding: 5f, PopupRounding: 5f,
            FrameRounding: 4f, GrabRounding: 4f, TabRounding: 5f,
            ScrollbarRounding: 6f, WindowBorderSize: 1f, FrameBorderSize: 0f),
        Typography: new ThemeTypography(null, null),
        ChatColors: null);
}
