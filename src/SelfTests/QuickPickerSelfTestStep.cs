using System.Linq;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Resources;

namespace IxroTra.SelfTests;

/// <summary>
/// Theme quick-picker contract: the picker's tooltip and section header strings must resolve, and the
/// picker reads the existing theme inventory — built-in slugs are present on a runtime that registered
/// the built-ins. Pure-data step: it never creates, applies or deletes a theme.
/// </summary>
internal sealed class QuickPickerSelfTestStep : ISelfTestStep {
    private readonly Plugin _plugin;

    public QuickPickerSelfTestStep(Plugin plugin) {
        _plugin = plugin;
    }

    /// <summary>No loc key — developer-machine diagnostic, matching the other self-test steps.</summary>
    public string Name => "IxroTra - Theme quick-picker contract";

    public SelfTestStepResult RunStep() {
        if (string.IsNullOrEmpty(TelrotroStrings.Settings_QuickPicker_Tooltip) ||
            string.IsNullOrEmpty(TelrotroStrings.Settings_QuickPicker_Themes_Header) ||
            string.IsNullOrEmpty(TelrotroStrings.Settings_QuickPicker_Tabs_Header)) {
            ImGui.Text("Quick-picker strings did not resolve.");
            return SelfTestStepResult.Fail;
        }

        if (!_plugin.ThemeRegistry.BuiltinSlugs.Any()) {
            ImGui.Text("No built-in themes available for the quick-picker.");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() {
    }
}
