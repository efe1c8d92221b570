using Dalamud.Bindings.ImGui;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>
/// The resolved per-frame colour set a setting row draws with.
///
/// Callers resolve these once up front so the widget never reaches into Themes.
/// </summary>
internal readonly record struct SettingRowColors {
    public SettingRowColors() {
    }

    public uint LabelAbgr { get; init; }
    public uint DescriptionAbgr { get; init; }
    public uint SurfaceHoverAbgr { get; init; }
    public uint BorderAbgr { get; init; }
}

/// <summary>
/// Geometry and separator styling for <see cref="SettingRow.Draw"/>; these
/// defaults apply when no override is passed.
/// </summary>
internal readonly record struct SettingRowStyle {
    public SettingRowStyle() {
    }

    public float PadY { get; init; } = 7f;
    public float Gap { get; init; } = 12f;
    public float PreferredControlWidth { get; init; } = 200f;
    public bool DrawSeparator { get; init; }
}

/// <summary>
/// What the control body receives from <see cref="SettingRow.Draw"/>.
///
/// <para>Rows whose control is a toggle, checkbox or combo call
/// <see cref="AlignRight"/> to sit it on the right edge.  The control width is
/// also set as the next item width before the body runs.</para>
/// </summary>
internal readonly record struct SettingRowContext {
    public System.Numerics.Vector2 ControlOrigin { get; init; }
    public float ControlWidth { get; init; }
    public float ControlHeight { get; init; }
    public float HoverAmount { get; init; }
    public bool Disabled { get; init; }

    /// <summary>
    /// Places an already-measured item on the right edge of the control slot,
    /// vertically centred - the rhythm every right-aligned row shares.
    /// </summary>
    public System.Numerics.Vector2 AlignRight(System.Numerics.Vector2 size) {
        return new System.Numerics.Vector2(
            ControlOrigin.X + ControlWidth - size.X,
            ControlOrigin.Y + MetricsMath.CenterY(ControlHeight, size.Y)
        );
    }
}

/// <summary>
/// One labelled control row - the vertical rhythm every settings screen shares.
///
/// The description is clipped inside the slot left of the control, so a long
/// line truncates instead of running under it.  The label stays on one line -
/// a settings label is a noun phrase, not prose.  No left accent bar: intensity
/// lives in the label colour and the hover surface, never extra lines.
/// </summary>
internal static class SettingRow {
    internal static bool Draw(
        uint id,
        string label,
        string? description,
        SettingRowColors colors,
        Action<SettingRowContext> drawControl,
        bool disabled = false,
        SettingRowStyle? styleOverride = null
    ) {
        var style = styleOverride ?? new SettingRowStyle();

        var alpha = disabled ? 0.5f : 1f;
        var scale = Metrics.Scale;
        var padY = style.PadY * scale;
        var gap = style.Gap * scale;

        var origin = ImGui.GetCursorScreenPos();
        var width = ImGui.GetContentRegionAvail().X;
        var frame = ImGui.GetFrameHeight();

        var (labelWidth, controlX, controlWidth) = WidgetGeometry.SettingRowSplit(width, style.PreferredControlWidth * scale, gap);

        var descriptionHeight = description is null ? 0f : ImGui.CalcTextSize(description, false, labelWidth).Y;
        var size = WidgetGeometry.SettingRow(width, frame, descriptionHeight, padY);

        ImGui.SetCursorScreenPos(origin);
        var activated = ImGui.InvisibleButton($"##telrotro-srow-{id}", new System.Numerics.Vector2(labelWidth, size.Y)) && !disabled;
        var hovered = !disabled && ImGui.IsMouseHoveringRect(origin, origin + size) && ImGui.IsWindowHovered();
        var hover = HoverState.Query(id, hovered);

        Row.Draw(
            origin,
            size,
            new RowVisualState { IsActive = false, HoverAmount = hover, SurfaceHoverAbgr = colors.SurfaceHoverAbgr, SurfaceActiveAbgr = colors.SurfaceHoverAbgr, AccentAbgr = colors.BorderAbgr, BorderAbgr = ColourUtil.ApplyAlpha(colors.BorderAbgr, alpha) },
            new RowStyle { AccentBarWidth = 0f, DrawSeparator = style.DrawSeparator }
        );

        var drawList = ImGui.GetWindowDrawList();
        drawList.PushClipRect(origin, new System.Numerics.Vector2(origin.X + labelWidth, origin.Y + size.Y), true);

        // Without a description the label centres on the control's frame;
        // with one, the label takes the top line and the description follows.
        var labelY = description is null ? origin.Y + padY + MetricsMath.Center(frame, ImGui.GetTextLineHeight()) : origin.Y + padY;
        drawList.AddText(
            new System.Numerics.Vector2(origin.X, labelY),
            ColourUtil.ApplyAlpha(colors.LabelAbgr, alpha),
            label
        );

        if (description is not null) {
            drawList.AddText(
                ImGui.GetFont(),
                ImGui.GetFontSize(),
                new System.Numerics.Vector2(origin.X, origin.Y + padY + frame),
                ColourUtil.ApplyAlpha(colors.DescriptionAbgr, alpha),
                description,
                labelWidth
            );
        }
        drawList.PopClipRect();

        var controlOrigin = origin with { X = origin.X + controlX, Y = origin.Y + padY };
        ImGui.SetCursorScreenPos(controlOrigin);
        ImGui.SetNextItemWidth(controlWidth);
        drawControl(
            new SettingRowContext {
                ControlOrigin = controlOrigin,
                ControlWidth = controlWidth,
                ControlHeight = frame,
                HoverAmount = hover,
                Disabled = disabled
            }
        );

        // Advance past the whole rhythm slot.  ItemSize adds ItemSpacing.Y
        // below the item, so the height is taken less that spacing.
        ImGui.SetCursorScreenPos(origin);
        ImGuiP.ItemSize(new System.Numerics.Vector2(width, size.Y - ImGui.GetStyle().ItemSpacing.Y));
        return activated;
    }
}
