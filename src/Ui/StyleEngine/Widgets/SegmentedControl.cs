using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>Colours for a segmented control. All abgr. Selection is a gold fill, never a tab.</summary>
internal readonly record struct SegmentedControlColors
{
    public uint TrackAbgr { get; init; }
    public uint SelectedAbgr { get; init; }
    public uint HoverAbgr { get; init; }
    public uint LabelAbgr { get; init; }
    public uint SelectedLabelAbgr { get; init; }
    public uint BorderAbgr { get; init; }
}

/// <param name="Rounding">Radius of the track border and the hover wash.</param>
/// <param name="Inset">Padding between a segment's edge and its selected or hover fill.</param>
/// <param name="Chamfer">Chamfer of the selected segment's fill.</param>
internal readonly record struct SegmentedControlStyle
{
    public SegmentedControlStyle()
    {
    }

    public float Rounding { get; init; } = 3f;
    public float Inset { get; init; } = 2f;
    public float Chamfer { get; init; } = 5f;
}

internal static class SegmentedControl
{
    // Each segment animates independently, so its key folds the control's id with its index rather
    // than sharing one hover-animation slot across the whole bar.
    private static uint AnimKey(uint id, int index) => unchecked((id ^ ((uint) (index + 1) * 0x85EBCA6Bu)) * 0x9E3779B1u + 0x9E3779B9u);

    /// <summary>
    /// Draws a segmented control across an explicit <paramref name="width"/> and returns the index now
    /// selected.
    /// </summary>
    internal static int Draw(uint id, float width, ReadOnlySpan<string> labels, int selected, SegmentedControlColors colors, bool disabled = false, SegmentedControlStyle? styleOverride = null)
    {
        if (labels.Length == 0)
        {
            return selected;
        }

        var origin = ImGui.GetCursorScreenPos();
        var style = styleOverride ?? new SegmentedControlStyle();
        var scale = Metrics.Scale;
        var rounding = style.Rounding * scale;
        var inset = style.Inset * scale;
        var height = ImGui.GetFrameHeight();
        var alpha = disabled ? 0.5f : 1f;

        var drawList = ImGui.GetWindowDrawList();

        DrawListExtensions.DrawVerticalGradient(drawList, origin, origin + new Vector2(width, height), ColourUtil.ApplyAlpha(colors.TrackAbgr, alpha), 0.04f, 0.06f);

        var result = selected;
        for (int i = 0; i < labels.Length; i++)
        {
            var (segStart, segWidth) = WidgetGeometry.Segment(i, labels.Length, width);

            var segMin = new Vector2(origin.X + segStart, origin.Y);
            var segSize = new Vector2(segWidth, height);

            ImGui.SetCursorScreenPos(segMin);
            var clicked = ImGui.InvisibleButton($"##telrotro-seg-{id}-{i}", segSize) && !disabled;
            var hovered = ImGui.IsItemHovered() && !disabled;
            var hoverT = HoverState.Query(AnimKey(id, i), hovered);

            if (clicked)
            {
                result = i;
            }

            var isSelected = i == selected;

            if (isSelected)
            {
                var pip = segMin + new Vector2(inset, inset);
                var pipMax = segMin + segSize - new Vector2(inset, inset);
                // Gold is the allowed filled-selection fill; hover above never recolours it.
                var fill = ColourUtil.ApplyAlpha(colors.SelectedAbgr, alpha);
                var chamfer = style.Chamfer * scale;
                DrawListExtensions.DrawSlipPolygon(drawList, pip, pipMax, ColourUtil.RgbaToAbgr(fill), chamfer);

                // A single tonal lift — no second gradient over an already-gold fill.
                DrawListExtensions.DrawSlipPolygon(
                    drawList, pip, new Vector2(pipMax.X, pip.Y + ((pipMax.Y - pip.Y) * 0.5f)),
                    ColourUtil.RgbaToAbgr(ColourUtil.ApplyAlpha(ColourUtil.LerpTowardWhite(fill, 0.16f), 0.55f * alpha)), chamfer);
            }
            else if (hoverT > 0f)
            {
                drawList.AddRectFilled(
                    segMin + new Vector2(inset, inset), segMin + segSize - new Vector2(inset, inset),
                    ColourUtil.ApplyAlpha(colors.HoverAbgr, hoverT * alpha), rounding);
            }

            var label = labels[i];
            var textSize = ImGui.CalcTextSize(label);

            drawList.PushClipRect(segMin, segMin + segSize, intersectWithCurrentClipRect: true);
            drawList.AddText(
                segMin + new Vector2(MetricsMath.Center(segWidth, textSize.X), MetricsMath.Center(height, textSize.Y)),
                ColourUtil.ApplyAlpha(isSelected
                    ? ColourUtil.EnsureContrast(colors.SelectedLabelAbgr, colors.SelectedAbgr, 4.5f)
                    : ColourUtil.EnsureContrast(colors.LabelAbgr, colors.TrackAbgr, 4.5f), alpha), label);
            drawList.PopClipRect();
        }

        drawList.AddRect(origin, origin + new Vector2(width, height), ColourUtil.ApplyAlpha(colors.BorderAbgr, alpha), rounding);

        ImGui.SetCursorScreenPos(origin);
        ImGuiP.ItemSize(new Vector2(width, height));
        return result;
    }
}
