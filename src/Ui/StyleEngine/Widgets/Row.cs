using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

internal static class Row
{
    internal static void Draw(Vector2 origin, Vector2 size, RowVisualState state, RowStyle? styleOverride = null)
    {
        if (size.X <= 0f || size.Y <= 0f)
        {
            return;
        }

        var style = styleOverride ?? new RowStyle();
        var drawList = ImGui.GetWindowDrawList();
        var max = origin + size;

        if (state.IsActive)
        {
            // The bridge overdraws past the right edge into the neighbouring opaque tab, hiding
            // the seam. Only the active surface is contoured to hug that edge — hover is a flat
            // wash on its own tab and never bridges.
            var activeMax = max;
            if (style.ActiveBridgeWidth > 0f)
            {
                activeMax.X += style.ActiveBridgeWidth;
            }

            drawList.AddRectFilled(origin, activeMax, state.SurfaceActiveAbgr);
        }

        if (state.HoverAmount > 0f)
        {
            drawList.AddRectFilled(
                origin, max, ColourUtil.ApplyAlpha(state.SurfaceHoverAbgr, state.HoverAmount),
                3f * Metrics.Scale);
        }

        if (state.IsActive && style.AccentBarWidth > 0f)
        {
            var barWidth = style.AccentBarWidth * Metrics.Scale;
            drawList.AddRectFilled(origin, new Vector2(origin.X + barWidth, max.Y), state.AccentAbgr);
        }

        if (style.DrawSeparator)
        {
            var hairline = Metrics.Scale;
            var ruleY = max.Y - (hairline * 0.5f);
            var inset = 10f * Metrics.Scale;
            drawList.DrawFadeRule(
                new Vector2(origin.X + inset, ruleY), size.X - inset,
                ColourUtil.ApplyAlpha(state.BorderAbgr, 0.55f), hairline);
        }
    }
}
