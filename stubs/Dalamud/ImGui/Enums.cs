// Stand-in for Dalamud.Bindings.ImGui (the host's ImGui bindings): the enums the plug-in names, with
// only the members it uses.
namespace Dalamud.Bindings.ImGui;

public enum ImGuiCol
{
    Text,
    TextDisabled,
    WindowBg,
    ChildBg,
    PopupBg,
    Border,
    BorderShadow,
    FrameBg,
    FrameBgHovered,
    FrameBgActive,
    TitleBg,
    TitleBgActive,
    TitleBgCollapsed,
    ScrollbarBg,
    ScrollbarGrab,
    ScrollbarGrabHovered,
    ScrollbarGrabActive,
    CheckMark,
    SliderGrab,
    SliderGrabActive,
    Button,
    ButtonHovered,
    ButtonActive,
    Header,
    HeaderHovered,
    HeaderActive,
    Separator,
    SeparatorHovered,
    SeparatorActive,
    ResizeGrip,
    ResizeGripHovered,
    ResizeGripActive,
    TabHovered,
    Tab,
    TabActive,
    TabUnfocused,
    TabUnfocusedActive,
    /// <summary>
    /// Count counts only the members listed here. ImGui also has MenuBarBg after TitleBgCollapsed,
    /// so from ScrollbarBg on these numbers are lower than ImGui's.
    /// </summary>
    Count,
}

public enum ImGuiStyleVar
{
    WindowRounding,
    WindowBorderSize,
    ChildRounding,
    PopupRounding,
    FramePadding,
    FrameRounding,
    FrameBorderSize,
    ScrollbarRounding,
    GrabRounding,
    TabRounding,
}

[Flags]
public enum ImGuiWindowFlags
{
    None = 0,
    NoTitleBar = 1 << 0,
    NoResize = 1 << 1,
    NoMove = 1 << 2,
    NoScrollbar = 1 << 3,
    NoScrollWithMouse = 1 << 4,
    NoCollapse = 1 << 5,
    AlwaysAutoResize = 1 << 6,
    NoSavedSettings = 1 << 8,
    HorizontalScrollbar = 1 << 11,
    NoFocusOnAppearing = 1 << 12,
    NoDocking = 1 << 21,
}

public enum ImGuiKey
{
    None = 0,
    Tab = 512,
    UpArrow = 515,
    DownArrow = 516,
    Enter = 525,
    Escape = 526,
    _0 = 536,
    Keypad0 = 582,
    KeypadEnter = 615,
}

public enum ImGuiCond
{
    None = 0,
    Always = 1 << 0,
    FirstUseEver = 1 << 2,
    Appearing = 1 << 3,
}

[Flags]
public enum ImGuiInputTextFlags
{
    None = 0,
    EnterReturnsTrue = 1 << 5,
    CallbackCompletion = 1 << 6,
    CallbackHistory = 1 << 7,
    CallbackAlways = 1 << 8,
    CallbackEdit = 1 << 19,
}

[Flags]
public enum ImGuiSelectableFlags
{
    None = 0,
    DontClosePopups = 1 << 0,
}

[Flags]
public enum ImGuiHoveredFlags
{
    None = 0,
    AllowWhenDisabled = 1 << 10,
}

[Flags]
public enum ImGuiPopupFlags
{
    None = 0,
}

[Flags]
public enum ImGuiColorEditFlags
{
    None = 0,
    NoInputs = 1 << 5,
    AlphaBar = 1 << 16,
    AlphaPreviewHalf = 1 << 18,
}

[Flags]
public enum ImDrawFlags
{
    None = 0,
}

public enum ImGuiMouseButton
{
    Left,
    Right,
}

public enum ImGuiMouseCursor
{
    Hand = 7,
}
