/*
 * Holds the sidebar, input bar, honorific and top-tab dimensions as unscaled constants and exposes
 * scaled versions computed from the ImGui global scale. The scale is read from ImGuiHelpers at
 * most once per ImGui frame and reused by every getter until the frame count changes, so a scale
 * change takes effect on the next frame. Most getters go through MetricsMath.Scale. TopTabHeight
 * and StatusTopSpacer round their own products, and TopTabHeight and CenterY also depend on the
 * current font's line height.
 */
using Dalamud.Bindings.ImGui;
using IxroTra.Util;
using Dalamud.Interface.Utility;

namespace IxroTra.Ui.StyleEngine;

/// <summary>
/// Caches the ImGui global scale once per frame so the metric getters below don't each re-read it.
/// The cache key is the global frame count.
/// </summary>
internal static class Metrics
{
    private static float _cachedScale = 1f;
    /// <summary>
    /// Starts at -1, which ImGui's non-negative frame count never equals, so the first read always
    /// fetches the scale.
    /// </summary>
    private static int _cachedFrame = -1;

    internal static float Scale
    {
        get
        {
            var frame = ImGui.GetFrameCount();
            // On the same frame the cached value is returned without reading ImGuiHelpers again.
            if (frame == _cachedFrame) return _cachedScale;
            _cachedScale = ImGuiHelpers.GlobalScale;
            _cachedFrame = frame;
            return _cachedScale;
        }
    }

    // Raw dimensions as authored at 100% scale. Use the unsuffixed accessors below for scaled values.
    internal const float SidebarIconOnlyWidthRaw = 38f;
    internal const float SidebarMinWidthRaw = 40f;
    internal const float SidebarMaxWidthRaw = 300f;
    internal const float SidebarRowHeightRaw = 32f;
    internal const float SidebarPopOutHitWidthRaw = 22f;
    internal const float SidebarGreetedHitWidthRaw = 22f;
    internal const float SidebarHitSlackRaw = 4f;
    internal const float SidebarMinDrawWidthRaw = 2f;
    internal const float SidebarUnreadRadiusRaw = 4f;
    internal const float SidebarGlyphInsetRaw = 4f;
    internal const float InputBarHeightRaw = 32f;
    internal const float InputQuickButtonsReserveRaw = 62f;
    internal const float HonorificHeightRaw = 30f;
    internal const float HonorificInsetRaw = 8f;
    internal const float HonorificBracketGapRaw = 6f;
    internal const float TopTabUnreadInsetRaw = 4f;
    internal const float TopTabPaddingXRaw = 10f;
    internal const float TopTabUnderlineRaw = 2f;
    internal const float StatusBorderThicknessRaw = 1f;
    internal const float StatusTopSpacerRaw = 2f;
    internal const float MessageDummyWidthRaw = 10f;

    internal static float SidebarIconOnlyWidth => MetricsMath.Scale(SidebarIconOnlyWidthRaw, Scale);
    internal static float SidebarRowHeight => MetricsMath.Scale(SidebarRowHeightRaw, Scale);
    internal static float SidebarPopOutHitWidth => MetricsMath.Scale(SidebarPopOutHitWidthRaw, Scale);
    internal static float SidebarGreetedHitWidth => MetricsMath.Scale(SidebarGreetedHitWidthRaw, Scale);
    internal static float SidebarHitSlack => MetricsMath.Scale(SidebarHitSlackRaw, Scale);
    internal static float SidebarMinDrawWidth => MetricsMath.Scale(SidebarMinDrawWidthRaw, Scale);
    internal static float SidebarUnreadRadius => MetricsMath.Scale(SidebarUnreadRadiusRaw, Scale);
    internal static float SidebarGlyphInset => MetricsMath.Scale(SidebarGlyphInsetRaw, Scale);
    internal static float InputBarHeight => MetricsMath.Scale(InputBarHeightRaw, Scale);
    internal static float InputQuickButtonsReserve => MetricsMath.Scale(InputQuickButtonsReserveRaw, Scale);
    internal static float HonorificHeight => MetricsMath.Scale(HonorificHeightRaw, Scale);
    internal static float HonorificInset => MetricsMath.Scale(HonorificInsetRaw, Scale);
    internal static float HonorificBracketGap => MetricsMath.Scale(HonorificBracketGapRaw, Scale);
    internal static float TopTabUnreadInset => MetricsMath.Scale(TopTabUnreadInsetRaw, Scale);
    internal static float TopTabPaddingX => MetricsMath.Scale(TopTabPaddingXRaw, Scale);
    internal static float TopTabUnderline => MetricsMath.Scale(TopTabUnderlineRaw, Scale);
    /// <summary>
    /// Line height of the font in effect when read, plus 10 pixels scaled and rounded to a whole
    /// number; at scale 1.5 the padding term is 15.
    /// </summary>
    internal static float TopTabHeight => ImGui.GetTextLineHeight() + MathF.Round(10f * Scale);
    internal static float StatusBorderThickness =>
        MetricsMath.Scale(StatusBorderThicknessRaw, Scale);
    /// <summary>
    /// MathF.Round rounds halves to even: scale 1.25 gives 2.5, which rounds to 2, while scale 1.75
    /// gives 3.5, which rounds to 4.
    /// </summary>
    internal static float StatusTopSpacer =>
        MathF.Round(StatusTopSpacerRaw * Scale);
    internal static float MessageDummyWidth => MetricsMath.Scale(MessageDummyWidthRaw, Scale);

    // Vertical offset that centres a text line inside a row of the given height.
    internal static float CenterY(float rowHeight)
    {
        // Reads the line height of whichever font is pushed at call time, so call it under the
        // same font as the text being centred.
        var lineHeight = ImGui.GetTextLineHeight();
        return MetricsMath.CenterY(rowHeight, lineHeight);
    }
}
