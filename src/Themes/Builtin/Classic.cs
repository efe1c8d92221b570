/*
 * Builds one fixed theme record from literal values, turning each hex string into a packed value
 * through ColourUtil.HexToRgba. The theme carries no chat colours, so the user's own stay.
 */
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Classic — square corners, neutral greys and the stock blue; keeps your own chat colours. ID: chat2-classic.
/// </summary>
internal static class Classic
{
    public const string Slug = "chat2-classic";

    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Classic",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#29497A"),
            Primary:        ColourUtil.HexToRgba("#4296FA"),
            PrimaryLight:   ColourUtil.HexToRgba("#7FB5FA"),
            PrimaryGlow:    ColourUtil.HexToRgba("#4296FA66"),
            AccentDark:     ColourUtil.HexToRgba("#8A6D1E"),
            Accent:         ColourUtil.HexToRgba("#D4A93C"),
            AccentLight:    ColourUtil.HexToRgba("#EED48A"),
            Identity:       ColourUtil.HexToRgba("#D4A93C"),
            WindowBg:       ColourUtil.HexToRgba("#0F0F0F"),
            ChildBg:        ColourUtil.HexToRgba("#141414"),
            FrameBg:        ColourUtil.HexToRgba("#23272E"),
            Surface:        ColourUtil.HexToRgba("#2B2F36"),
            SurfaceHover:   ColourUtil.HexToRgba("#383D46"),
            Border:         ColourUtil.HexToRgba("#6E6E8080"),
            TextPrimary:    ColourUtil.HexToRgba("#FFFFFF"),
            TextMuted:      ColourUtil.HexToRgba("#B3B3B3"),
            TextDim:        ColourUtil.HexToRgba("#808080"),
            StatusSuccess:  ColourUtil.HexToRgba("#5CB85C"),
            StatusDanger:   ColourUtil.HexToRgba("#D9534F"),
            StatusWarning:  ColourUtil.HexToRgba("#F0AD4E"),
            StatusInfo:     ColourUtil.HexToRgba("#5BC0DE")),
        Layout: new ThemeLayout(
            WindowRounding: 0f, ChildRounding: 0f, PopupRounding: 0f,
            FrameRounding: 0f, GrabRounding: 0f, TabRounding: 0f,
            ScrollbarRounding: 9f, WindowBorderSize: 1f, FrameBorderSize: 0f),
        Typography: new ThemeTypography(null, null),
        ChatColors: null);
}
