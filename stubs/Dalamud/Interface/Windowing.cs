// Stand-in for Dalamud (the plug-in host): Dalamud.Interface.Windowing, the plug-in's windows and the
// window system that draws the open ones each frame.
using System.Numerics;
using Dalamud.Bindings.ImGui;

namespace Dalamud.Interface.Windowing;

/// <summary>Smallest and largest size of a window.</summary>
public struct WindowSizeConstraints
{
    public Vector2 MinimumSize { get; set; }

    public Vector2 MaximumSize { get; set; }
}

/// <summary>A window of the plug-in, drawn by a <see cref="WindowSystem"/> while open.</summary>
public abstract class Window(string name, ImGuiWindowFlags flags = ImGuiWindowFlags.None)
{
    public string WindowName { get; set; } = name;

    public bool IsOpen { get; set; }

    /// <summary>Whether this window had focus in the last frame.</summary>
    public bool IsFocused { get; internal set; }

    public ImGuiWindowFlags Flags { get; set; } = flags;

    public Vector2? Size { get; set; }

    public ImGuiCond SizeCondition { get; set; }

    public WindowSizeConstraints? SizeConstraints { get; set; }

    public Vector2? Position { get; set; }

    public float? BgAlpha { get; set; }

    public bool RespectCloseHotkey { get; set; } = true;

    public bool ShowCloseButton { get; set; } = true;

    public bool DisableWindowSounds { get; set; }

    internal bool FocusRequested { get; set; }

    /// <summary>IsOpen as of the last frame drawn.</summary>
    internal bool WasOpen { get; private set; }

    public void Toggle() => IsOpen = !IsOpen;

    /// <summary>Gives the window focus on the next frame.</summary>
    public void BringToFront() => FocusRequested = true;

    public virtual bool DrawConditions() => true;

    public virtual void PreDraw() { }

    public abstract void Draw();

    public virtual void OnOpen() { }

    public virtual void OnClose() { }

    /// <summary>One frame: OnOpen/OnClose on a change of IsOpen, then, if open and its conditions
    /// hold, PreDraw, Begin, Draw and End.</summary>
    internal void DrawInternal()
    {
        if (IsOpen != WasOpen)
        {
            WasOpen = IsOpen;
            if (IsOpen) OnOpen();
            else OnClose();
        }
        if (!IsOpen || !DrawConditions()) return;

        PreDraw();
        if (Size is { } size) ImGui.SetNextWindowSize(size, SizeCondition);
        var open = true;
        if (ImGui.Begin(WindowName, ref open, Flags)) Draw();
        ImGui.End();
        if (!open) IsOpen = false;
    }
}

/// <summary>The plug-in's windows; Draw draws the open ones.</summary>
public sealed class WindowSystem
{
    private readonly List<Window> _windows = [];
    private Window? _focused;

    /// <summary>A window system whose ImGui ids live under <paramref name="imNamespace"/>.</summary>
    public WindowSystem(string? imNamespace = null) { }

    public void AddWindow(Window window) => _windows.Add(window);

    /// <summary>Draws every open window. The window last opened or brought to front has focus.</summary>
    public void Draw()
    {
        foreach (var window in _windows.ToArray())
        {
            var appearing = window.IsOpen && !window.WasOpen && !window.Flags.HasFlag(ImGuiWindowFlags.NoFocusOnAppearing);
            if (window.FocusRequested || appearing)
                _focused = window;
            window.FocusRequested = false;
            window.DrawInternal();
        }
        foreach (var window in _windows) window.IsFocused = window == _focused && window.IsOpen;
    }
}
