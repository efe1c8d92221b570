/*
 * Shows the built-in themes in collapsible categories, then any custom themes, as clickable
 * preview cards in one or two columns. Category slugs are looked up in ThemeRegistry, and unknown
 * slugs are dropped. Clicking a card switches the registry's active theme, stores its slug in
 * Plugin.Config and saves the config. While the registry holds a theme being edited, the whole
 * picker is disabled, and a locked tooltip can appear on hover.
 */
using System.Linq;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.Components.Settings;
internal sealed class ThemePicker
{
    private readonly ThemeRegistry _themes;
    private readonly SectionRenderer _sections;
    private readonly Plugin _plugin;
    /// <summary>
    /// Card height in pixels; the mockup, name and author offsets in DrawThemeCard are placed to
    /// fit inside it.
    /// </summary>
    private const float CardHeight = 132f;

    /// <summary>
    /// Expression-bodied, so a fresh array with the current localized labels is built on every
    /// access; Expanded is each category's initial open state, and only the first category starts
    /// open.
    /// </summary>
    private static (string Label, string[] Slugs, bool Expanded)[] CategoryMap =>
    [
        ("Telrotro Brand", ["telrotro-arctic", "telrotro-spectrum", "forge-merchantman"], true),
        (TelrotroStrings.Settings_Theme_Category_Cool, ["night-blue", "event-horizon", "indigo-violet", "crystal-nocturne"], false),
        (TelrotroStrings.Settings_Theme_Category_Natural, ["mint-grove"], false),
        (TelrotroStrings.Settings_Theme_Category_Classic, ["chat2-classic"], false),
        (TelrotroStrings.Settings_Theme_Category_Retro, ["synthwave-sunset"], false),
    ];

    /// <summary>
    /// Every slug named by the categories, flattened in category order.
    /// </summary>
    internal static IEnumerable<string> CategoryMapSlugs =>
        CategoryMap.SelectMany(c => c.Slugs);

    public ThemePicker(ThemeRegistry themes, Plugin plugin, SectionRenderer sections)
    {
        _sections = sections;
        _themes = themes;
        _plugin = plugin;
    }

    public void Draw()
    {
        // A non-null editing buffer means a theme is being edited, so every item in this scope is
        // disabled to block switching.
        var disabled = _themes.EditingThemeBuffer != null;
        using var _ = ImRaii.Disabled(disabled);

        for (var i = 0; i < CategoryMap.Length; i++)
        {
            var (label, slugs, defaultExpanded) = CategoryMap[i];
            // Section IDs come from the category index, so reordering CategoryMap changes which ID
            // each category uses.
            if (_sections.Draw(ImGui.GetID($"theme.category.{i}"), label, defaultExpanded, disabled))
                DrawThemeGrid(Resolve(slugs));
        }

        var customs = _themes.AllCustom().ToList();
        // The custom section appears only when at least one custom theme exists, and its title is
        // formatted with that count.
        if (customs.Count > 0 && _sections.Draw(ImGui.GetID("theme.category.custom"), string.Format(TelrotroStrings.Settings_Theme_Custom, customs.Count), open: true, disabled))
            DrawThemeGrid(customs);

        // IsItemHovered refers to the last item submitted above; AllowWhenDisabled is needed
        // because disabled items otherwise never report hover.
        if (disabled && ImGui.IsItemHovered(ImGuiHoveredFlags.AllowWhenDisabled))
            ImGui.SetTooltip(TelrotroStrings.Settings_Theme_LockedTooltip);
    }

    /// <summary>
    /// Lazy, and skips slugs the registry doesn't know, so a category can show fewer cards than it
    /// lists, or none.
    /// </summary>
    private IEnumerable<Theme> Resolve(IEnumerable<string> slugs)
    {
        foreach (var slug in slugs)
            if (_themes.TryGet(slug, out var t))
                yield return t;
    }

    private void DrawThemeGrid(IEnumerable<Theme> themes)
    {
        var list = themes.ToList();
        if (list.Count == 0) return;
        var availableWidth = ImGui.GetContentRegionAvail().X;
        // Two columns from 460 px up, with an 8 px gap; e.g. 500 px gives (500 - 8) / 2 = 246 per
        // card, and 400 px gives one 400 px card.
        var cols = availableWidth >= 460 ? 2 : 1;
        var colWidth = cols > 1 ? (availableWidth - (cols - 1) * 8f) / cols : availableWidth;
        for (var i = 0; i < list.Count; i++)
        {
            DrawThemeCard(list[i], colWidth, CardHeight);
            // SameLine only between cards in the same row: never after the last card, and in
            // two-column mode not after every second card.
            if ((i + 1) % cols != 0 && i != list.Count - 1) ImGui.SameLine();
        }
    }

    private void DrawThemeCard(Theme theme, float w, float h)
    {
        ImGui.BeginGroup();
        // Case-insensitive, so a differently cased slug still marks the card active.
        var active = string.Equals(theme.Slug, _themes.Active.Slug, StringComparison.OrdinalIgnoreCase);
        var origin = ImGui.GetCursorScreenPos();
        // The invisible button covers the whole card for clicks and hover, and its ID comes from
        // the slug; everything after it is painted onto the window draw list over that area.
        var clicked = ImGui.InvisibleButton($"##theme-card-{theme.Slug}", new Vector2(w, h));
        var hovered = ImGui.IsItemHovered();
        var dl = ImGui.GetWindowDrawList();
        // OR-ing 0xFF sets the low byte, which is the alpha of the RGBA value, so the card
        // background is always opaque.
        dl.AddRectFilled(origin, origin + new Vector2(w, h), ColourUtil.RgbaToAbgr(theme.Colors.WindowBg | 0xFFu), 4f);
        if (active)
            dl.AddRect(origin, origin + new Vector2(w, h), ColourUtil.RgbaToAbgr(theme.Colors.Primary), 4f, 0, 2f);
        else if (hovered)
            dl.AddRect(origin, origin + new Vector2(w, h), ColourUtil.RgbaToAbgr(theme.Colors.PrimaryLight & 0xFFFFFF99u), 4f, 0, 1f);

        // The mockup is inset 12 px and is 60 px tall; the name at y 80 and the author at y 100
        // stay inside the 132 px card.
        ThemeMockup.Draw(origin + new Vector2(12, 12), new Vector2(w - 24, 60), theme);
        dl.AddText(origin + new Vector2(12, 80), ColourUtil.RgbaToAbgr(theme.Colors.TextPrimary), theme.Name);
        dl.AddText(origin + new Vector2(12, 100), ColourUtil.RgbaToAbgr(theme.Colors.TextMuted), theme.Author);
        ImGui.EndGroup();
        // The registry switches first, then the slug is written to the config and saved so the
        // choice persists.
        if (clicked)
        {
            _themes.Switch(theme.Slug);
            Plugin.Config.Theme = theme.Slug;
            _plugin.SaveConfig();
        }
    }
}
