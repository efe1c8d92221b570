using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Util;

namespace IxroTra.SelfTests;

/// <summary>
/// PayloadHandler lifecycle: the lender hands out instances, the counter resets, and
/// the singleton wired at Plugin ctor time is non-null.
/// </summary>
internal sealed class PayloadHandlerCtorSmokeStep : ISelfTestStep {
    private readonly Plugin plugin;

    public PayloadHandlerCtorSmokeStep(Plugin plugin) {
        this.plugin = plugin;
    }

    /// <summary>No loc key — developer-machine diagnostic.</summary>
    public string Name => "IxroTra - PayloadHandler ctor smoke";

    public SelfTestStepResult RunStep() {
        var lender = plugin.PayloadHandlerLender;
        if (lender is null) {
            ImGui.Text("Plugin.PayloadHandlerLender is null");
            return SelfTestStepResult.Fail;
        }

        var instance = lender.Borrow();
        lender.ResetCounter();
        if (instance is null) {
            ImGui.Text("Lender<PayloadHandler>.Borrow() returned null");
            return SelfTestStepResult.Fail;
        }

        if (plugin.PayloadHandler is null) {
            ImGui.Text("Plugin.PayloadHandler (singleton) is null");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() {
    }
}
