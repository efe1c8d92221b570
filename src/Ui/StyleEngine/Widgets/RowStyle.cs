namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>
/// Row styling: the active accent bar's width, whether the row draws a
/// bottom separator line, and how far the active row's fill bridges its
/// own right edge.
/// </summary>
internal readonly record struct RowStyle
{
    public RowStyle()
    {
    }

    public float AccentBarWidth { get; init; } = 2.0f;
    public bool DrawSeparator { get; init; } = true;
    public float ActiveBridgeWidth { get; init; } = 0.0f;
}
