using System.Numerics;

using Dalamud.Bindings.ImGui;
using Dalamud.Interface;

using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>Button hover behavior. Overridable per button via the <c>styleOverride</c> parameter.</summary>
internal readonly record struct IconButtonStyle
{
    public IconButtonStyle()
    {
    }

    /// <summary>Alpha of the Accent hover fill; alpha-derived rather than a third stored token.</summary>
    public float HoverFillAlpha { get; init; } = 0.18f;
}
