/*
 * Shows a borderless, fixed, auto-sized panel with a command's description, placed flush against
 * the left or right edge of the main chat window. AttachMainWindow must run before UpdateContent.
 * UpdateContent stores the text, takes the position and size limits from the main window's last
 * recorded position and size, and opens or closes the panel according to the configured side. Draw
 * then renders the stored text every frame.
 */
using Dalamud.Interface.Colors;
using Dalamud.Interface.Utility;
using Dalamud.Interface.Windowing;
using Dalamud.Bindings.ImGui;
using Dalamud.Utility;
using IxroTra.Ui.Components;
using IxroTra.Ui.Windows;
using IxroTra.Util;
using Lumina.Text.ReadOnly;
using Microsoft.Extensions.Logging;
using System.Numerics;

namespace IxroTra.Ui;

/// <summary>
/// Command help window anchored to the main window.
/// </summary>
internal sealed class CommandHelpWindow : Window
{
    private readonly ChunkRenderer _chunkRenderer;
    private readonly ILogger<CommandHelpWindow> _logger;
    /// <summary>
    /// This stays null until AttachMainWindow runs, and UpdateContent throws if it is still unset.
    /// </summary>
    private MainWindow _mainWindow;
    private ReadOnlySeString? _commandDescription;

    internal CommandHelpWindow(ChunkRenderer chunkRenderer, ILogger<CommandHelpWindow> logger)
        : base("command help##chat2-commandhelp")
    {
        _chunkRenderer = chunkRenderer;
        _logger = logger;

        Flags = ImGuiWindowFlags.NoTitleBar
            | ImGuiWindowFlags.NoResize
            | ImGuiWindowFlags.NoMove
            | ImGuiWindowFlags.AlwaysAutoResize
            | ImGuiWindowFlags.NoSavedSettings
            | ImGuiWindowFlags.NoFocusOnAppearing;

        RespectCloseHotkey = false;
        DisableWindowSounds = true;
        _ = _logger;
    }

    internal void AttachMainWindow(MainWindow mainWindow)
    {
        _mainWindow = mainWindow;
    }

    public void UpdateContent(ReadOnlySeString commandDesc)
    {
        if (_mainWindow is null)
        {
            throw new InvalidOperationException("CommandHelpWindow.UpdateContent called before AttachMainWindow.");
        }

        _commandDescription = commandDesc;

        var width = 350 * ImGuiHelpers.GlobalScale;
        var pos = _mainWindow.LastWindowPos;

        // Right starts at the main window's right edge. Left subtracts the panel width so the
        // panel's right edge meets the main window's left edge.
        switch (Plugin.Config.CommandHelpSide)
        {
            case CommandHelpSide.Right:
                pos.X += _mainWindow.LastWindowSize.X;
                break;
            case CommandHelpSide.Left:
                pos.X -= width;
                break;
            case CommandHelpSide.None:
            default:
                // With no side chosen the panel closes, but the description stored above is kept.
                IsOpen = false;
                return;
        }

        Position = pos;
        SizeConstraints = new WindowSizeConstraints
        {
            MinimumSize = new Vector2(width, 0),
            MaximumSize = _mainWindow.LastWindowSize with { X = width },
        };
        IsOpen = true;
    }

    public override void Draw()
    {
        if (_commandDescription == null)
        {
            return;
        }

        // The description is converted into chunks anew on every Draw call rather than cached.
        var chunks = ChunkUtil.ToChunks(_commandDescription.Value.ToDalamudString(), ChunkSource.None, null);
        _chunkRenderer.DrawChunks(chunks, true, null, 0f);
    }
}
