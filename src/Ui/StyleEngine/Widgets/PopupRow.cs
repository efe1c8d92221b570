/*
 * Measures and draws one custom popup list row. CalcWidth adds up the same horizontal parts that
 * Draw lays out: padding on both sides, an optional icon plus its gap, and the label. Draw takes
 * input through a full-width invisible button and eases the hover amount with HoverState. It then
 * paints the fills in layers and draws the icon and label last, so the text stays on top.
 */
using System;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>
/// A custom popup list row: an optional leading Font Awesome icon and the
/// label, with a hover fill and, when active, a tinted fill and a left
/// accent bar — used in place of a native <c>ImGui.Selectable</c>.
/// </summary>
internal static class PopupRow
{
    private const float PadXRaw = 10f;
    private const float PadYRaw = 5f;
    private const float IconGapRaw = 8f;
    private const float AccentBarRaw = 2f;

    internal static float CalcWidth(
        string label,
        FontAwesomeIcon? icon,
        FontManager fonts)
    {
        float scale = Metrics.Scale;
        // The padding is counted twice, once for each side. Example: at scale 1 with an 80 px
        // label, the width is 20 + 80 = 100 before any icon.
        float width = PadXRaw * scale * 2f + ImGui.CalcTextSize(label).X;
        if (icon is { } i)
        {
            using (fonts.FontAwesome.Push())
            {
                width += ImGui.CalcTextSize(i.ToIconString()).X + IconGapRaw * scale;
            }
        }

        return width;
    }

    /// <summary>
    /// Draws one row; returns whether it was activated this frame. The
    /// caller owns the popup's own open/close and enclosing
    /// <c>ImGui.BeginPopup</c>/<c>EndPopup</c>.
    /// </summary>
    internal static bool Draw(
        string id,
        string label,
        bool active,
        FontManager fonts,
        FontAwesomeIcon? icon = null)
    {
        float scale = Metrics.Scale;
        ThemeColors theme = Plugin.Instance.ThemeRegistry.Active.Colors;
        // The row height is the text line height plus the rounded scaled padding. Example: at
        // scale 1.5 with a 20 px line, h = 20 + 15 = 35.
        float h = ImGui.GetTextLineHeight() + MathF.Round(PadXRaw * scale);
        float w = ImGui.GetContentRegionAvail().X;

        var origin = ImGui.GetCursorScreenPos();
        var botRight = origin + new Vector2(w, h);
        bool clicked = ImGui.InvisibleButton(id, new Vector2(w, h));
        bool hovered = ImGui.IsItemHovered();
        // The hover state is keyed by the ImGui ID built from the string id, so each row eases its
        // own fill.
        float hover = HoverState.Query(ImGui.GetID(id), hovered);

        var dl = ImGui.GetWindowDrawList();
        uint accent = ColourUtil.RgbaToAbgr(theme.Accent);
        if (active)
        {
            dl.AddRectFilled(
                origin,
                botRight,
                ColourUtil.ApplyAlpha(accent, 0.10f),
                3 * scale);
        }

        // Layer order matters. The hover fill goes over the active tint, and the accent bar is
        // drawn after both so it is never covered.
        if (hover > 0f)
        {
            uint hoverTint = ColourUtil.RgbaToAbgr(theme.SurfaceHover);
            dl.AddRectFilled(
                origin,
                botRight,
                ColourUtil.ApplyAlpha(hoverTint, hover),
                3 * scale);
        }

        if (active)
        {
            dl.AddRectFilled(
                origin,
                new Vector2(origin.X + AccentBarRaw * scale, botRight.Y),
                accent);
        }

        // The base text colour is first pushed to contrast with the child background. Then it is
        // mixed toward the accent: 0.6 when active, or hover × 0.4 (hover 0.5 gives 0.2).
        uint rowText = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.TextPrimary),
            ColourUtil.RgbaToAbgr(theme.ChildBg));
        if (active || hover > 0f)
        {
            rowText = ColourUtil.Lerp(
                rowText, accent, active ? 0.6f : hover * 0.4f);
        }

        float x = origin.X + PadXRaw * scale;
        if (icon is { } glyphed)
        {
            using (fonts.FontAwesome.Push())
            {
                string glyph = glyphed.ToIconString();
                var glyphSize = ImGui.CalcTextSize(glyph);
                dl.AddText(
                    new Vector2(x, origin.Y + (h - glyphSize.Y) * 0.5f),
                    rowText,
                    glyph);
                // This advances by the glyph width plus the gap, the same amount CalcWidth adds.
                x += glyphSize.X + IconGapRaw * scale;
            }
        }

        dl.AddText(
            new Vector2(x, origin.Y + ((h - ImGui.GetTextLineHeight()) * 0.5f)),
            rowText,
            label);

        return clicked;
    }
}
