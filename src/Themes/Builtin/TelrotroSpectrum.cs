/*
 * Builds one fixed theme record from literal values, turning each hex string into a packed value
 * through ColourUtil.HexToRgba. The theme carries no chat colours of its own.
 */
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Telrotro Spectrum — violet and hot pink with a gold crown. ID: telrotro-spectrum.
/// </summary>
internal static class TelrotroSpectrum
{
    public const string Slug = "telrotro-spectrum";

    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Telrotro Spectrum",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#6D28D9"),
            Primary:        ColourUtil.HexToRgba("#8B5CF6"),
            PrimaryLight:   ColourUtil.HexToRgba("#C4B5FD"),
            PrimaryGlow:    ColourUtil.HexToRgba("#A78BFA99"),
            AccentDark:     ColourUtil.HexToRgba("#DB2777"),
            Accent:         ColourUtil.HexToRgba("#F472B6"),
            AccentLight:    ColourUtil.HexToRgba("#FBCFE8"),
            Identity:       ColourUtil.HexToRgba("#FBBF24"),
            WindowBg:       ColourUtil.HexToRgba("#0F0A1A"),
            ChildBg:        ColourUtil.HexToRgba("#160F26"),
            FrameBg:        ColourUtil.HexToRgba("#1F1533"),
            Surface:        ColourUtil.HexToRgba("#291C44"),
            SurfaceHover:   ColourUtil.HexToRgba("#352558"),
            Border:         ColourUtil.HexToRgba("#A78BFA55"),
            TextPrimary:    ColourUtil.HexToRgba("#FAF5FF"),
            TextMuted:      ColourUtil.HexToRgba("#B9A8D6"),
            TextDim:        ColourUtil.HexToRgba("#5B4B78"),
            StatusSuccess:  ColourUtil.HexToRgba("#22C55E"),
            StatusDanger:   ColourUtil.HexToRgba("#EF4444"),
            StatusWarning:  ColourUtil.HexToRgba("#F59E0B"),
            StatusInfo:     ColourUtil.HexToRgba("#60A5FA")),
        Layout: new ThemeLayout(
            WindowRounding: 8f, ChildRounding: 6f, PopupRounding: 6f,
            FrameRounding: 4f, GrabRounding: 4f, TabRounding: 6f,
            ScrollbarRounding: 8f, WindowBorderSize: 1f, FrameBorderSize: 0f),
        Typography: new ThemeTypography(null, null),
        ChatColors: null);
}
