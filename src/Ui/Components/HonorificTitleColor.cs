/*
 * Picks the colour a Honorific title is drawn in: its own colour when it has one, otherwise the
 * theme's primary text colour.
 */
using System.Numerics;
using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.Components;

internal static class HonorificTitleColor
{
    /// <summary>Packed ABGR for drawing the title.</summary>
    internal static uint ResolveTitleAbgr(Vector3? titleColor, Theme theme)
        => ColourUtil.RgbaToAbgr(titleColor is { } c ? ColourUtil.Vector3ToRgba(c) : theme.Colors.TextPrimary);
}
