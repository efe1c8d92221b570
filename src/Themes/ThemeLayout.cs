/*
 * The rounding radii and border widths a theme pushes onto ImGui's style, in pixels at scale 1.
 */
namespace IxroTra.Themes;

/// <summary>One value per ImGui style variable that GlobalStyleScope pushes.</summary>
public sealed record ThemeLayout(
    float WindowRounding, float ChildRounding, float PopupRounding, float FrameRounding,
    float GrabRounding, float TabRounding, float ScrollbarRounding,
    float WindowBorderSize, float FrameBorderSize);
