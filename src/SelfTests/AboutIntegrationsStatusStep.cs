/*
 * Checks that the shared Honorific status resolver maps availability and API version to the
 * expected status kinds, then forces the Honorific service into a detected state and draws the
 * About tab to confirm it reports that status without throwing. RunStep saves the service's
 * availability, version and title before changing them, and CleanUp writes them back. The snapshot
 * flag links the two, so CleanUp restores nothing if RunStep failed before it saved the state.
 */
using System;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Integrations;
using IxroTra.Ui.Components.Settings.Tabs;

namespace IxroTra.SelfTests;

// Lifecycle: CleanUp restores mutated state. RunStep locates the AboutTab
// via Plugin.SettingsWindow.GetAboutTabForSelfTest().
// FontManager.FontsReady is the readiness gate — the step waits until fonts are built.
internal sealed class AboutIntegrationsStatusStep(Plugin plugin) : ISelfTestStep {
    /// <summary>
    /// Holds the same service instance that RunStep changed, so CleanUp restores that instance.
    /// </summary>
    private HonorificService? _svc;
    private bool _prevAvailable;
    private (uint Major, uint Minor)? _prevVersion;
    private HonorificTitleData? _prevTitle;
    // Snapshot guard: CleanUp must restore only when a snapshot was
    // actually taken.
    private bool _snapshotted;

    public string Name => "IxroTra - About integrations status";

    public SelfTestStepResult RunStep() {
        // Returning Waiting rather than Fail puts the step off until fonts are built.
        if (!plugin.FontManager.FontsReady) return SelfTestStepResult.Waiting;

        // 1. Detected + incompatible resolve through the SHARED resolver.
        if (HonorificStatus.Resolve(true, (3, 1)) != HonorificStatusKind.Detected
            || HonorificStatus.Resolve(false, (2, 5)) != HonorificStatusKind.Incompatible
            || HonorificStatus.Resolve(false, null) != HonorificStatusKind.NotInstalled
            || HonorificStatus.Resolve(true, null) != HonorificStatusKind.NotInstalled) {
            // Expected mapping: available with a version is Detected, unavailable with a version
            // is Incompatible, and no version is NotInstalled whatever the flag says.
            ImGui.Text("HonorificStatus.Resolve mapping is wrong");
            return SelfTestStepResult.Fail;
        }

        // 2. Render path resolves and draws without throwing.
        AboutTab? about = plugin.SettingsWindow.GetAboutTabForSelfTest();
        if (about is null) {
            ImGui.Text("SettingsWindow.AboutTab reference is null");
            return SelfTestStepResult.Fail;
        }

        _svc = plugin.MainWindow.GetHonorificHeaderForSelfTest()?.GetServiceForSelfTest();
        if (_svc is null) {
            ImGui.Text("HonorificService reference is null");
            return SelfTestStepResult.Fail;
        }

        // The state is saved only after both references resolve, so an earlier Fail leaves
        // _snapshotted false and CleanUp skips the restore.
        _prevAvailable = _svc.IsAvailable;
        _prevVersion = _svc.DetectedApiVersion;
        _prevTitle = _svc.CurrentTitle;
        _snapshotted = true;

        try {
            // Sets the service to available at version (3, 1) with no title, the same inputs as
            // the first Resolve case, so the draw should yield Detected.
            _svc.TestOnly_SetState(true, (3, 1), null);
            about.Draw();
            // LastHonorificStatusKey is text, so it is compared against the kind's name.
            if (about.LastHonorificStatusKey != HonorificStatusKind.Detected.ToString()) {
                ImGui.Text(
                    $"About render did not resolve Detected (got {about.LastHonorificStatusKey})");
                return SelfTestStepResult.Fail;
            }
        }
        catch (Exception ex) {
            // An exception from Draw becomes a Fail with its type and message shown, and the saved
            // state is still restored by CleanUp because it was taken before the try.
            ImGui.Text($"AboutTab.Draw threw: {ex.GetType().Name}: {ex.Message}");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() {
        if (!_snapshotted || _svc is null) return;
        _svc.TestOnly_SetState(_prevAvailable, _prevVersion, _prevTitle);
        _snapshotted = false;
    }
}
