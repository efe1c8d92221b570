using Dalamud.Bindings.ImGui;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

internal readonly record struct ToggleSwitchColors {
    public ToggleSwitchColors() {
    }

    public uint TrackOffAbgr { get; init; }
    public uint TrackOnAbgr { get; init; }
    public uint KnobAbgr { get; init; }
    public uint BorderAbgr { get; init; }
}

internal readonly record struct ToggleSwitchStyle {
    public ToggleSwitchStyle() {
    }

    public float WidthFactor { get; init; } = 1.9f;
}

/// <summary>
/// The settings screens' toggle - a wide rounded track the knob slides along.
///
/// ImGui exposes no switch primitive, so the shape is drawn here.  The track
/// colour eases from off to on across the knob's travel, and the border fades
/// out as it does.
/// </summary>
internal static class ToggleSwitch {
    private static uint AnimKey(uint id) => id * 2654435761u + 2654435769u;

    internal static System.Numerics.Vector2 CalcSize(ToggleSwitchStyle? styleOverride = null) {
        var style = styleOverride ?? new ToggleSwitchStyle();
        return WidgetGeometry.Toggle(ImGui.GetFrameHeight(), style.WidthFactor, 0f).size;
    }

    internal static void Draw(uint id, System.Numerics.Vector2 origin, bool value, ToggleSwitchColors colors, ToggleSwitchStyle? styleOverride = null) {
        var style = styleOverride ?? new ToggleSwitchStyle();
        var eased = HoverState.Query(AnimKey(id), value);

        var (size, inset, travel) = WidgetGeometry.Toggle(ImGui.GetFrameHeight(), style.WidthFactor, eased);

        var drawList = ImGui.GetWindowDrawList();
        var max = origin + size;
        var track = ColourUtil.Lerp(colors.TrackOffAbgr, colors.TrackOnAbgr, eased);

        drawList.AddRectFilled(origin, max, track, size.Y * 0.5f);
        if (eased < 1f) {
            drawList.AddRect(origin, max, ColourUtil.ApplyAlpha(colors.BorderAbgr, 1f - eased), size.Y * 0.5f, ImDrawFlags.None, Metrics.Scale);
        }

        drawList.AddCircleFilled(
            new System.Numerics.Vector2(origin.X + travel, origin.Y + size.Y * 0.5f),
            inset,
            ColourUtil.OnColour(track, colors.KnobAbgr, colors.TrackOffAbgr),
            16
        );
    }
}
