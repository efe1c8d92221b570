/*
 * Runs TabLifecycleHelpers.OnTabActivated on five tabs built here and checks which tell state
 * survives the switch. For each case, RunStep builds a tab with MakeStaleTellTab or MakeSayTab and
 * activates it against a previous tab. It then reads CurrentChannel's Channel, TellTarget and
 * Name, and the first mismatch ends the step with an ImGui message. Every case gets a fresh tab,
 * so no case depends on another's outcome. Only sayTab is shared, and only as the previous active
 * tab. Nothing outside the step is changed, which is why CleanUp is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Dalamud.Bindings.ImGui;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Plugin.SelfTest;
using IxroTra.Code;
using IxroTra.GameFunctions.Types;
using IxroTra.Util;

namespace IxroTra.SelfTests;

/// <summary>
/// A returning/stale tell tab that is NOT in flight (no open
/// "reply window") must have its tell channel + tell target cleared when it is
/// switched TO, while re-clicked, bound and coherent non-tell tabs keep their state.
///
/// Every branch operates only on locally-constructed Tab objects — never
/// tabManager.Tabs. All ChunkUtil-derived chunks use ChunkSource.Content / ChatType.Say.
/// </summary>
internal sealed class TellResetOnActivateStep : ISelfTestStep
{
    /// <summary>
    /// One source mask fills both halves of the single Say entry in every tab's SelectedChannels,
    /// so all test tabs filter the same way. The value is only passed through and is never
    /// interpreted here.
    /// </summary>
    private const ChatSource ALL_MASK = TabsUtil.AllSources;

    public string Name => "IxroTra - Tell reset on tab activate";

    public SelfTestStepResult RunStep()
    {
        // sayTab is never activated or inspected. It only stands in as a different previously
        // active tab for cases (a), (c), (d) and (e).
        var sayTab = MakeSayTab();

        // (a) stale tell tab, no open window (a switch never set ReplyState),
        // left upstream not-a-tell ⇒ activating it clears its tell binding.
        var stale = MakeStaleTellTab(boundTellTarget: false, withLabel: true);
        TabLifecycleHelpers.OnTabActivated(stale, previous: sayTab);
        if (stale.CurrentChannel.TellTarget != null)
        {
            ImGui.Text("(a) stale tell target not cleared on switch");
            return SelfTestStepResult.Fail;
        }
        // The tab's only selected channel is Say, and the step expects the cleared tab to fall
        // back to it rather than to stay on Tell.
        if (stale.CurrentChannel.Channel != InputChannel.Say)
        {
            ImGui.Text($"(a) channel not re-derived to Say, got {stale.CurrentChannel.Channel}");
            return SelfTestStepResult.Fail;
        }
        // An empty Name list is the cleared state; this tab was built with a Stale@World label, so
        // any chunk left over means the label survived.
        if (stale.CurrentChannel.Name.Count != 0)
        {
            ImGui.Text("(a) stale partner label not cleared");
            return SelfTestStepResult.Fail;
        }

        // (b) the active tell tab re-clicked (previous == self) is still live —
        // clicking its own tab must NOT strip the bound tell.
        var reclicked = MakeStaleTellTab(boundTellTarget: false, withLabel: false);
        // The tab passed as its own previous tab is what makes this a re-click. Apart from the
        // missing label it is built exactly like case (a), so only the previous-tab argument
        // differs.
        TabLifecycleHelpers.OnTabActivated(reclicked, previous: reclicked);
        if (reclicked.CurrentChannel.TellTarget == null)
        {
            ImGui.Text("(b) re-click wrongly stripped the active tell tab");
            return SelfTestStepResult.Fail;
        }
        if (reclicked.CurrentChannel.Channel != InputChannel.Tell)
        {
            ImGui.Text("(b) re-click wrongly changed the active tab's channel");
            return SelfTestStepResult.Fail;
        }

        // (c) a persisted/bound tell tab (TellTarget.Name non-empty) is a real
        // destination — activating it must NOT strip it, even with no window.
        var bound = MakeStaleTellTab(boundTellTarget: true, withLabel: false);
        // Only the tab-level TellTarget differs from (b): it holds a named Bound target instead of
        // TellTarget.Empty(). CurrentChannel still carries the Stale target, so this case checks
        // that the persisted binding alone keeps the live tell.
        TabLifecycleHelpers.OnTabActivated(bound, previous: sayTab);
        if (bound.CurrentChannel.TellTarget == null)
        {
            ImGui.Text("(c) bound tell tab wrongly stripped");
            return SelfTestStepResult.Fail;
        }
        if (bound.CurrentChannel.Channel != InputChannel.Tell)
        {
            ImGui.Text("(c) bound tell tab channel wrongly changed");
            return SelfTestStepResult.Fail;
        }

        // (d) a fresh tab with no channel set up front ⇒ derived to Say on switch.
        var invalid = MakeSayTab();
        // MakeSayTab never calls SetChannel, so the tab starts from Tab's own default channel. The
        // step expects Say once the tab is activated.
        TabLifecycleHelpers.OnTabActivated(invalid, previous: sayTab);
        if (invalid.CurrentChannel.Channel != InputChannel.Say)
        {
            ImGui.Text($"(d) invalid-channel tab not derived, got {invalid.CurrentChannel.Channel}");
            return SelfTestStepResult.Fail;
        }

        // (e) a non-tell tab that already has coherent state stays untouched —
        // the reset must be NARROW, not a blanket re-derive on every switch.
        var nonTell = MakeSayTab();
        // Unlike case (a), the channel is already Say, so the leftover tell target and label must
        // both survive. The check after activation requires both to be present.
        nonTell.CurrentChannel.SetChannel(InputChannel.Say);
        nonTell.CurrentChannel.TellTarget = new TellTarget("Untouched", 21, 0, TellReason.Direct);
        var labelSeString = new SeStringBuilder().AddText("Untouched@World").Build();
        // The label is built the same way as in MakeStaleTellTab, so its chunk shape matches the
        // stale case and only the channel sets the two apart.
        nonTell.CurrentChannel.Name = ChunkUtil
            .ToChunks(labelSeString, ChunkSource.Content, ChatType.Say)
            .ToList();
        TabLifecycleHelpers.OnTabActivated(nonTell, previous: sayTab);
        if (nonTell.CurrentChannel.Channel != InputChannel.Say)
        {
            ImGui.Text("(e) non-tell tab channel wrongly changed");
            return SelfTestStepResult.Fail;
        }
        if (nonTell.CurrentChannel.TellTarget == null || nonTell.CurrentChannel.Name.Count == 0)
        {
            ImGui.Text("(e) non-tell tab runtime state wrongly stripped");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    /// <summary>
    /// A tell tab in exactly the state a session-time stray left behind:
    /// tell channel + tell target, and (when withLabel is set) a resolved tell
    /// partner label that never got cleared before the previous session ended.
    /// </summary>
    private static Tab MakeStaleTellTab(bool boundTellTarget, bool withLabel)
    {
        // boundTellTarget sets only the tab-level TellTarget. The live CurrentChannel target is
        // always the Stale one, so cases (a) to (c) differ only in the persisted binding, the
        // label and which tab was active before.
        var tab = new Tab
        {
            Name = "selftest-activate-tell",
            TellTarget = boundTellTarget
                ? new TellTarget("Bound", 21, 0, TellReason.Direct)
                : TellTarget.Empty(),
            SelectedChannels = new Dictionary<ChatType, (ChatSource, ChatSource)>
            {
                { ChatType.Say, (ALL_MASK, ALL_MASK) },
            },
        };

        tab.CurrentChannel.SetChannel(InputChannel.Tell);
        tab.CurrentChannel.TellTarget = new TellTarget("Stale", 21, 0, TellReason.Direct);

        // Without the label, CurrentChannel.Name keeps whatever a new Tab starts with; only case
        // (a) asserts on Name, and only that case passes withLabel.
        if (withLabel)
        {
            var labelSeString = new SeStringBuilder().AddText("Stale@World").Build();
            tab.CurrentChannel.Name = ChunkUtil
                .ToChunks(labelSeString, ChunkSource.Content, ChatType.Say)
                .ToList();
        }

        return tab;
    }

    /// <summary>
    /// Plain Say-filtered tab with no channel or tell state set. It serves as the previous tab and
    /// as the subject of cases (d) and (e).
    /// </summary>
    private static Tab MakeSayTab() => new()
    {
        Name = "selftest-activate-say",
        SelectedChannels = new Dictionary<ChatType, (ChatSource, ChatSource)>
        {
            { ChatType.Say, (ALL_MASK, ALL_MASK) },
        },
    };

    public void CleanUp()
    {
    }
}
