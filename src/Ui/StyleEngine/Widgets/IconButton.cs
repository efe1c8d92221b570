using System;
using System.Collections.Generic;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.ManagedFontAtlas;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>
/// A square icon button: optional hover-fill plus an optional vector icon
/// glyph. Has no label of its own.
/// </summary>
internal static class IconButton
{
    private static readonly Dictionary<FontAwesomeIcon, string> GlyphCache = new();

    /// <summary>Logical-px size an icon button occupies.</summary>
    internal static Vector2 CalcSize(float width, float height) =>
        WidgetGeometry.IconButton(width, height);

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
    /// Draws an icon button at the cursor — no label. <paramref name="size"/>
    /// is logical px; <paramref name="glyph"/> is the vector icon drawn
    /// centred. Hover eases a <paramref name="hoverFillAbgr"/> fill behind
    /// the glyph. <paramref name="styleOverride"/> nulls out to
    /// <see cref="IconButton"/>'s own defaults.
    ///
    /// <para>
    /// Returns <c>(clicked, hovered)</c>.
    /// </para>
    /// </summary>
    internal static (bool Clicked, bool Hovered) Draw(
        uint id,
        Vector2 size,
        FontAwesomeIcon? glyph,
        uint glyphAbgr,
        uint hoverFillAbgr,
        IFontHandle font,
        IconButtonStyle? styleOverride = null)
    {
        IconButtonStyle s = styleOverride ?? new IconButtonStyle();
        var dims = WidgetGeometry.IconButton(size.X, size.Y);
        var origin = ImGui.GetCursorScreenPos();

        ImGui.PushID((int)id);
        ImGui.InvisibleButton("##b", dims);
        bool hovered = ImGui.IsItemHovered();
        bool clicked = ImGui.IsItemClicked();
        ImGui.PopID();

        float hover = HoverState.Query(id, hovered);
        var dl = ImGui.GetWindowDrawList();

        if (hover > 0f)
        {
            uint aHover = (uint)Math.Clamp(
                MathF.Round(255f * s.HoverFillAlpha * hover), 0f, 255f);
            dl.AddRectFilled(origin, origin + dims,
                (hoverFillAbgr & 0xFFFFFFu) | (aHover << 24), dims.Y * 0.2f);
        }

        if (glyph is { } icon)
        {
            using (font.Push())
            {
                string glyphString = Glyph(icon);
                Vector2 tSize = ImGui.CalcTextSize(glyphString);
                dl.AddText(origin + (dims - tSize) * 0.5f, glyphAbgr, glyphString);
            }
        }

        return (clicked, hovered);
    }
}
