using System.Numerics;

using Dalamud.Bindings.ImGui;

using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>Pill geometry. Overridable per call via the <c>styleOverride</c> parameter.</summary>
internal readonly record struct BadgeStyle
{
    public BadgeStyle()
    {
    }

    /// <summary>Horizontal padding around the count, raw px at scale 1.</summary>
    public float PaddingX { get; init; } = 4f;

    /// <summary>Pill height, raw px at scale 1.</summary>
    public float Height { get; init; } = 14f;

    /// <summary>Alpha of the accent fill behind the count.</summary>
    public float FillAlpha { get; init; } = 0.22f;

    /// <summary>Counts above this render as <c>"{MaxCount}+"</c>.</summary>
    public int MaxCount { get; init; } = 99;
}

/// <summary>
/// Count-pill widget. Used wherever a list needs an unobtrusive numeric marker
/// (such as an unread count) without occupying a full row.
/// </summary>
/// <remarks>
/// <para>
/// The count glyphs are centred inside the pill at every scale.
/// Callers pass the final colour — theming decisions stay outside the widget.
/// </para>
/// <para>
/// Counts greater than <see cref="BadgeStyle.MaxCount"/> render as <c>"{MaxCount}+"</c>
/// so the pill does not grow past the layout-friendly size of the cap.
/// </para>
/// </remarks>
internal static class Badge
{
    /// <summary>
    /// Count label as the pill renders it. Separate from <see cref="Draw"/> so callers can size
    /// themselves to the same text without duplicating the truncation rule.
    /// </summary>
    internal static string Format(int count, int maxCount) => count > maxCount ? $"{maxCount}+" : count.ToString();

    /// <summary>
    /// The pill for <paramref name="count"/>, or zero when the count is not positive — so
    /// layout can reserve exactly what <see cref="Draw"/> will paint, and nothing when there is no pill.
    /// </summary>
    internal static Vector2 CalcSize(int count, BadgeStyle? styleOverride = null)
    {
        if (count <= 0)
        {
            return Vector2.Zero;
        }

        BadgeStyle style = styleOverride ?? new BadgeStyle();
        return WidgetGeometry.Badge(ImGui.CalcTextSize(Format(count, style.MaxCount)),
                                    style.PaddingX * Metrics.Scale,
                                    style.Height * Metrics.Scale);
    }

    /// <summary>
    /// Draws the pill whose top-left corner is <paramref name="origin"/>.
    /// <paramref name="accentAbgr"/> is the outline and the source for the translucent fill;
    /// <paramref name="textAbgr"/> is the count glyphs. Draws nothing when
    /// <paramref name="count"/> is not positive. Whether <paramref name="accentAbgr"/> contrasts
    /// with what it sits on is the caller's problem.
    /// </summary>
    internal static void Draw(Vector2 origin, int count, uint accentAbgr, uint textAbgr, BadgeStyle? styleOverride = null)
    {
        if (count <= 0)
        {
            return;
        }

        BadgeStyle style = styleOverride ?? new BadgeStyle();
        string label = Format(count, style.MaxCount);
        Vector2 size = CalcSize(count, style);

        ImDrawListPtr drawList = ImGui.GetWindowDrawList();
        Vector2 max = origin + size;
        uint fill = (accentAbgr & 0x00FFFFFFu) | ((uint)Math.Clamp(MathF.Round(255f * style.FillAlpha), 0f, 255f) << 24);
        drawList.AddRectFilled(origin, max, fill, size.Y * 0.5f);
        drawList.AddRect(origin, max, accentAbgr, size.Y * 0.5f);

        Vector2 textSize = ImGui.CalcTextSize(label);
        drawList.AddText(origin + (size - textSize) * 0.5f, textAbgr, label);
    }
}
