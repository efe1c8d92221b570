/*
 * Lists the colour roles widgets can ask for, grouped as ImGui surface slots, brand accents,
 * chat-bubble accents, status colours and extra surface shades.
 */
namespace IxroTra.Ui.StyleEngine;

/// <summary>
/// Semantic color tokens. Widget code requests colour by role; the engine resolves
/// it against the active theme.
/// </summary>
public enum Token
{
    // Surfaces — ImGui window colours.
    WindowBg,
    ChildBg,
    PopupBg,
    FrameBg,
    FrameBgHovered,
    FrameBgActive,
    Border,
    BorderShadow,
    Button,
    ButtonHovered,
    ButtonActive,
    Header,
    HeaderHovered,
    HeaderActive,
    Tab,
    TabHovered,
    TabActive,
    Text,
    TextDisabled,
    CheckMark,
    ScrollbarBg,
    ScrollbarGrab,
    ScrollbarGrabHovered,
    ResizeGrip,

    // Brand identity.
    AccentPrimary,
    AccentEmber,
    SheenWhite,
    GlowOuter,
    HonorificCrown,

    // Slip-sheet (chat-bubble) specific accents.
    SlipFill,
    SlipBorder,

    // Input-bar channel pill: a tell target, or any other channel.
    PillTell,
    PillDefault,

    // Semantic status colours.
    StatusSuccess,
    StatusDanger,
    StatusWarning,
    StatusInfo,

    // Extra surface shades and text tones.
    SurfaceBase,
    SurfaceRaised,
    SurfaceHover,
    SurfaceActive,
    TextMuted,
    TextFaint,
}
