/*
 * Validates the loaded configuration after migration. The version must be 28 and at least one tab
 * must exist. Every temp tab or tab with a set TellTarget must be marked partner-named. The
 * privacy settings must not match the v24 disable rule, and two sizes must be positive. Two enum
 * settings must hold defined values. The first failing check draws its message and fails the step.
 */
using System;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Privacy;

namespace IxroTra.SelfTests;

internal sealed class ConfigMigrationV27Step : ISelfTestStep
{
    /// <summary>
    /// The plugin argument is not stored; every check reads the static Plugin.Config.
    /// </summary>
    public ConfigMigrationV27Step(Plugin plugin) { }

    public string Name => "IxroTra - Config migration";

    public SelfTestStepResult RunStep()
    {
        if (Plugin.Config.Version != 28) {
            ImGui.Text($"Config.Version is {Plugin.Config.Version}, expected {28}");
            return SelfTestStepResult.Fail;
        }

        // The v27 reset empties the tab list and LoadAsync seeds the preset
        // tabs back in -- reaching this point with nothing left means it did not.
        if (Plugin.Config.Tabs.Count == 0) {
            ImGui.Text(
                "No tabs at all. The v27 reset empties the list and LoadAsync is what seeds "
                + "the presets back -- reaching this point empty means it did not.");
            return SelfTestStepResult.Fail;
        }

        foreach (var tab in Plugin.Config.Tabs) {
            // A temp tab counts as carrying a target even without a TellTarget; a null TellTarget
            // falls back to false through the ?? operator.
            var carriesTarget = tab.IsTempTab || (tab.TellTarget?.IsSet() ?? false);

            if (carriesTarget && !tab.NameCameFromPartner) {
                ImGui.Text($"Tab '{tab.Name}' carries a tell binding but is not marked partner-named — the v26 migration did not reach it, and screenshot mode will show it");
                return SelfTestStepResult.Fail;
            }
        }

        // The helper receives the filter flag, the unknown-channels flag and the picked-channel
        // count; true fails the step.
        if (StorageRule.ShouldDisableFilterOnV24(
                Plugin.Config.PrivacyFilterEnabled,
                Plugin.Config.PrivacyPersistUnknownChannels,
                Plugin.Config.PrivacyPersistChannels.Count)) {
            ImGui.Text("Privacy filter is on with no channels picked — v24 migration did not run");
            return SelfTestStepResult.Fail;
        }

        if (Plugin.Config.MaxParallelPopouts <= 0) {
            ImGui.Text(
                $"Config.MaxParallelPopouts is {Plugin.Config.MaxParallelPopouts}, must be > 0");
            return SelfTestStepResult.Fail;
        }

        if (Plugin.Config.SidebarAutoSwitchThresholdPx <= 0) {
            ImGui.Text(
                $"Config.SidebarAutoSwitchThresholdPx is {Plugin.Config.SidebarAutoSwitchThresholdPx}, must be > 0");
            return SelfTestStepResult.Fail;
        }

        // Enum.IsDefined rejects a value that matches no named member, such as a number cast into
        // the enum that maps to no option.
        if (!Enum.IsDefined(Plugin.Config.TellAutoOpenMode)) {
            ImGui.Text($"Config.TellAutoOpenMode {Plugin.Config.TellAutoOpenMode} is out of range");
            return SelfTestStepResult.Fail;
        }

        if (!Enum.IsDefined(Plugin.Config.MainWindowLayoutMode)) {
            ImGui.Text($"Config.MainWindowLayoutMode {Plugin.Config.MainWindowLayoutMode} is out of range");
            return SelfTestStepResult.Fail;
        }

        // These discarded reads only touch the getters; if one throws, the exception leaves
        // RunStep instead of reaching Pass.
        _ = Plugin.Config.MainWindowOpen;
        _ = Plugin.Config.SettingsWindowOpen;
        _ = Plugin.Config.ScreenshotMode;

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() { }
}
