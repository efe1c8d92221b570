/*
 * Assembles one fixed theme record. Build passes the Slug constant as the identifier and fills the
 * colour, layout, typography and per-channel chat colour groups from literal values, turning each
 * hex string into a packed value through ColourUtil.HexToRgba. Nothing is cached or shared between
 * calls, so the only state the file holds is that constant.
 */
using System.Collections.Generic;
using IxroTra.Code;
using IxroTra.Util;

namespace IxroTra.Themes.Builtin;

/// <summary>
/// Crystal Nocturne — royal blueberry + electric magenta. ID: crystal-nocturne.
/// </summary>
internal static class CrystalNocturne
{
    /// <summary>
    /// Reused as the theme's Slug inside Build, so the identifier and this constant cannot drift
    /// apart. Other code can compare against it without building the whole theme.
    /// </summary>
    public const string Slug = "crystal-nocturne";

    /// <summary>
    /// Every call builds a new object graph, including a new chat dictionary, so changing one
    /// returned theme does not affect a later call. Most colour strings give six hex digits, but
    /// PrimaryGlow and Border give eight and carry a fourth byte. The chat map is filled by indexer
    /// assignment, so a repeated ChatType key would silently keep the last value instead of
    /// throwing. Channel types that are not listed get no entry at all. Several channels share one
    /// colour, for example Party, CrossParty and Linkshell4.
    /// </summary>
    public static Theme Build() => new(
        Slug:        Slug,
        Name:        "Crystal Nocturne",
        Author:      "IxroTra",
        IsBuiltIn:   true,
        Colors: new ThemeColors(
            PrimaryDark:    ColourUtil.HexToRgba("#1D4ED8"),
            Primary:        ColourUtil.HexToRgba("#3B82F6"),
            PrimaryLight:   ColourUtil.HexToRgba("#93C5FD"),
            PrimaryGlow:    ColourUtil.HexToRgba("#3B82F699"),
            AccentDark:     ColourUtil.HexToRgba("#A21CAF"),
            Accent:         ColourUtil.HexToRgba("#D946EF"),
            AccentLight:    ColourUtil.HexToRgba("#F0ABFC"),
            Identity:       ColourUtil.HexToRgba("#3B82F6"),
            WindowBg:       ColourUtil.HexToRgba("#08070F"),
            ChildBg:        ColourUtil.HexToRgba("#11101F"),
            FrameBg:        ColourUtil.HexToRgba("#1C1A33"),
            Surface:        ColourUtil.HexToRgba("#262340"),
            SurfaceHover:   ColourUtil.HexToRgba("#332D55"),
            Border:         ColourUtil.HexToRgba("#D946EF55"),
            TextPrimary:    ColourUtil.HexToRgba("#F5F3FF"),
            TextMuted:      ColourUtil.HexToRgba("#A5A0C0"),
            TextDim:        ColourUtil.HexToRgba("#4B4763"),
            StatusSuccess:  ColourUtil.HexToRgba("#10B981"),
            StatusDanger:   ColourUtil.HexToRgba("#F43F5E"),
            StatusWarning:  ColourUtil.HexToRgba("#FACC15"),
            StatusInfo:     ColourUtil.HexToRgba("#3B82F6")),
        Layout: new ThemeLayout(
            WindowRounding: 2f, ChildRounding: 1f, PopupRounding: 2f,
            FrameRounding: 1f, GrabRounding: 1f,

            TabRounding: 1f,
            ScrollbarRounding: 2f,
            WindowBorderSize: 1f,
            FrameBorderSize: 1f),

        Typography: new ThemeTypography(null, null),
        ChatColors: new ThemeChatColors(new Dictionary<ChatType, uint>
        {
            [ChatType.Say]           = ColourUtil.HexToRgba("#F5F3FF"),
            [ChatType.Yell]          = ColourUtil.HexToRgba("#FACC15"),
            [ChatType.Shout]         = ColourUtil.HexToRgba("#F0B090"),
            [ChatType.TellIncoming]  = ColourUtil.HexToRgba("#F0ABFC"),
            [ChatType.TellOutgoing]  = ColourUtil.HexToRgba("#F0ABFC"),
            [ChatType.Party]         = ColourUtil.HexToRgba("#93C5FD"),
            [ChatType.Alliance]      = ColourUtil.HexToRgba("#F0B090"),
            [ChatType.FreeCompany]   = ColourUtil.HexToRgba("#A8C8E8"),
            [ChatType.NoviceNetwork] = ColourUtil.HexToRgba("#10B981"),
            [ChatType.CrossParty]    = ColourUtil.HexToRgba("#93C5FD"),
            [ChatType.Linkshell1]    = ColourUtil.HexToRgba("#10B981"),
            [ChatType.Linkshell2]    = ColourUtil.HexToRgba("#FACC15"),
            [ChatType.Linkshell3]    = ColourUtil.HexToRgba("#F0ABFC"),
            [ChatType.Linkshell4]    = ColourUtil.HexToRgba("#93C5FD"),
            [ChatType.Linkshell5]    = ColourUtil.HexToRgba("#F0B090"),
            [ChatType.Linkshell6]    = ColourUtil.HexToRgba("#A5A0C0"),
            [ChatType.Linkshell7]    = ColourUtil.HexToRgba("#D946EF"),
            [ChatType.Linkshell8]    = ColourUtil.HexToRgba("#3B82F6"),
            [ChatType.CustomEmote]   = ColourUtil.HexToRgba("#F0B090"),
            [ChatType.StandardEmote] = ColourUtil.HexToRgba("#F0B090"),
            [ChatType.Echo]          = ColourUtil.HexToRgba("#A5A0C0"),
        }));
}
