using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Code;

namespace IxroTra.SelfTests;

/// <summary>
/// Live verification of the tell-target privacy contract. Walks the user
/// through the Tell-leg-1 flow — type a /tell, switch away, switch back — and
/// asserts the auto-tell partner is:
///   * preserved when the tab genuinely owns a TellTarget (leg1, "chat
///     outside this tab must not interfere"), and
///   * cleared when the partner only ever lived as runtime state on the tab
///     (the privacy leak: a typed line silently /tells someone the user never
///     chose, while visually sitting in a normal tab).
/// </summary>
internal sealed class CurrentTabGuidedStep : ISelfTestStep
{
    private readonly Plugin _plugin;
    private Tab? _tellTab;
    private int _phase;
    private bool _wasBound;   // tell tab truly owned a TellTarget when switched away
    private string _seenPartner = "";

    public CurrentTabGuidedStep(Plugin plugin) => _plugin = plugin;

    public string Name => "IxroTra - Tell target cleared on tab switch (guided)";

    public SelfTestStepResult RunStep()
    {
        Tab current = _plugin.CurrentTab;
        UsedChannel cur = current.CurrentChannel;
        bool curBound = current.TellTarget?.IsSet() == true;
        bool curRuntimeTarget = cur.TellTarget?.IsSet() == true;

        ImGui.Text($"Active tab      : {current.Name}");
        ImGui.Text($"Channel         : {cur.Channel}");
        ImGui.Text($"Runtime target  : {DescribeTarget(cur.TellTarget)}");
        ImGui.Text($"Tab-bound (leg1): {(curBound ? "yes -> " + current.TellTarget!.Name : "no")}");
        if (_tellTab is not null) {
            ImGui.Text($"Tracking '{_tellTab.Name}'  (bound: {_wasBound}, partner: {_seenPartner})");
        }

        ImGui.Separator();
        if (ImGui.Button("Skip##guided-tellflow")) {
            ImGui.Text("Skipped by user — not verified.");
            return SelfTestStepResult.Pass;
        }

        // Self-heal: if the tracked tab was closed mid-run, drop it instead of
        // keying on a list entry that can no longer appear.
        if (_tellTab != null && !Plugin.Config.Tabs.Contains(_tellTab)) {
            ImGui.Text(">> Tracked tab was removed; restarting.");
            Reset();
        }

        if (_phase == 0) {
            ImGui.Text(">> Step 1: get a tab into Tell — /tell from a normal tab (stay on it),");
            ImGui.Text("   or open an auto-tell tab. Watch the lines above update.");
            // Latch only on an explicit, active Tell channel — never on the mere
            // presence of leftover runtime partner state, which is exactly the
            // strand this check hunts and must not self-arm back into.
            if (cur.Channel == InputChannel.Tell && (curRuntimeTarget || curBound)) {
                _tellTab = current;
                _wasBound = curBound;
                _seenPartner = curBound ? current.TellTarget!.Name : cur.TellTarget!.Name;
                _phase = 1;
            }
            return SelfTestStepResult.Waiting;
        }

        if (_phase == 1) {
            ImGui.Text(">> Step 2: now click AWAY to a different tab.");
            // Only advance on a REAL switch: while the tracked tab is still
            // the current one, it has not been switched away from yet.
            if (!ReferenceEquals(current, _tellTab)) {
                _phase = 2;
            }
            return SelfTestStepResult.Waiting;
        }

        // _phase == 2 — wait for the return switch, then assert.
        ImGui.Text($">> Step 3: now click BACK onto '{_tellTab!.Name}'.");
        if (!ReferenceEquals(current, _tellTab)) {
            return SelfTestStepResult.Waiting;
        }

        bool tabStillBound = _tellTab.TellTarget?.IsSet() == true;
        bool runtimeCleared = _tellTab.CurrentChannel.TellTarget?.IsSet() != true;

        if (_wasBound) {
            // Leg1: the tab genuinely owns its peer — its partner must survive.
            if (tabStillBound) {
                ImGui.Text("PASS: bound auto-tell tab kept its partner (leg1 — the conversation stays).");
                return SelfTestStepResult.Pass;
            }
            ImGui.Text($"FAIL: bound tab LOST partner '{_seenPartner}' — leg1 was wrongly stripped.");
            return SelfTestStepResult.Fail;
        }

        // Stale runtime partner on a tab that never bound one: must be cleared.
        if (runtimeCleared) {
            ImGui.Text($"PASS: stale partner '{_seenPartner}' cleared — a typed line won't /tell them.");
            return SelfTestStepResult.Pass;
        }
        ImGui.Text("FAIL: stale runtime partner still bound after switch-away-and-back — privacy leak.");
        return SelfTestStepResult.Fail;
    }

    private static string DescribeTarget(IxroTra.GameFunctions.Types.TellTarget? t) =>
        t?.IsSet() == true ? $"{t.Name} (World {t.World})" : "none";

    private void Reset()
    {
        _phase = 0;
        _tellTab = null;
        _wasBound = false;
        _seenPartner = "";
    }

    public void CleanUp() => Reset();
}
