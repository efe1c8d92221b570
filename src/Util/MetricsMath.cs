/*
 * Small float helpers for scaling metrics and centring one extent inside another.
 */
using System;

namespace IxroTra.Util;

/// <summary>
/// Shared float arithmetic for layout metrics.
/// </summary>
internal static class MetricsMath
{
    /// <summary>
    /// One metric multiplied by a scale factor.
    /// </summary>
    internal static float Scale(float raw, float scale)
    {
        return raw * scale;
    }

    /// <summary>
    /// The vertical offset that centres text of the given height within a row of the given height.
    /// </summary>
    internal static float CenterY(float rowHeight, float textHeight)
    {
        return Center(rowHeight, textHeight);
    }


    /// <summary>
    /// Half the difference between an outer and an inner extent.
    /// </summary>
    internal static float Center(float outer, float inner)
    {
        // For example, a 20-pixel row and 14-pixel text give 3. When the inner extent is larger,
        // the result is negative.
        return (outer - inner) * 0.5f;
    }
}
