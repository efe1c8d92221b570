using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Ui.Windows;

namespace IxroTra.SelfTests;

/// <summary>
/// MainWindow flag combinatorics: the pure flag resolver keeps its mapping (move/resize/title toggles
/// map to NoMove/NoResize/NoTitleBar, and NoScrollbar stays set when locked), and
/// <see cref="MainWindow.PreDraw"/> pushes exactly that resolution into the live window. Restores the
/// real Flags afterwards so the step never leaves the window misconfigured.
/// </summary>
internal sealed class MainWindowFlagsStep : ISelfTestStep {
    private readonly Plugin plugin;

    public MainWindowFlagsStep(Plugin plugin) {
        this.plugin = plugin;
    }

    /// <summary>No loc key — developer-machine diagnostic, matching the other self-test steps.</summary>
    public string Name => "IxroTra - MainWindow flags";

    public SelfTestStepResult RunStep() {
        var window = plugin.MainWindow;
        if (window is null) {
            ImGui.Text("Plugin.MainWindow is null");
            return SelfTestStepResult.Fail;
        }

        var originalFlags = window.Flags;
        window.PreDraw();

        var expected = MainWindow.ResolveFlags(
            Plugin.Config.CanMove, Plugin.Config.CanResize, Plugin.Config.ShowTitleBar);
        if (window.Flags != expected) {
            ImGui.Text($"PreDraw set Flags {window.Flags}, expected ResolveFlags = {expected}");
            window.Flags = originalFlags;
            return SelfTestStepResult.Fail;
        }

        var locked = MainWindow.ResolveFlags(canMove: false, canResize: false, showTitleBar: true);
        if (!locked.HasFlag(ImGuiWindowFlags.NoMove) || !locked.HasFlag(ImGuiWindowFlags.NoResize) ||
            !locked.HasFlag(ImGuiWindowFlags.NoScrollbar)) {
            ImGui.Text($"ResolveFlags(false,false,true) = {locked}, missing NoMove/NoResize/NoScrollbar");
            window.Flags = originalFlags;
            return SelfTestStepResult.Fail;
        }

        var unlocked = MainWindow.ResolveFlags(canMove: true, canResize: true, showTitleBar: true);
        if (unlocked.HasFlag(ImGuiWindowFlags.NoMove) || unlocked.HasFlag(ImGuiWindowFlags.NoResize)) {
            ImGui.Text($"ResolveFlags(true,true,true) = {unlocked}, NoMove/NoResize stuck after re-enable");
            window.Flags = originalFlags;
            return SelfTestStepResult.Fail;
        }

        var hidden = MainWindow.ResolveFlags(canMove: true, canResize: true, showTitleBar: false);
        var shown = MainWindow.ResolveFlags(canMove: true, canResize: true, showTitleBar: true);
        if (!hidden.HasFlag(ImGuiWindowFlags.NoTitleBar) || shown.HasFlag(ImGuiWindowFlags.NoTitleBar)) {
            ImGui.Text($"NoTitleBar wiring wrong: hidden={hidden} (want NoTitleBar), shown={shown} (want none)");
            window.Flags = originalFlags;
            return SelfTestStepResult.Fail;
        }

        window.Flags = originalFlags;
        return SelfTestStepResult.Pass;
    }

    public void CleanUp() {
    }
}
