/*
 * The main window's tab strip along its top edge, used in the top-tabs layout: one tab per inline
 * tab in render order, with an unread badge, and an accent underline under the active one only.
 * A right click offers pop-out, close and, for a tell tab, pin or unpin. With the compact setting a
 * tell tab shows only its icon.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;
using IxroTra.Ui.Windows;
using IxroTra.Util;

namespace IxroTra.Ui.Components;

internal sealed class TopTabBar
{
    private readonly ChannelPopoutPool _pool;
    private readonly ThemeRegistry _themes;
    private readonly TokenResolver _resolver;

    public TopTabBar(ChannelPopoutPool pool, ThemeRegistry themes, TokenResolver resolver)
    {
        _pool = pool;
        _themes = themes;
        _resolver = resolver;
    }

    /// <summary>Underlines painted by the last Draw: 1 when the active tab is in the list, else 0.</summary>
    internal int LastRenderedUnderlineCount { get; private set; }

    /// <summary>
    /// Draws the strip on one row. A click on a tab makes it <paramref name="active"/>; an active
    /// tab that is not in <paramref name="tabs"/> is left as it is.
    /// </summary>
    public void Draw(IReadOnlyList<Tab> tabs, ref Tab? active)
    {
        LastRenderedUnderlineCount = 0;
        var colors = _themes.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        float height = Metrics.TopTabHeight;
        float padX = Metrics.TopTabPaddingX;
        bool first = true;

        foreach (var index in TabLifecycleHelpers.BuildRenderOrder(tabs, t => _pool.IsOpen(t.Identifier)))
        {
            var tab = tabs[index];
            bool isActive = ReferenceEquals(tab, active);
            if (!first) ImGui.SameLine(0f, 0f);
            first = false;

            string name = TabDisplayName.Resolve(tab.Name, tab.NameCameFromPartner, Plugin.Config.ScreenshotMode);
            bool compact = Plugin.Config.AutoTellTabsCompactDisplay && tab.IsTempTab;
            string label = compact ? Sidebar.ResolveTabIcon(tab).ToIconString() : name;
            Vector2 textSize;
            using (compact ? Plugin.Instance.FontManager.FontAwesome.Push() : null)
                textSize = ImGui.CalcTextSize(label);
            int unread = isActive ? 0 : (int)tab.Unread;
            var badge = Badge.CalcSize(unread);
            float width = textSize.X + padX * 2f + (badge.X > 0f ? badge.X + Metrics.TopTabUnreadInset : 0f);

            var min = ImGui.GetCursorScreenPos();
            var max = min + new Vector2(width, height);
            string id = $"##telrotro-toptab-{tab.Identifier}";
            bool clicked = ImGui.InvisibleButton(id, new Vector2(width, height));
            float hover = HoverState.Query(ImGui.GetID(id), ImGui.IsItemHovered());
            if (compact && ImGui.IsItemHovered()) ImGui.SetTooltip(name);

            TabContextMenu.Draw(id + "-menu", tab, tabs, _pool);

            if (isActive)
                dl.AddRectFilled(min, max, ColourUtil.RgbaToAbgr(_resolver.Resolve(Token.SurfaceActive, colors)));
            else if (hover > 0f)
                dl.AddRectFilled(min, max, ColourUtil.ApplyAlpha(ColourUtil.RgbaToAbgr(colors.SurfaceHover), hover));

            uint textAbgr = ColourUtil.RgbaToAbgr(isActive ? colors.TextPrimary : colors.TextMuted);
            using (compact ? Plugin.Instance.FontManager.FontAwesome.Push() : null)
                dl.AddText(new Vector2(min.X + padX, min.Y + Metrics.CenterY(height)), textAbgr, label);
            Badge.Draw(new Vector2(max.X - padX - badge.X, min.Y + MetricsMath.Center(height, badge.Y)), unread, ColourUtil.RgbaToAbgr(colors.Accent), textAbgr);

            if (isActive)
            {
                dl.AddRectFilled(new Vector2(min.X, max.Y - Metrics.TopTabUnderline), max, ColourUtil.RgbaToAbgr(_resolver.Resolve(Token.AccentPrimary, colors)));
                LastRenderedUnderlineCount++;
            }

            if (clicked && !isActive)
            {
                var previous = active;
                active = tab;
                TabLifecycleHelpers.OnTabActivated(tab, previous);
            }
        }
    }
}
