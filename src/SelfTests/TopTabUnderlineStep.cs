/*
 * Draws the top tab bar three times with the same two probe tabs built here and reads
 * LastRenderedUnderlineCount after each draw. The expected count is 1 when the first probe is
 * active, 0 when the active tab is null, and 0 when the active tab is a probe missing from the
 * list. Each result is shown with ImGui and recorded through SelfTestReport, and the first wrong
 * count ends the step.
 */
using System.Collections.Generic;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Code;
using IxroTra.Ui.Components;
using IxroTra.Util;

namespace IxroTra.SelfTests;

/// <summary>
/// Pins the independent-active invariant on <see cref="TopTabBar"/>: only the
/// tab whose reference is the currently-active one may paint its active-glow
/// underline, and a null or absent active tab paints none.
///
/// The probe builds its tabs locally and passes the active one into Draw as an
/// argument — it never reads or writes tabManager.Tabs. The glow decision runs
/// through ImGui calls, so this step must run inside an ImGui frame.
/// </summary>
internal sealed class TopTabUnderlineStep : ISelfTestStep
{
    private const ChatSource ALL_MASK = TabsUtil.AllSources;

    private readonly Plugin _plugin;

    public TopTabUnderlineStep(Plugin plugin) { _plugin = plugin; }

    public string Name => "IxroTra - Top tab underline";

    public SelfTestStepResult RunStep()
    {
        // The bar comes from the main window rather than being built here, so the draws exercise
        // the plugin's own TopTabBar instance.
        var bar = _plugin.MainWindow.GetTopTabsForSelfTest();
        if (bar == null)
        {
            ImGui.Text("TopTabBar null");
            SelfTestReport.Append(Name, "FAIL", new[] { "TopTabBar null" });
            return SelfTestStepResult.Fail;
        }

        var probeA = NewProbe("Underline Probe A@SelfTest");
        var probeB = NewProbe("Underline Probe B@SelfTest");
        var tabs = new List<Tab> { probeA, probeB };

        Tab? active = probeA;
        // active is passed by ref, so Draw is able to change it; each case sets it again before
        // drawing.
        bar.Draw(tabs, ref active);
        if (bar.LastRenderedUnderlineCount != 1) return Fail($"active tab drew {bar.LastRenderedUnderlineCount} underlines, expected 1");

        active = null;
        bar.Draw(tabs, ref active);
        if (bar.LastRenderedUnderlineCount != 0) return Fail($"null active drew {bar.LastRenderedUnderlineCount}, expected 0");

        // A new Tab object that is not in the list, so no listed tab shares its reference.
        active = NewProbe("Absent@SelfTest");
        bar.Draw(tabs, ref active);
        if (bar.LastRenderedUnderlineCount != 0) return Fail($"absent active drew {bar.LastRenderedUnderlineCount}, expected 0");

        SelfTestReport.Append(Name, "PASS", new[] { "1 / 0 / 0 across the three cases" });
        return SelfTestStepResult.Pass;
    }
    /// <summary>
    /// Each probe gets its own name and the same Say filter, so the probes differ only in name and
    /// object identity.
    /// </summary>
    private static Tab NewProbe(string name) => new()
    {
        Name = name,
        SelectedChannels = new Dictionary<ChatType, (ChatSource, ChatSource)>
        {
            { ChatType.Say, (ALL_MASK, ALL_MASK) },
        },
    };

    /// <summary>
    /// Shows the message in the frame and logs it to SelfTestReport, so the on-screen and report
    /// output always agree on a failure.
    /// </summary>
    private SelfTestStepResult Fail(string message)
    {
        ImGui.Text(message);
        SelfTestReport.Append(Name, "FAIL", new[] { message });
        return SelfTestStepResult.Fail;
    }

    public void CleanUp() { }
}
