/*
 * Builds one fixed theme record from literal values, turning each hex string into a packed value
 * through ColourUtil.HexToRgba. The theme carries no chat colours of its own.
 */
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Event Horizon — indigo light bending round a black core, with an orange rim. ID: event-horizon.
/// </summary>
internal static class EventHorizon
{
    public const string Slug = "event-horizon";

    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Event Horizon",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#4338CA"),
            Primary:        ColourUtil.HexToRgba("#6366F1"),
            PrimaryLight:   ColourUtil.HexToRgba("#A5B4FC"),
            PrimaryGlow:    ColourUtil.HexToRgba("#818CF888"),
            AccentDark:     ColourUtil.HexToRgba("#C2410C"),
            Accent:         ColourUtil.HexToRgba("#F97316"),
            AccentLight:    ColourUtil.HexToRgba("#FDBA74"),
            Identity:       ColourUtil.HexToRgba("#FDBA74"),
            WindowBg:       ColourUtil.HexToRgba("#050507"),
            ChildBg:        ColourUtil.HexToRgba("#0B0B10"),
            FrameBg:        ColourUtil.HexToRgba("#13131C"),
            Surface:        ColourUtil.HexToRgba("#1A1A26"),
            SurfaceHover:   ColourUtil.HexToRgba("#242435"),
            Border:         ColourUtil.HexToRgba("#6366F144"),
            TextPrimary:    ColourUtil.HexToRgba("#EEF0FF"),
            TextMuted:      ColourUtil.HexToRgba("#9A9CB8"),
            TextDim:        ColourUtil.HexToRgba("#4A4B63"),
            StatusSuccess:  ColourUtil.HexToRgba("#10B981"),
            StatusDanger:   ColourUtil.HexToRgba("#F43F5E"),
            StatusWarning:  ColourUtil.HexToRgba("#F59E0B"),
            StatusInfo:     ColourUtil.HexToRgba("#818CF8")),
        Layout: new ThemeLayout(
            WindowRounding: 0f, ChildRounding: 0f, PopupRounding: 2f,
            FrameRounding: 2f, GrabRounding: 2f, TabRounding: 0f,
            ScrollbarRounding: 4f, WindowBorderSize: 1f, FrameBorderSize: 0f),
        Typography: new ThemeTypography(null, null),
        ChatColors: null);
}
