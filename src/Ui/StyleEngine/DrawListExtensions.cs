using System;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.ManagedFontAtlas;
using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine;

internal static class DrawListExtensions {
    /// <summary>
    /// Hover sheen tint strength on the animated button: mix ratio applied to the accent toward white.
    /// </summary>
    private const float SheenTintStrength = 0.35f;

    /// <summary>
    /// Canonical peak alpha (in 0..255) for the hover sheen.
    /// </summary>
    private const byte SheenPeakAlpha = 64;

    /// <summary>
    /// Sheen overlay on a hovered button — a vertical band of accent-with-white-tint that glides
    /// from left to right as <paramref name="intensity"/> goes 0..1, fading as it travels.
    /// No-op when <paramref name="intensity"/> is at or outside 0 or 1, or when not
    /// <paramref name="hovered"/>. The band is 24px wide and full height.
    /// </summary>
    public static void DrawHoverSheen(this ImDrawListPtr dl,
        Vector2 min, Vector2 max, uint accentRgba, float intensity, bool hovered) {
        if (!hovered || intensity <= 0f || intensity >= 1f) return;

        // Sheen alpha mapping: peak at intensity=0 (left edge), zero at intensity=1 (right edge).
        var ratio = intensity;
        var alpha = (byte)Math.Round(SheenPeakAlpha * (1f - ratio));

        // Convert accent RGBA to ABGR and mix towards white, then apply the fading alpha.
        var abgrAccent = ColourUtil.RgbaToAbgr(accentRgba);
        var tinted = ColourUtil.LerpTowardWhite(abgrAccent, SheenTintStrength) & 0x00FFFFFFu;
        var blended = ((uint)alpha << 24) | tinted;

        // Band centred on the current sweep position.
        var center = min.X + (max.X - min.X) * ratio;
        dl.AddRectFilled(
            new Vector2(center - 12f, min.Y),
            new Vector2(center + 12f, max.Y),
            blended,
            2f);
    }

    /// <summary>
    /// Draw <paramref name="text"/> one codepoint at a time, inserting <paramref name="trackPx"/>
    /// between adjacent codepoints. Returns the x-advance taken (no track space after the last glyph).
    /// </summary>
    public static float DrawTrackedText(this ImDrawListPtr dl,
        Vector2 pos, ReadOnlySpan<char> text, uint abgr, float trackPx) {
        Span<char> one = stackalloc char[1];
        var x = pos.X;
        for (var i = 0; i < text.Length; i++) {
            one[0] = text[i];
            dl.AddText(new Vector2(x, pos.Y), abgr, new ImU8String(one));
            x += ImGui.CalcTextSize(new ImU8String(one)).X;
            if (i < text.Length - 1) x += trackPx; // track space between glyphs only
        }
        return x - pos.X;
    }

    /// <summary>Width DrawTrackedText will report — for rows that must measure before drawing.
    /// CalcTextSize per codepoint has no kerning across the track gap, so measure and draw agree.</summary>
    public static float MeasureTrackedText(ReadOnlySpan<char> text, float trackPx) {
        Span<char> one = stackalloc char[1];
        var width = 0f;
        for (var i = 0; i < text.Length; i++) {
            one[0] = text[i];
            width += ImGui.CalcTextSize(new ImU8String(one)).X;
            if (i < text.Length - 1) width += trackPx;
        }
        return width;
    }

    /// <summary>Vertical two-stop fill: <paramref name="baseAbgr"/> lifted toward white at the top,
    /// dropped toward black at the bottom (implemented as AddRectFilledMultiColor).</summary>
    public static void DrawVerticalGradient(this ImDrawListPtr dl,
        Vector2 min, Vector2 max, uint baseAbgr, float topLift = 0.14f, float bottomDrop = 0.10f) {
        var top = ColourUtil.LerpTowardWhite(baseAbgr, topLift);
        var bottom = ColourUtil.LerpTowardBlack(baseAbgr, bottomDrop);
        dl.AddRectFilledMultiColor(min, max, top, top, bottom, bottom);
    }

    /// <summary>Edge colour at the fade-origin's edge, transparent at fadeHeight (from the top
    /// by default; from the bottom when fromBottom). A pure alpha ramp between two stops of
    /// the same colour.</summary>
    public static void DrawEdgeTint(this ImDrawListPtr dl,
        Vector2 min, Vector2 max, uint edgeAbgr, float fadeHeight, bool fromBottom = false) {
        var rowHeight = max.Y - min.Y;
        if (rowHeight <= 0) return;
        var fadeRow = MathF.Min(fadeHeight, rowHeight);
        var zeroAlpha = edgeAbgr & 0x00FFFFFFu;
        if (fromBottom) {
            dl.AddRectFilledMultiColor(
                new Vector2(min.X, max.Y - fadeRow), max,
                zeroAlpha, zeroAlpha, edgeAbgr, edgeAbgr);
        } else {
            dl.AddRectFilledMultiColor(
                min, new Vector2(max.X, min.Y + fadeRow),
                edgeAbgr, edgeAbgr, zeroAlpha, zeroAlpha);
        }
    }

