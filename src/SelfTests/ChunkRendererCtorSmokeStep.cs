/*
 * Smoke check that the plugin has built its chunk renderer: the step passes as soon as
 * Plugin.ChunkRenderer is non-null.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;

namespace IxroTra.SelfTests;

internal sealed class ChunkRendererCtorSmokeStep : ISelfTestStep
{
    private readonly Plugin plugin;

    public ChunkRendererCtorSmokeStep(Plugin plugin)
    {
        this.plugin = plugin;
    }

    public string Name => "IxroTra - ChunkRenderer ctor smoke";

    public SelfTestStepResult RunStep()
    {
        // Only the reference is checked and nothing is rendered, so any non-null renderer passes.
        if (plugin.ChunkRenderer == null) {
            ImGui.Text("Plugin.ChunkRenderer is null");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() { }
}
