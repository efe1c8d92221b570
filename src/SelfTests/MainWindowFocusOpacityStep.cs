using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;

namespace IxroTra.SelfTests;

/// <summary>
/// Focus-aware background opacity resolution: the focused and inactive values are surfaced through the
/// window's ResolveBgAlpha helper so the draw loop picks the correct one based on ImGui focus state.
/// Verifies that the helper returns the configured values for both states.
/// </summary>
internal sealed class MainWindowFocusOpacityStep : ISelfTestStep {
    private readonly Plugin plugin;

    public MainWindowFocusOpacityStep(Plugin plugin) {
        this.plugin = plugin;
    }

    /// <summary>No loc key — developer-machine diagnostic.</summary>
    public string Name => "IxroTra - MainWindow focus opacity";

    public SelfTestStepResult RunStep() {
        var window = plugin.MainWindow;
        if (window is null) {
            ImGui.Text("Plugin.MainWindow is null");
            return SelfTestStepResult.Fail;
        }

        if (window.ResolveBgAlpha(true) != Plugin.Config.WindowOpacity) {
            ImGui.Text($"ResolveBgAlpha(true) = {window.ResolveBgAlpha(true)}, expected {Plugin.Config.WindowOpacity}");
            return SelfTestStepResult.Fail;
        }

        if (window.ResolveBgAlpha(false) != Plugin.Config.WindowOpacityInactive) {
            ImGui.Text($"ResolveBgAlpha(false) = {window.ResolveBgAlpha(false)}, expected {Plugin.Config.WindowOpacityInactive}");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() {
    }
}
