/*
 * Runs two MessageList paths through its self-test hooks. The first is the card clip plan, which
 * picks the first and last visible items and the height of the leading spacer from item heights
 * and a scroll window. The second is height cache invalidation, which should drop cached heights
 * after the layout fingerprint changes. Results go to ImGui text and to SelfTestReport. The
 * invalidation check flips the global NameFormMode for a while and always restores it.
 */
using System;
using System.Collections.Generic;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Ui.Components;

namespace IxroTra.SelfTests;

// Lifecycle: RunStep restores the NameFormMode it toggled in its finally block;
// CleanUp has nothing to undo. Scratch state (message height, cache) is disposable test data.
internal sealed class CardClipPlanStep(Plugin plugin) : ISelfTestStep {
    public string Name => "IxroTra - Card clip plan + cache invalidation";

    public SelfTestStepResult RunStep() {
        MessageList? ml = plugin.MainWindow.GetMessageListForSelfTest();
        if (ml is null) {
            ImGui.Text("MessageList null");
            SelfTestReport.Append(Name, "FAIL", ["MessageList null"]);
            return SelfTestStepResult.Fail;
        }

        // 5 x 20px heights, range y=45..height=50:
        //   item0 spans 0..20   (entirely above - excluded)
        //   item1 spans 20..40  (item-top 20 < 45, item-bottom 40 < 45 - excluded)
        //   item2 spans 40..60  (item-top 40 <= 45 = first visible, lead 40)
        //   item3 spans 60..80  (in range)
        //   item4 spans 80..100 (top inside clip, last visible)
        IReadOnlyList<float> heights = [20f, 20f, 20f, 20f, 20f];
        // The arguments are top 45 and height 50, so the window ends at 95, and item4, which
        // starts at 80, still falls inside it.
        CardClipPlan plan = ml.PlanCardClipForSelfTest(heights, 45f, 50f);
        // The expected lead is the sum of the two skipped items, 20 + 20 = 40. The check allows
        // 0.1 either way for float rounding.
        if (plan.FirstVisible != 2 || plan.LastVisible != 4
                                   || plan.LeadDummyHeight is < 39.9f or > 40.1f) {
            string msg = $"Plan wrong: first={plan.FirstVisible} last={plan.LastVisible} lead={plan.LeadDummyHeight}";
            ImGui.Text(msg);
            SelfTestReport.Append(Name, "FAIL", [msg]);
            return SelfTestStepResult.Fail;
        }

        // Cache invalidation: stamp an item, flip NameFormMode, run, stamp again,
        // flip back, run again. Forces invalidation only when the fingerprint
        // actually changes.
        Tab? tab = plugin.MainWindow.ActiveTab;
        if (tab is null) {
            ImGui.Text("No active tab");
            SelfTestReport.Append(Name, "FAIL", ["No active tab"]);
            return SelfTestStepResult.Fail;
        }

        NameFormMode saved = Plugin.Config.NameFormMode;
        int left;
        try {
            long now = Environment.TickCount64;
            // The first run records the current fingerprint as the baseline at time now.
            ml.RunHeightCacheInvalidationForSelfTest(tab, 400f, now);

            // Stamps a known height into the first message's cache for this tab. The handle is
            // disposed before the next invalidation run.
            using (var locked = tab.Messages.GetReadOnly(3)) {
                if (locked.Count > 0) locked[0].Height[tab.Identifier] = 42f;
            }

            // Initials becomes Full and any other mode becomes Initials, so the fingerprint
            // always differs from the baseline.
            Plugin.Config.NameFormMode = saved == NameFormMode.Initials ? NameFormMode.Full : NameFormMode.Initials;
            // At the unchanged timestamp this run only records the changed fingerprint. The run
            // 200 ms later is the one expected to evict.
            ml.RunHeightCacheInvalidationForSelfTest(tab, 400f, now);

            now += 200; // settle so hold-off lets eviction run
            // The return value is the number of cached heights left, so zero means the stamped
            // height was evicted.
            left = ml.RunHeightCacheInvalidationForSelfTest(tab, 400f, now);
        }
        finally {
            Plugin.Config.NameFormMode = saved;
            // Re-baseline so production-frame state isn't disturbed by leftover fingerprint.
            long restore = Environment.TickCount64 + 400;
            ml.RunHeightCacheInvalidationForSelfTest(tab, 400f, restore);
            ml.RunHeightCacheInvalidationForSelfTest(tab, 400f, restore + 200);
        }

        // Checked after the finally block, so the config and cache are restored whether or not
        // this fails.
        if (left != 0) {
            string msg = $"Cache not cleared after layout change: {left} left";
            ImGui.Text(msg);
            SelfTestReport.Append(Name, "FAIL", [msg]);
            return SelfTestStepResult.Fail;
        }

        SelfTestReport.Append(Name, "PASS", [
            $"Plan range [{plan.FirstVisible}..{plan.LastVisible}], lead={plan.LeadDummyHeight}",
            "Height cache cleared after layout-fingerprint change",
        ]);
        ImGui.Text($"PASS — plan [{plan.FirstVisible}..{plan.LastVisible}], cache cleared on layout change.");
        return SelfTestStepResult.Pass;
    }

    public void CleanUp() { }
}
