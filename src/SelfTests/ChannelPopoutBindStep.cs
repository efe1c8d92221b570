using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Ui.Windows;
using System.Collections.Generic;
using System.Linq;

namespace IxroTra.SelfTests;

/// <summary>
/// Self-test: the channel pop-out pool holds exactly the configured number of
/// pre-allocated windows, each with a unique slot index. A probe tab can be
/// opened into a free slot and closed again. Once every free slot is filled,
/// a further open is refused rather than growing the pool.
/// </summary>
internal sealed class ChannelPopoutBindStep : ISelfTestStep
{
    private readonly Plugin _plugin;

    public ChannelPopoutBindStep(Plugin plugin)
    {
        _plugin = plugin;
    }

    public string Name => "IxroTra - Channel popout pool lifecycle";

    public SelfTestStepResult RunStep()
    {
        ChannelPopoutPool pool = _plugin.ChannelPopoutPool;
        int expected = Plugin.Config.MaxParallelPopouts;

        if (pool.Instances.Count != expected) {
            ImGui.Text(
                $"Expected {expected} pre-allocated pop-out windows, found {pool.Instances.Count}.");
            return SelfTestStepResult.Fail;
        }

        if (pool.Instances.Select(w => w.SlotIndex).Distinct().Count() != pool.Instances.Count) {
            ImGui.Text("Pop-out windows do not have unique slot indices.");
            return SelfTestStepResult.Fail;
        }

        int free = expected - pool.Instances.Count(w => w.Bound != null);

        // Bind/Unbind round trip on a single free slot, with a Tab whose
        // Identifier is a string no configured tab could carry.
        if (free > 0)
        {
            Tab probe = new() { Name = "##selftest-popout-probe" };

            if (pool.IsOpen(probe.Identifier))
            {
                ImGui.Text("Probe tab already open before TryOpen.");
                return SelfTestStepResult.Fail;
            }

            if (!pool.TryOpen(probe))
            {
                ImGui.Text("TryOpen returned false with a free slot.");
                return SelfTestStepResult.Fail;
            }

            if (!pool.IsOpen(probe.Identifier))
            {
                ImGui.Text("IsOpen is false right after a successful TryOpen.");
                pool.TryClose(probe.Identifier);
                return SelfTestStepResult.Fail;
            }

            pool.TryClose(probe.Identifier);

            if (pool.IsOpen(probe.Identifier))
            {
                ImGui.Text("IsOpen is still true after TryClose.");
                return SelfTestStepResult.Fail;
            }

            // A second TryClose on the already-closed tab.
            pool.TryClose(probe.Identifier);
        }

        // Overflow refuses rather than allocating: fill every free slot, then
        // a further open must return false without growing the pool.
        List<Tab> fillers = Enumerable.Range(0, free).Select(_ => new Tab { Name = "##selftest-fill" }).ToList();
        int opened = fillers.Count(pool.TryOpen);

        Tab overflow = new() { Name = "##selftest-overflow" };
        bool refused = !pool.TryOpen(overflow);

        foreach (Tab t in fillers) {
            pool.TryClose(t.Identifier);
        }

        pool.TryClose(overflow.Identifier);

        if (opened != free)
        {
            ImGui.Text($"Filled only {opened}/{free} free slots before TryOpen refused.");
            return SelfTestStepResult.Fail;
        }

        if (!refused)
        {
            ImGui.Text("Pool accepted an open beyond capacity instead of refusing.");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() { }
}
