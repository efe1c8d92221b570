using System.Collections.Generic;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.ManagedFontAtlas;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>Geometry + fill style for a pill.</summary>
internal readonly record struct PillStyle
{
    public PillStyle()
    {
    }

    public float Height { get; init; } = 22.0f;
    public float PaddingX { get; init; } = 8.0f;
    /// <summary>Vertical breathing room around the label.</summary>
    public float PaddingY { get; init; } = 2.0f;
    public float Rounding { get; init; } = 6.0f;
    public float DotRadius { get; init; } = 4.0f;
    public float DotGap { get; init; } = 6.0f;
    public bool Outlined { get; init; } = false;
}

/// <summary>
/// A small read-only text badge, optionally led by a coloured dot.
/// </summary>
internal static class Pill
{
    /// <summary>
    /// Logical-px size the pill lays out at — widened by a leading dot plus
    /// its gap when <paramref name="withDot"/>. No drawing command.
    /// <paramref name="iconWidth"/> adds further space for a glyph with
    /// <see cref="Draw"/>'s same <c>icon</c> parameter (<see cref="MeasureIcon"/>
    /// measures one).
    /// </summary>
    internal static Vector2 CalcSize(
        string label,
        bool withDot = false,
        PillStyle? styleOverride = null,
        float iconWidth = 0f)
    {
        var s = styleOverride ?? new PillStyle();
        float scale = Metrics.Scale;
        float leadingExtra = withDot ? (s.DotRadius * 2f + s.DotGap) * scale : 0f;
        if (iconWidth > 0f)
        {
            leadingExtra += iconWidth + s.DotGap * scale;
        }
        return WidgetGeometry.Pill(
            ImGui.CalcTextSize(label),
            s.PaddingX * scale,
            s.PaddingY * scale,
            s.Height * scale,
            leadingExtra);
    }

    private static readonly
        Dictionary<FontAwesomeIcon, string> GlyphCache = new();

    internal static float MeasureIcon(FontAwesomeIcon icon, IFontHandle font)
    {
        using (font.Push())
        {
            return ImGui.CalcTextSize(Glyph(icon)).X;
        }
    }

    private static string Glyph(FontAwesomeIcon icon)
    {
        if (!GlyphCache.TryGetValue(icon, out var s))
        {
            s = icon.ToIconString();
            GlyphCache[icon] = s;
        }

        return s;
    }

    /// <summary>
    /// Draws a pill at <paramref name="origin"/>. <paramref name="icon"/>
    /// optionally adds a small glyph between any <paramref name="dotAbgr"/>
    /// and <paramref name="label"/>. Returns the pill's own size —
    /// <see cref="CalcSize"/> with <paramref name="dotAbgr"/>'s non-null-ness
    /// as <c>withDot</c> and <paramref name="icon"/>'s glyph width folded in —
    /// without taking any layout space itself (the caller owns placement).
    /// </summary>
    internal static Vector2 Draw(
        Vector2 origin,
        string label,
        uint fillAbgr,
        uint textAbgr,
        uint? dotAbgr = null,
        PillStyle? styleOverride = null,
        (FontAwesomeIcon Icon, IFontHandle Font)? icon = null)
    {
        var s = styleOverride ?? new PillStyle();
        float scale = Metrics.Scale;
        float iconWidth = icon is { } gi ? MeasureIcon(gi.Icon, gi.Font) : 0f;
        var size = CalcSize(label, dotAbgr is not null, s, iconWidth);
        var dl = ImGui.GetWindowDrawList();
        var br = origin + size;

        float rounding = s.Rounding * scale;
        if (s.Outlined)
        {
            dl.AddRect(origin, br, fillAbgr, rounding);
        }
        else
        {
            dl.AddRectFilled(origin, br, fillAbgr, rounding);
        }

        float cursor = origin.X + s.PaddingX * scale;
        if (dotAbgr is uint dot)
        {
            float dotR = s.DotRadius * scale;
            dl.AddCircleFilled(
                new Vector2(cursor + dotR, origin.Y + size.Y * 0.5f),
                dotR,
                dot,
                12);
            cursor += dotR * 2f + s.DotGap * scale;
        }

        if (icon is { } gi2)
        {
            using (gi2.Font.Push())
            {
                string glyph = Glyph(gi2.Icon);
                float glyphH = ImGui.CalcTextSize(glyph).Y;
                dl.AddText(
                    new Vector2(cursor, origin.Y + MetricsMath.CenterY(size.Y, glyphH)),
                    textAbgr,
                    glyph);
            }

            cursor += iconWidth + s.DotGap * scale;
        }

        float textY = origin.Y + MetricsMath.CenterY(size.Y, ImGui.GetTextLineHeight());
        dl.AddText(new Vector2(cursor, textY), textAbgr, label);

        return size;
    }
}
