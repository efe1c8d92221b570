using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;

namespace IxroTra.SelfTests;

/// <summary>
/// OnOpenMainUi is the IDalamudPlugin.UiBuilder.OpenMainUi handler — it toggles MainWindow (IxroTra's
/// primary surface), and must not accidentally open SettingsWindow as a side effect.
/// </summary>
internal sealed class OnOpenMainUiRoutesMainWindowStep : ISelfTestStep {
    private readonly Plugin _plugin;

    public OnOpenMainUiRoutesMainWindowStep(Plugin plugin) {
        _plugin = plugin;
    }

    /// <summary>No loc key — developer-machine diagnostic, matching the other self-test steps.</summary>
    public string Name => "IxroTra - OpenMainUi routes to MainWindow";

    public SelfTestStepResult RunStep() {
        var settingsWasOpen = _plugin.SettingsWindow.IsOpen;
        var mainWasOpen = _plugin.MainWindow.IsOpen;

        _plugin.OnOpenMainUi();
        var mainAfterToggle = _plugin.MainWindow.IsOpen;
        var settingsAfterOpenMainUi = _plugin.SettingsWindow.IsOpen;

        // Restore.
        _plugin.OnOpenMainUi();

        if (mainAfterToggle == mainWasOpen) {
            ImGui.Text("MainWindow did not toggle");
            return SelfTestStepResult.Fail;
        }

        if (settingsAfterOpenMainUi != settingsWasOpen) {
            ImGui.Text("SettingsWindow state changed unexpectedly");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() {
    }
}
