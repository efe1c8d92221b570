// Stand-in for Dalamud (the plug-in host): Dalamud.Interface.IUiBuilder, the plug-in's hook into the
// host's drawing, and UiBuilder, which the stand-in host creates and drives frame by frame, and whose
// buttons for the plug-in's main window and settings it presses on command.
using Dalamud.Interface.ManagedFontAtlas;

namespace Dalamud.Interface;

public interface IUiBuilder
{
    /// <summary>Raised once per frame for the plug-in to draw its UI.</summary>
    event Action Draw;

    /// <summary>Raised when the user asks for the plug-in's main window.</summary>
    event Action OpenMainUi;

    /// <summary>Raised when the user asks for the plug-in's settings.</summary>
    event Action OpenConfigUi;

    /// <summary>Frames drawn so far.</summary>
    ulong FrameCount { get; }

    /// <summary>Whether the plug-in's windows stay shown when the user hides the game's interface.</summary>
    bool DisableUserUiHide { get; set; }

    /// <summary>The plug-in's font atlas.</summary>
    IFontAtlas FontAtlas { get; }

    /// <summary>The host's FontAwesome icon font.</summary>
    IFontHandle IconFontHandle { get; }
}

public sealed class UiBuilder : IUiBuilder
{
    public event Action? Draw;

    public event Action? OpenMainUi;

    public event Action? OpenConfigUi;

    public ulong FrameCount => (ulong)Bindings.ImGui.ImGuiStandIn.FrameCount;

    public bool DisableUserUiHide { get; set; }

    public IFontAtlas FontAtlas { get; } = new FontAtlas();

    public IFontHandle IconFontHandle { get; } = new FontHandle(16f);

    /// <summary>Draws one frame: starts (and counts) the ImGui frame and raises Draw.</summary>
    public void RaiseDraw()
    {
        Bindings.ImGui.ImGuiStandIn.NewFrame();
        Draw?.Invoke();
    }

    /// <summary>The host's button for the plug-in's main window.</summary>
    public void RaiseOpenMainUi() => OpenMainUi?.Invoke();

    /// <summary>The host's button for the plug-in's settings.</summary>
    public void RaiseOpenConfigUi() => OpenConfigUi?.Invoke();
}
