/*
 * The main window's tab list down its left edge: one row per inline tab in render order (editable
 * tabs, then pinned and unpinned temp tabs), each with its icon, name and unread badge, and a
 * pop-out button that shows on hover; a right click opens TabContextMenu. Below the auto-switch width
 * it shrinks to icons with an unread dot, and so do tell tabs with the compact setting. Tell tabs take
 * their tint and glyph from AutoTellTabTint, and with its setting a row's answered mark.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;
using IxroTra.Ui.Windows;
using IxroTra.Util;
using Microsoft.Extensions.Logging;

namespace IxroTra.Ui.Components;

internal sealed class Sidebar
{
    private readonly ThemeRegistry _themes;
    private readonly TokenResolver _resolver;
    private readonly FontManager _fonts;
    private readonly ChannelPopoutPool _pool;

    public Sidebar(ThemeRegistry themes, TokenResolver resolver, FontManager fonts, ILogger<Sidebar> logger, ChannelPopoutPool pool)
    {
        _themes = themes;
        _resolver = resolver;
        _fonts = fonts;
        _pool = pool;
    }

    /// <summary>
    /// The tab's icon: the one picked in the tab editor, else a tell tab's partner glyph, else the
    /// chat bubbles. Icon names are Font Awesome's ("user-friends").
    /// </summary>
    internal static FontAwesomeIcon ResolveTabIcon(Tab tab)
    {
        var name = tab.Icon
            ?? (tab.TellTarget is { } tell && tell.IsSet() ? AutoTellTabTint.IconFor(tell.Name, tell.World) : null);
        return name != null && Enum.TryParse<FontAwesomeIcon>(name.Replace("-", ""), true, out var icon)
            ? icon
            : FontAwesomeIcon.Comments;
    }

    /// <summary>
    /// Draws the list as a child of the sidebar's width and the remaining height. A click on a row
    /// makes its tab <paramref name="active"/>; the pop-out button hands the tab to the pool.
    /// </summary>
    public void Draw(float contentWidth, IReadOnlyList<Tab> tabs, ref Tab? active)
    {
        float scale = Metrics.Scale;
        bool iconOnly = contentWidth < Plugin.Config.SidebarAutoSwitchThresholdPx * scale;
        float width = iconOnly
            ? Metrics.SidebarIconOnlyWidth
            : Math.Clamp(Plugin.Config.SidebarWidth, Metrics.SidebarMinWidthRaw, Metrics.SidebarMaxWidthRaw) * scale;

        using var child = ImRaii.Child("##telrotro-sidebar", new Vector2(width, -1));
        if (!child.Success || !_fonts.FontsReady) return;

        foreach (var index in TabLifecycleHelpers.BuildRenderOrder(tabs, t => _pool.IsOpen(t.Identifier)))
            DrawRow(tabs[index], tabs, iconOnly || (Plugin.Config.AutoTellTabsCompactDisplay && tabs[index].IsTempTab), ref active);
    }

    private void DrawRow(Tab tab, IReadOnlyList<Tab> tabs, bool iconOnly, ref Tab? active)
    {
        var colors = _themes.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        bool isActive = ReferenceEquals(tab, active);
        float rowHeight = Metrics.SidebarRowHeight;
        float popOutWidth = iconOnly ? 0f : Metrics.SidebarPopOutHitWidth;
        float greetedWidth = !iconOnly && tab.IsTempTab && Plugin.Config.AutoTellTabsShowGreetedToggle ? Metrics.SidebarGreetedHitWidth : 0f;
        // An icon-only row is no wider than the icon-only sidebar, also in a wide one.
        float availWidth = iconOnly ? Math.Min(ImGui.GetContentRegionAvail().X, Metrics.SidebarIconOnlyWidth) : ImGui.GetContentRegionAvail().X;
        float rowWidth = Math.Max(availWidth - popOutWidth - greetedWidth, Metrics.SidebarMinDrawWidth);

        var min = ImGui.GetCursorScreenPos();
        var max = min + new Vector2(rowWidth + greetedWidth + popOutWidth, rowHeight);
        string id = $"##telrotro-sidebar-{tab.Identifier}";
        bool clicked = ImGui.InvisibleButton(id, new Vector2(rowWidth, rowHeight));
        bool hovered = ImGui.IsWindowHovered() && ImGui.IsMouseHoveringRect(min, max);
        float hover = HoverState.Query(ImGui.GetID(id), hovered);
        TabContextMenu.Draw(id + "-menu", tab, tabs, _pool);
        Row.Draw(min, max - min, new RowVisualState
        {
            IsActive = isActive,
            HoverAmount = hover,
            SurfaceActiveAbgr = ColourUtil.RgbaToAbgr(_resolver.Resolve(Token.SurfaceActive, colors)),
            SurfaceHoverAbgr = ColourUtil.RgbaToAbgr(colors.SurfaceHover),
            AccentAbgr = ColourUtil.RgbaToAbgr(colors.Primary),
            BorderAbgr = ColourUtil.RgbaToAbgr(colors.Border),
        });

        uint textAbgr = ColourUtil.RgbaToAbgr(isActive ? colors.TextPrimary : colors.TextMuted);
        uint accent = ColourUtil.RgbaToAbgr(colors.Accent);
        if (greetedWidth > 0f)
        {
            ImGui.SameLine(0f, 0f);
            var greeted = IconButton.Draw(ImGui.GetID(id + "-greeted"), new Vector2(greetedWidth, rowHeight),
                tab.IsGreeted ? FontAwesomeIcon.CheckCircle : FontAwesomeIcon.Circle, tab.IsGreeted ? accent : textAbgr, accent, _fonts.FontAwesome);
            if (greeted.Hovered) ImGui.SetTooltip(tab.IsGreeted ? TelrotroStrings.AutoTellTabs_GreetedTooltip : TelrotroStrings.AutoTellTabs_UnGreetedTooltip);
            if (greeted.Clicked)
            {
                tab.IsGreeted = !tab.IsGreeted;
                Plugin.Instance.SaveConfig();
            }
        }

        bool popOutClicked = false;
        if (!iconOnly)
        {
            ImGui.SameLine(0f, 0f);
            popOutClicked = IconButton.Draw(ImGui.GetID(id + "-popout"), new Vector2(popOutWidth, rowHeight),
                hovered ? FontAwesomeIcon.ExternalLinkAlt : null, textAbgr, accent, _fonts.FontAwesome).Clicked;
            if (ImGui.IsItemHovered()) ImGui.SetTooltip(Language.ChatLog_Tabs_PopOut);
        }

        string name = TabDisplayName.Resolve(tab.Name, tab.NameCameFromPartner, Plugin.Config.ScreenshotMode);
        if (iconOnly && ImGui.IsItemHovered()) ImGui.SetTooltip(name);

        uint iconAbgr = tab.TellTarget is { } tell && tell.IsSet()
            ? ColourUtil.RgbaToAbgr(AutoTellTabTint.For(tell.Name, tell.World))
            : textAbgr;

        // Icon: centred in the icon-only column, otherwise inset from the left edge.
        string glyph = ResolveTabIcon(tab).ToIconString();
        Vector2 glyphSize;
        using (_fonts.FontAwesome.Push())
        {
            glyphSize = ImGui.CalcTextSize(glyph);
            float glyphX = iconOnly
                ? min.X + MetricsMath.Center(rowWidth, glyphSize.X)
                : min.X + Metrics.SidebarGlyphInset * 2f;
            dl.AddText(new Vector2(glyphX, min.Y + MetricsMath.Center(rowHeight, glyphSize.Y)), iconAbgr, glyph);
        }

        int unread = (int)tab.Unread;
        if (iconOnly)
        {
            if (unread > 0 && !isActive)
            {
                float r = Metrics.SidebarUnreadRadius;
                dl.AddCircleFilled(new Vector2(max.X - r - Metrics.SidebarGlyphInset, min.Y + r + Metrics.SidebarGlyphInset), r, ColourUtil.RgbaToAbgr(colors.Accent), 12);
            }
        }
        else
        {
            float textX = min.X + Metrics.SidebarGlyphInset * 2f + glyphSize.X + Metrics.SidebarGlyphInset * 2f;
            var badge = isActive ? Vector2.Zero : Badge.CalcSize(unread);
            float textRun = min.X + rowWidth - Metrics.SidebarHitSlack - badge.X - textX;
            string label = StringUtil.TruncateToFitWidth(name, textRun);
            dl.AddText(new Vector2(textX, min.Y + Metrics.CenterY(rowHeight)), textAbgr, label);
            if (!isActive)
            {
                Badge.Draw(new Vector2(min.X + rowWidth - Metrics.SidebarHitSlack - badge.X, min.Y + MetricsMath.Center(rowHeight, badge.Y)), unread, accent, textAbgr);
            }
        }

        if (clicked && !isActive)
        {
            var previous = active;
            active = tab;
            TabLifecycleHelpers.OnTabActivated(tab, previous);
        }

        if (popOutClicked)
            _pool.TryOpen(tab);
    }
}