    /// <summary>Horizontal fade rule: full colour at the start, transparent at the end
    /// (one AddRectFilledMultiColor call).</summary>
    public static void DrawFadeRule(this ImDrawListPtr dl,
        Vector2 start, float width, uint abgr, float thickness) {
        var zeroAlpha = abgr & 0x00FFFFFFu;
        dl.AddRectFilledMultiColor(
            start,
            new Vector2(start.X + width, start.Y + thickness),
            abgr, zeroAlpha, zeroAlpha, abgr);
    }

    /// <summary>Border glow: <paramref name="layers"/> expanding rects, the outermost most
    /// transparent, faking a blur the draw list can't do natively.</summary>
    public static void DrawGlowBorder(this ImDrawListPtr dl,
        Vector2 min, Vector2 max, uint colorRgba, float thickness = 1f, int layers = 5) {
        var r = (byte)(colorRgba >> 24 & 0xFF);
        var g = (byte)(colorRgba >> 16 & 0xFF);
        var b = (byte)(colorRgba >> 8 & 0xFF);
        var baseAlpha = (byte)(colorRgba & 0xFF);

        for (var i = 0; i < layers; i++) {
            var t = 1f - (float)i / layers;
            // Square the falloff to tighten the glow to the edges.
            var layerAlpha = (byte)Math.Round(baseAlpha * t * t);
            var layerColor = ((uint)layerAlpha << 24) | ((uint)b << 16) | ((uint)g << 8) | r;
            var outset = i + 1;
            dl.AddRect(
                new Vector2(min.X - outset, min.Y - outset),
                new Vector2(max.X + outset, max.Y + outset),
                layerColor, rounding: 3f, flags: ImDrawFlags.None, thickness: thickness);
        }
    }

    /// <summary>Convex hexagon = rectangle with both left corners (top and bottom) chopped
    /// at the chamfer.</summary>
    public static unsafe void DrawSlipPolygon(this ImDrawListPtr dl,
        Vector2 min, Vector2 max, uint colorRgba, float chamfer) {
        Span<Vector2> pts = stackalloc Vector2[6];
        BuildSlipPolygon(min, max, chamfer, pts);

        var abgr = ColourUtil.RgbaToAbgr(colorRgba);
        fixed (Vector2* p = &pts.GetPinnableReference()) dl.AddConvexPolyFilled(p, 6, abgr);
    }

    /// <summary>Pure 6-vertex slip-polygon builder. Clamps the inset at min(W,H)/2 so a chamfer
    /// larger than half of either dimension can't hand AddConvexPolyFilled a self-intersecting
    /// polygon. Writes straight into a caller-supplied buffer.</summary>
    internal static void BuildSlipPolygon(Vector2 min, Vector2 max, float chamfer, Span<Vector2> pts) {
        var halfMin = Math.Min(max.X - min.X, max.Y - min.Y) * 0.5f;
        var c = Math.Max(0f, Math.Min(chamfer, halfMin));
        pts[0] = new Vector2(min.X + c, min.Y);
        pts[1] = new Vector2(max.X,     min.Y);
        pts[2] = new Vector2(max.X,     max.Y);
        pts[3] = new Vector2(min.X + c, max.Y);
        pts[4] = new Vector2(min.X,     max.Y - c);
        pts[5] = new Vector2(min.X,     min.Y + c);
    }

    /// <summary>Eyebrow header helper: a Font Awesome crown icon tinted with the theme's
    /// Identity colour, followed by the «title» label in the primary text colour.</summary>
    public static void DrawHonorificHeader(this ImDrawListPtr dl,
        Vector2 origin, string title, Theme theme, IFontHandle fontAwesomeFont, float gap = 4f) {
        var abgrIcon = ColourUtil.RgbaToAbgr(theme.Colors.Identity);
        var abgrText = ColourUtil.RgbaToAbgr(theme.Colors.TextPrimary);

        var glyph = FontAwesomeIcon.Crown.ToIconString();
        float glyphWidth;
        using (fontAwesomeFont.Push()) {
            glyphWidth = ImGui.CalcTextSize(new ImU8String(glyph)).X;
            dl.AddText(origin, abgrIcon, new ImU8String(glyph));
        }

        var textStart = origin + new Vector2(glyphWidth + gap, 0f);
        dl.AddText(textStart, abgrText, new ImU8String($"«{title}»"));
    }
}
