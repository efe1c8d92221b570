using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>Line geometry for a divider, in logical px (converted internally).</summary>
internal readonly record struct LineDividerStyle
{
    public LineDividerStyle()
    {
    }

    public float Thickness { get; init; } = 1.0f;
    /// <summary>Vertical breathing room above/below a labelled divider.</summary>
    public float PadY { get; init; } = 6.0f;
    /// <summary>Horizontal inset of the label from the left edge.</summary>
    public float LabelInsetX { get; init; } = 6.0f;
}

/// <summary>
/// Divider between a header bar and the content below it — one line,
/// full parent width, with an optional label.
/// </summary>
internal static class LineDivider
{
    /// <summary>
    /// Logical-px size a divider occupies — the full available width, the
    /// line's own height, plus <paramref name="label"/>'s text height and
    /// vertical padding when a label is present. Deterministic from the
    /// current content region and style (no pixel reads).
    /// </summary>
    internal static Vector2 CalcSize(
        string? label,
        LineDividerStyle? styleOverride = null)
    {
        var s = styleOverride ?? new LineDividerStyle();
        float scale = Metrics.Scale;
        float labelH = label is null
            ? 0f
            : ImGui.GetTextLineHeight() + s.PadY * scale;
        return WidgetGeometry.LineDivider(
            ImGui.GetContentRegionAvail().X,
            s.Thickness * scale,
            s.PadY * scale,
            labelH);
    }

    /// <summary>
    /// Draws a one-line divider at the caller's current cursor: a
    /// <paramref name="lineAbgr"/> line spanning the available width at the
    /// cursor's Y, and — when <paramref name="label"/> is non-null — the
    /// label's text in <paramref name="labelAbgr"/> just past it, at
    /// <see cref="LineDividerStyle.LabelInsetX"/> from the left edge.
    /// Advances layout by <see cref="CalcSize"/>.
    /// </summary>
    internal static void Draw(
        string? label,
        uint lineAbgr,
        uint labelAbgr,
        LineDividerStyle? styleOverride = null)
    {
        var s = styleOverride ?? new LineDividerStyle();
        float scale = Metrics.Scale;
        var size = CalcSize(label, s);
        var origin = ImGui.GetCursorScreenPos();
        var dl = ImGui.GetWindowDrawList();
        float lineY = origin.Y + s.PadY * scale;

        dl.AddLine(
            new Vector2(origin.X, lineY),
            new Vector2(origin.X + size.X, lineY),
            lineAbgr,
            s.Thickness * scale);

        if (label is not null)
        {
            dl.AddText(
                new Vector2(origin.X + s.LabelInsetX * scale, lineY + s.PadY * scale),
                labelAbgr,
                label);
        }

        ImGui.Dummy(size);
    }
}
