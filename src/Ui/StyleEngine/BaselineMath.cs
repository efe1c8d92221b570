using System;

namespace IxroTra.Ui.StyleEngine;

/// <summary>
/// Font-agnostic vertical alignment math. Kept free of Dalamud/ImGui types.
/// </summary>
internal static class BaselineMath {
    /// <summary>
    /// The y-offset that puts a font of ascent <paramref name="ascentSmall"/> on the baseline of
    /// one of ascent <paramref name="ascentLarge"/> (pass the LARGER ascent first) — where
    /// <paramref name="ascentLarge"/> and <paramref name="ascentSmall"/> are the font ascents in
    /// unscaled font units and <paramref name="uiScale"/> is the global scale that converts
    /// unscaled font units to pixels. Non-negative by construction: a negative difference
    /// clamps to zero.
    /// </summary>
    internal static float OffsetFor(float ascentLarge, float ascentSmall, float uiScale)
        => MathF.Max(0f, (ascentLarge - ascentSmall) * uiScale);
}
