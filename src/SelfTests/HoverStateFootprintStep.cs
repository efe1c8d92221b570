using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Ui.StyleEngine;

namespace IxroTra.SelfTests;

/// <summary>
/// HoverState registry footprint: 100 frames of Query(true) churn on three stable ids create at most
/// the three buckets; queries stop, 60 decay frames later the registry is empty; a final burst of
/// Query(false) calls creates nothing — idle footprint is O(hot elements), not O(frames). ReduceMotion
/// is forced off for the duration so the animation path is the one exercised.
/// </summary>
internal sealed class HoverStateFootprintStep : ISelfTestStep {
    /// <summary>No loc key — developer-machine diagnostic, matching the other self-test steps.</summary>
    public string Name => "IxroTra - HoverState registry footprint";

    public SelfTestStepResult RunStep() {
        var savedReduceMotion = Plugin.Config.ReduceMotion;
        try {
            Plugin.Config.ReduceMotion = false;
            HoverState.Reset();

            var ids = new[] {
                ImGui.GetID("selftest.row.a"),
                ImGui.GetID("selftest.row.b"),
                ImGui.GetID("selftest.row.c"),
            };

            for (var frame = 0; frame < 100; frame++) {
                foreach (var id in ids) {
                    HoverState.Query(id, hovered: true);
                }

                HoverState.AdvanceForTest(1f / 60f);
            }

            if (HoverState.TrackedCount != ids.Length) {
                var msg = $"Registry holds {HoverState.TrackedCount}, expected {ids.Length}";
                ImGui.Text(msg);
                SelfTestReport.Append(Name, "FAIL", [msg]);
                return SelfTestStepResult.Fail;
            }

            // Stop touching the ids and let every animation finish over 60 decay frames.
            for (var frame = 0; frame < 60; frame++) {
                HoverState.AdvanceForTest(1f / 60f);
            }

            if (HoverState.TrackedCount != 0) {
                var msg = $"Registry leaked {HoverState.TrackedCount} entries after fade-out";
                ImGui.Text(msg);
                SelfTestReport.Append(Name, "FAIL", [msg]);
                return SelfTestStepResult.Fail;
            }

            // Floor burst: many unhovered queries create nothing and don't grow the registry.
            for (var frame = 0; frame < 10; frame++) {
                foreach (var id in ids) {
                    HoverState.Query(id, hovered: false);
                }

                HoverState.AdvanceForTest(1f / 60f);
                if (HoverState.TrackedCount != 0) {
                    var msg = $"Unhovered query created {HoverState.TrackedCount} entries";
                    ImGui.Text(msg);
                    SelfTestReport.Append(Name, "FAIL", [msg]);
                    return SelfTestStepResult.Fail;
                }
            }

            SelfTestReport.Append(Name, "PASS",
                ["no growth while hovered, empty after fade-out, no churn when idle"]);
            return SelfTestStepResult.Pass;
        } finally {
            Plugin.Config.ReduceMotion = savedReduceMotion;
            HoverState.Reset();
        }
    }

    public void CleanUp() {
    }
}
