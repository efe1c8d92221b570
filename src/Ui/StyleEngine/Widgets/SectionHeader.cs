using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>Header colours. All abgr.</summary>
internal readonly record struct SectionHeaderColors
{
    public uint TitleAbgr { get; init; }
    public uint DescriptionAbgr { get; init; }
    public uint AccentAbgr { get; init; }
    public uint BorderAbgr { get; init; }
    public uint HoverAbgr { get; init; }
}

/// <param name="SpaceAbove">Gap above the header, so a section's previous body never crowds the line.</param>
internal readonly record struct SectionHeaderStyle
{
    public SectionHeaderStyle()
    {
    }

    public float SpaceAbove { get; init; } = 18f;
    public float SpaceBelow { get; init; } = 6f;
    public float TrackPx { get; init; } = 1.6f;
    public float ChevronGap { get; init; } = 7f;
}

internal static class SectionHeader
{
    // Open/closed state keyed by widget key so it survives across frames.
    private static readonly Dictionary<uint, bool> Open = new();

    /// <summary>
    /// Draws a clickable section header and returns whether the section is currently open, so the
    /// caller wraps its body in that condition.
    /// </summary>
    internal static bool Draw(
        uint key, string title, string? description, SectionHeaderColors colors,
        bool defaultOpen = true, bool disabled = false, SectionHeaderStyle? styleOverride = null)
    {
        var style = styleOverride ?? new SectionHeaderStyle();
        var scale = Metrics.Scale;
        var spaceAbove = style.SpaceAbove * scale;
        var spaceBelow = style.SpaceBelow * scale;
        var trackPx = style.TrackPx * scale;

        if (!Open.TryGetValue(key, out var open))
        {
            open = defaultOpen;
            Open[key] = open;
        }

        var origin = ImGui.GetCursorScreenPos();
        var width = ImGui.GetContentRegionAvail().X;
        var titleHeight = ImGui.GetTextLineHeight();

        var textX = titleHeight * 0.45f + (style.ChevronGap * scale);
        var textWidth = width - textX;
        var descHeight = description == null
            ? 0f
            : ImGui.CalcTextSize(description, wrapWidth: textWidth).Y;

        var rowSize = new Vector2(width, spaceAbove + titleHeight + spaceBelow + descHeight + (description == null ? 0f : 2f));

        ImGui.SetCursorScreenPos(origin);
        var clicked = ImGui.InvisibleButton($"##telrotro-section-{key}", rowSize) && !disabled;
        var hovered = ImGui.IsItemHovered() && !disabled;
        var hoverT = HoverState.Query(key, hovered);

        if (clicked)
        {
            open = !open;
            Open[key] = open;
        }

        var alpha = disabled ? 0.5f : 1f;
        var drawList = ImGui.GetWindowDrawList();

        var titleY = origin.Y + spaceAbove;
        // Hover raises only the tiny title up to accent gold; the rule and description never move.
        var titleColour = ColourUtil.ApplyAlpha(ColourUtil.Lerp(colors.TitleAbgr, colors.AccentAbgr, hoverT), alpha);

        // Chevron centred on the title line.
        DrawChevron(drawList, new Vector2(origin.X + titleHeight * 0.18f, titleY + (titleHeight * 0.5f)), titleHeight * 0.26f, open, ColourUtil.ApplyAlpha(colors.AccentAbgr, alpha));

        var textOrigin = origin.X + textX;
        drawList.PushClipRect(origin, origin + rowSize, intersectWithCurrentClipRect: true);

        var titleSpan = title.ToUpperInvariant().AsSpan();
        var titleWidth = drawList.DrawTrackedText(new Vector2(textOrigin, titleY), titleSpan, titleColour, trackPx);

        // The rule fills the rest of the title line after the title.
        var ruleX = textOrigin + titleWidth + (10f * scale);
        var ruleWidth = origin.X + width - ruleX;
        if (ruleWidth > 0f)
        {
            drawList.DrawFadeRule(
                new Vector2(ruleX, titleY + (titleHeight * 0.5f)), ruleWidth,
                ColourUtil.ApplyAlpha(colors.BorderAbgr, alpha), Math.Max(1f, scale));
        }

        if (description != null)
        {
            drawList.AddText(
                ImGui.GetFont(), ImGui.GetFontSize(),
                new Vector2(textOrigin, titleY + titleHeight + (2f * scale)),
                ColourUtil.ApplyAlpha(colors.DescriptionAbgr, alpha), description, textWidth);
        }

        drawList.PopClipRect();

        ImGui.SetCursorScreenPos(origin);
        ImGuiP.ItemSize(new Vector2(width, rowSize.Y - ImGui.GetStyle().ItemSpacing.Y));
        return open;
    }

    /// <summary>A filled triangle: points right when closed, down when open.</summary>
    private static void DrawChevron(ImDrawListPtr dl, Vector2 centre, float radius, bool open, uint abgr)
    {
        if (open)
        {
            dl.AddTriangleFilled(
                new Vector2(centre.X - radius, centre.Y - (radius * 0.5f)),
                new Vector2(centre.X + radius, centre.Y - (radius * 0.5f)),
                new Vector2(centre.X, centre.Y + (radius * 0.75f)),
                abgr);
            return;
        }

        dl.AddTriangleFilled(
            new Vector2(centre.X - (radius * 0.5f), centre.Y - radius),
            new Vector2(centre.X - (radius * 0.5f), centre.Y + radius),
            new Vector2(centre.X + (radius * 0.75f), centre.Y),
            abgr);
    }
}
