/*
 * Builds one fixed theme record from literal values, turning each hex string into a packed value
 * through ColourUtil.HexToRgba. The theme carries no chat colours of its own.
 */
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Synthwave Sunset — neon pink and cyan over a violet dusk. ID: synthwave-sunset.
/// </summary>
internal static class SynthwaveSunset
{
    public const string Slug = "synthwave-sunset";

    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Synthwave Sunset",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#BE185D"),
            Primary:        ColourUtil.HexToRgba("#EC4899"),
            PrimaryLight:   ColourUtil.HexToRgba("#F9A8D4"),
            PrimaryGlow:    ColourUtil.HexToRgba("#F472B699"),
            AccentDark:     ColourUtil.HexToRgba("#0891B2"),
            Accent:         ColourUtil.HexToRgba("#22D3EE"),
            AccentLight:    ColourUtil.HexToRgba("#A5F3FC"),
            Identity:       ColourUtil.HexToRgba("#FDE047"),
            WindowBg:       ColourUtil.HexToRgba("#140A24"),
            ChildBg:        ColourUtil.HexToRgba("#1C0F33"),
            FrameBg:        ColourUtil.HexToRgba("#261542"),
            Surface:        ColourUtil.HexToRgba("#311B54"),
            SurfaceHover:   ColourUtil.HexToRgba("#3E2368"),
            Border:         ColourUtil.HexToRgba("#F472B655"),
            TextPrimary:    ColourUtil.HexToRgba("#FDF4FF"),
            TextMuted:      ColourUtil.HexToRgba("#C9A8D9"),
            TextDim:        ColourUtil.HexToRgba("#664C7F"),
            StatusSuccess:  ColourUtil.HexToRgba("#4ADE80"),
            StatusDanger:   ColourUtil.HexToRgba("#FB7185"),
            StatusWarning:  ColourUtil.HexToRgba("#FDE047"),
            StatusInfo:     ColourUtil.HexToRgba("#22D3EE")),
        Layout: new ThemeLayout(
            WindowRounding: 2f, ChildRounding: 2f, PopupRounding: 2f,
            FrameRounding: 2f, GrabRounding: 2f, TabRounding: 2f,
            ScrollbarRounding: 4f, WindowBorderSize: 1f, FrameBorderSize: 0f),
        Typography: new ThemeTypography(null, null),
        ChatColors: null);
}
