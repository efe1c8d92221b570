/*
 * Computes sizes and layout splits for themed widgets from measured text sizes, padding and line
 * heights, using plain float arithmetic. Each method is stateless and independent. Most build a
 * Vector2 and pass it through Clamp, while the split, segment and run helpers return raw positions
 * and widths that callers place themselves.
 */
using System.Numerics;

namespace IxroTra.Util;

/// <summary>
/// Pure geometry for the themed widgets. No ImGui and no Dalamud reference on purpose: the
/// rect sizes here drive cursor advancement and hit registration, so they need to be testable
/// without an ImGui context.
/// </summary>
internal static class WidgetGeometry
{
    private const float MinExtent = 1f;

    // The setting-row split keeps at least this much for the name column before the control is
    // allowed to take the width back.
    private const float MinLabelWidth = 60f;

    /// <summary>
    /// Width is the text plus padding on both sides plus leadWidth for a leading element. Height
    /// grows with the text but never drops below minHeight.
    /// </summary>
    internal static Vector2 Pill(
        Vector2 textSize,
        float paddingX,
        float paddingY,
        float minHeight,
        float leadWidth)
    {
        var width = textSize.X + paddingX * 2f + leadWidth;
        var height = MathF.Max(minHeight, textSize.Y + paddingY * 2f);
        return Clamp(new Vector2(width, height));
    }

    /// <summary>
    /// Width is never less than height, so a one-character badge comes out square rather than
    /// narrower than it is tall.
    /// </summary>
    internal static Vector2 Badge(Vector2 textSize, float paddingX, float height) =>
        Clamp(new Vector2(MathF.Max(textSize.X + paddingX * 2f, height), height));

    internal static Vector2 IconButton(float width, float height) => Clamp(new Vector2(width, height));

    internal static Vector2 LineDivider(float width, float lineThickness, float padY, float labelHeight)
    {
        var height = lineThickness + padY * 2f + labelHeight;
        return Clamp(new Vector2(width, height));
    }

    /// <summary>
    /// Returns the label width, the x where the control starts and the control width. Example:
    /// rowWidth 200, preferred 180 and gap 10 leave only 10 for the label, so the control shrinks
    /// to 190 − 60 = 130, giving label 60 and controlX 70. On a row too narrow for both, the
    /// control drops to 1 and the label takes the rest, which can be under MinLabelWidth.
    /// </summary>
    internal static (float labelWidth, float controlX, float controlWidth) SettingRowSplit(
        float rowWidth,
        float preferredControlWidth,
        float gap)
    {
        var available = MathF.Max(MinExtent, rowWidth - gap);
        var control = MathF.Min(preferredControlWidth, available);
        if (rowWidth - control - gap < MinLabelWidth)
        {
            control = MathF.Max(MinExtent, MathF.Min(control, available - MinLabelWidth));
        }

        var label = MathF.Max(MinExtent, rowWidth - control - gap);
        return (label, rowWidth - control, control);
    }

    internal static Vector2 SettingRow(float rowWidth, float lineHeight, float descriptionHeight, float padY)
    {
        var height = lineHeight + padY * 2f;
        // A zero or negative description height adds nothing, so rows without a description stay
        // one line tall.
        if (descriptionHeight > 0f)
        {
            height += descriptionHeight;
        }

        return Clamp(new Vector2(rowWidth, height));
    }

    internal static Vector2 SectionHeader(
        float width,
        float titleHeight,
        float descriptionHeight,
        float padY,
        float lineThickness)
    {
        var height = titleHeight + padY * 2f + lineThickness;
        // Here a description also gets an extra padY, unlike SettingRow, where only the
        // description height is added.
        if (descriptionHeight > 0f)
        {
            height += descriptionHeight + padY;
        }

        return Clamp(new Vector2(width, height));
    }

    /// <summary>
    /// Rect size, corner radius and knob center for an editor-style toggle. The track is shaped
    /// by <paramref name="widthFactor"/>; the knob keeps the same relation to height at any ratio.
    /// </summary>
    internal static (Vector2 size, float rounding, float knobX) Toggle(float height, float widthFactor, float value)
    {
        var clampedHeight = MathF.Max(MinExtent, height);
        var width = MathF.Max(clampedHeight, clampedHeight * widthFactor);
        // The knob sits 1 unit inside the track on each side. Example: height 20, widthFactor 1.8
        // and value 0.5 give width 36, radius 9, travel 16 and knobX 10 + 8 = 18, measured from
        // the track's left edge.
        var knobRadius = clampedHeight * 0.5f - 1f;
        var knobTravel = width - (knobRadius + 1f) * 2f;
        var knobX = (knobRadius + 1f) + knobTravel * Math.Clamp(value, 0f, 1f);
        return (new Vector2(width, clampedHeight), MathF.Max(MinExtent, knobRadius), knobX);
    }

    /// <summary>
    /// Map slot index <paramref name="index"/> out of <paramref name="count"/> split points onto
    /// a track of <paramref name="width"/>, returning the start x and width of that slot. Split
    /// points are rounded independently so the slot edges never drift even when the width is not
    /// a multiple of count.
    /// </summary>
    internal static (float x, float width) Segment(int index, int count, float width)
    {
        if (count <= 0)
        {
            // A non-positive count yields a 1-wide slot at 0 instead of dividing by zero.
            return (0f, 1f);
        }

        // An out-of-range index snaps to the first or last slot. Example: width 100, count 3 and
        // index 1 give x 33 and width 67 − 33 = 34.
        var i = Math.Clamp(index, 0, count - 1);
        var x0 = MathF.Round(width * i / count);
        var x1 = MathF.Round(width * (i + 1) / count);
        return (x0, MathF.Max(MinExtent, x1 - x0));
    }

    internal static float SlotRunWidth(ReadOnlySpan<float> widths, float gap)
    {
        if (widths.Length == 0)
        {
            return 0f;
        }

        var total = 0f;
        foreach (var w in widths)
        {
            total += w;
        }

        // Gaps go only between slots: widths 10, 20 and 30 with gap 4 give 60 + 8 = 68.
        return total + gap * (widths.Length - 1);
    }

    // Keep every rect at least 1px in each dimension so a tiny font size cannot collapse a widget
    // to a zero-height item and break hit testing.
    private static Vector2 Clamp(Vector2 size) =>
        new(MathF.Max(MinExtent, size.X), MathF.Max(MinExtent, size.Y));
}
