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
    /// Reused as the theme's Id inside Build, so the identifier and this constant cannot drift
    /// apart. Other code can compare against it without building the whole theme.
    /// </summary>
    public const string Slug = "crystal-nocturne";

    /// <summary>
    /// Every call builds a new object graph, including a new chat dictionary, so changing one
    /// returned theme does not affect a later call. Most colour strings give six hex digits, but
    /// AccentFaint and Border give eight and carry a fourth byte. The chat map is filled by indexer
    /// assignment, so a repeated ChatType key would silently keep the last value instead of
    /// throwing. Channel types that are not listed get no entry at all. Several channels share one
    /// colour, for example Party, CrossParty and Linkshell4.
    /// </summary>
    public static Theme Build() => new(
        Id:          Slug,
        DisplayName: "Crystal Nocturne",
        DeviceTag:   "CRYSTALLITE",
        Description: "Royal sapphire and electric magenta over obsidian — a nocturne for the crystal-lit dance floor.",
        Colors: new ThemeColors(
            Accent:         ColourUtil.HexToRgba("#1D4ED8"),
            AccentLight:    ColourUtil.HexToRgba("#3B82F6"),
            AccentSoft:     ColourUtil.HexToRgba("#93C5FD"),
            AccentFaint:    ColourUtil.HexToRgba("#3B82F699"),
            Secondary:      ColourUtil.HexToRgba("#A21CAF"),
            SecondaryLight: ColourUtil.HexToRgba("#D946EF"),
            SecondarySoft:  ColourUtil.HexToRgba("#F0ABFC"),
            Link:           ColourUtil.HexToRgba("#3B82F6"),
            Background:     ColourUtil.HexToRgba("#08070F"),
            BackgroundAlt:  ColourUtil.HexToRgba("#11101F"),
            Surface:        ColourUtil.HexToRgba("#1C1A33"),
            SurfaceAlt:     ColourUtil.HexToRgba("#262340"),
            Lifted:         ColourUtil.HexToRgba("#332D55"),
            Border:         ColourUtil.HexToRgba("#D946EF55"),
            Text:           ColourUtil.HexToRgba("#F5F3FF"),
            TextDim:        ColourUtil.HexToRgba("#A5A0C0"),
            TextFaint:      ColourUtil.HexToRgba("#4B4763"),
            Success:        ColourUtil.HexToRgba("#10B981"),
            Danger:         ColourUtil.HexToRgba("#F43F5E"),
            Gold:           ColourUtil.HexToRgba("#FACC15"),
            Primed:         ColourUtil.HexToRgba("#3B82F6")),
        Layout: new ThemeLayout(
            // Surface radii — Gold 2, Silver 1, Hourglass 2, Hive 1, Cyan 1.
            SurfaceRadiusGold: 2f, SurfaceRadiusSilver: 1f, SurfaceRadiusHourglass: 2f,
            SurfaceRadiusHive: 1f, SurfaceRadiusCyan: 1f,

            SurfaceRadiusControl: 1f,
            SurfaceRadiusLine: 2f,
            SurfaceRadiusPill: 1f,
            SurfaceRadiusBorderless: 1f),

        Typography: new ThemeTypography(null, null),
        CalendarEventColourAutoDetect: true,
        Chat: new ThemeChatColors(new Dictionary<ChatType, uint>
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
