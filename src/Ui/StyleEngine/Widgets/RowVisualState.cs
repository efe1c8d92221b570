/*
 * Carries one row's resolved visual inputs: whether it is active, its eased hover amount, and ABGR
 * colours that default to 0.
 */
namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>
/// Resolved, ready-to-draw visual state for one row.
/// </summary>
internal readonly record struct RowVisualState
{
    public RowVisualState()
    {
    }

    public bool IsActive { get; init; } = false;
    public float HoverAmount { get; init; } = 0.0f;
    public uint SurfaceHoverAbgr { get; init; } = 0;
    public uint SurfaceActiveAbgr { get; init; } = 0;
    public uint AccentAbgr { get; init; } = 0;
    public uint BorderAbgr { get; init; } = 0;
}
