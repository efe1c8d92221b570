namespace IxroTra.Ui.StyleEngine;

/// <summary>
/// Applies the per-role type-scale factors to a base point size from the Fonts tab.
/// </summary>
/// <remarks>
/// The Fonts tab sets the base size. Type scale describes how the role faces
/// (body, sender, meta) sit under that base.
/// </remarks>
internal static class TypeScale
{
    internal const float MinPt = 7.0f;

    private static readonly float[] Factors =
    {
        1.00f, // Body
        1.00f, // Sender
        0.82f, // Meta
    };

    internal static float FactorOf(TypeRole role)
    {
        return Factors[(int)role];
    }

    internal static float SizePtOf(TypeRole role, float basePt)
    {
        return TypeScaleMath.Resolve(basePt, FactorOf(role), MinPt);
    }
}

internal static class TypeScaleMath
{
    /// <summary>
    /// base × factor, rounded to the nearest quarter-point, then floored at <paramref name="minPt"/>.
    /// </summary>
    internal static float Resolve(float basePt, float factor, float minPt)
    {
        var rounded = MathF.Round(basePt * factor * 4f) / 4f;
        return MathF.Max(minPt, rounded);
    }
}
