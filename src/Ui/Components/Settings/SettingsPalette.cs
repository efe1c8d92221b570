/*
 * Turns a theme's colors into the color structs used by the Style-Engine settings widgets: rows,
 * toggles, section headers and segmented controls. Each method resolves tokens through a single
 * WidgetPalette and keeps no other state, so its result depends only on the ThemeColors passed in.
 * Section is the one SectionRenderer calls, once per frame.
 */
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;
using IxroTra.Util;


namespace IxroTra.Ui.Components.Settings;

// Builds the colors for the Style-Engine widgets from a theme, resolved through the TokenResolver.
// Text/background pairs go through EnsureContrast so text stays legible on every row.

internal sealed class SettingsPalette
{
    private readonly WidgetPalette _palette;

    internal SettingsPalette(TokenResolver resolver) => _palette = new WidgetPalette(resolver);

    internal SettingRowColors Row(ThemeColors c)
    {
        // Both text colors are checked against SurfaceBase: labels must reach 4.5:1 and
        // descriptions a looser 3:1.
        var surface = _palette.Abgr(Token.SurfaceBase, c);
        return new SettingRowColors
        {
            LabelAbgr = ColourUtil.EnsureContrast(_palette.Abgr(Token.Text, c), surface, 4.5f),
            DescriptionAbgr = ColourUtil.EnsureContrast(_palette.Abgr(Token.TextFaint, c), surface, 3f),
            SurfaceHoverAbgr = _palette.Abgr(Token.SurfaceHover, c),
            BorderAbgr = _palette.Abgr(Token.Border, c),
        };
    }

    internal ToggleSwitchColors Toggle(ThemeColors c)
    {
        // The off track is the surface color itself, so the border, pushed to 3:1 against that
        // surface, is what shows where the track ends.
        var surface = _palette.Abgr(Token.SurfaceBase, c);
        return new ToggleSwitchColors
        {
            TrackOffAbgr = surface,
            TrackOnAbgr = _palette.Abgr(Token.AccentPrimary, c),
            KnobAbgr = _palette.Abgr(Token.Text, c),
            BorderAbgr = ColourUtil.EnsureContrast(_palette.Abgr(Token.Border, c), surface, 3f),
        };
    }

    internal SectionHeaderColors Section(ThemeColors c)
    {
        // Title is held to 4.5:1 and the description and accent to 3:1 against SurfaceBase; border
        // and hover are used as resolved.
        var surface = _palette.Abgr(Token.SurfaceBase, c);
        return new SectionHeaderColors
        {
            TitleAbgr = ColourUtil.EnsureContrast(_palette.Abgr(Token.Text, c), surface, 4.5f),
            DescriptionAbgr = ColourUtil.EnsureContrast(_palette.Abgr(Token.TextMuted, c), surface, 3f),
            AccentAbgr = ColourUtil.EnsureContrast(_palette.Abgr(Token.AccentPrimary, c), surface, 3f),
            BorderAbgr = _palette.Abgr(Token.Border, c),
            HoverAbgr = _palette.Abgr(Token.SurfaceHover, c),
        };
    }

    /// <summary>
    /// Every color here is used exactly as resolved, with no contrast adjustment.
    /// </summary>
    internal SegmentedControlColors Segmented(ThemeColors c) => new SegmentedControlColors
    {
        TrackAbgr = _palette.Abgr(Token.SurfaceBase, c),
        SelectedAbgr = _palette.Abgr(Token.AccentPrimary, c),
        HoverAbgr = _palette.Abgr(Token.SurfaceHover, c),
        LabelAbgr = _palette.Abgr(Token.TextMuted, c),
        SelectedLabelAbgr = _palette.Abgr(Token.Text, c),
        BorderAbgr = _palette.Abgr(Token.Border, c),
    };
}
