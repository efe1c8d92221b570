using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;

namespace IxroTra.SelfTests;

/// <summary>
/// SettingsWindow flips its open state on a direct Toggle() and returns to the original state on a
/// second Toggle().
/// </summary>
internal sealed class SettingsWindowOpenStep : ISelfTestStep {
    private readonly Plugin _plugin;

    public SettingsWindowOpenStep(Plugin plugin) {
        _plugin = plugin;
    }

    /// <summary>No loc key — developer-machine diagnostic, matching the other self-test steps.</summary>
    public string Name => "IxroTra - Settings window toggles via direct call";

    public SelfTestStepResult RunStep() {
        var initial = _plugin.SettingsWindow.IsOpen;

        _plugin.SettingsWindow.Toggle();
        var afterFirst = _plugin.SettingsWindow.IsOpen;

        // Restore back so subsequent steps / state stay sane.
        _plugin.SettingsWindow.Toggle();
        var afterSecond = _plugin.SettingsWindow.IsOpen;

        if (afterFirst == initial || afterSecond != initial) {
            ImGui.Text($"Toggle did not flip state: initial={initial} after1={afterFirst} after2={afterSecond}");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() {
    }
}
