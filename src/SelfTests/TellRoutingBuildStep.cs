/*
 * Checks how the input bar builds an outgoing line for tell tabs through
 * InputBar.TestBuildOutgoingForSelfTest, which returns the built text and whether it was routed as
 * a tell. A tab whose world resolves must produce a /tell prefix. A tab whose world id cannot
 * resolve, and a pinned temp tab after StripTellBindingOnPromote, must both report no tell and
 * build no /tell text. The cases run in this order, and the first failure ends the step with an
 * ImGui message. Only tabs built here are used, so CleanUp is empty.
 */
using System;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Code;
using IxroTra.GameFunctions.Types;
using IxroTra.Util;

namespace IxroTra.SelfTests;

/// <summary>
/// Pure-logic checks on InputBar.BuildOutgoing. No game
/// state is touched: only locally-constructed Tab/TellTarget objects and a direct
/// call to Plugin.InputBar's self-test entry point.
/// </summary>
internal sealed class TellRoutingBuildStep(Plugin plugin) : ISelfTestStep
{
    public string Name => "IxroTra - tell routing build";

    public SelfTestStepResult RunStep()
    {
        var inputBar = plugin.InputBar;
        if (inputBar == null)
        {
            ImGui.Text("Plugin.InputBar is null");
            return SelfTestStepResult.Fail;
        }

        // --- Positive: a genuine tell tab routes as /tell ---
        uint worldId = 0;
        // Takes the first public world with a non-empty name, so the positive case has a world id
        // that should resolve. If no row matches, worldId stays 0 and the check below fails the
        // step as a setup problem rather than as a routing fault.
        foreach (var world in Sheets.WorldSheet)
        {
            if (world.IsPublic && !string.IsNullOrEmpty(world.Name.ToString()))
            {
                worldId = world.RowId;
                break;
            }
        }

        if (worldId == 0)
        {
            ImGui.Text("No resolvable public world in the sheet — cannot build the positive case");
            return SelfTestStepResult.Fail;
        }

        var positiveTab = new Tab();
        positiveTab.CurrentChannel.Channel = InputChannel.Tell;
        // Only the tab-level TellTarget is set here, not CurrentChannel.TellTarget; the expected
        // prefix below is built from that same binding.
        positiveTab.TellTarget = new TellTarget("Testchar", worldId, 0, TellReason.Direct);

        var (text, wasTell) = inputBar.TestBuildOutgoingForSelfTest(positiveTab, "ping");
        if (!wasTell)
        {
            ImGui.Text("Positive: BuildOutgoing reported wasTell == false for a resolvable tell tab");
            return SelfTestStepResult.Fail;
        }

        // The prefix is '/tell Testchar@' plus ToWorldString of the same target and a trailing
        // space. Only this prefix is compared with ordinal matching, so the message body after it
        // is not checked.
        var expectedPrefix = $"/tell Testchar@{positiveTab.TellTarget.ToWorldString()} ";
        if (!text.StartsWith(expectedPrefix, StringComparison.Ordinal))
        {
            ImGui.Text($"Positive: expected prefix '{expectedPrefix}', got '{text}'");
            return SelfTestStepResult.Fail;
        }

        // --- Negative: a tell tab whose target doesn't resolve falls back ---
        var badTab = new Tab();
        badTab.CurrentChannel.Channel = InputChannel.Tell;
        // uint.MaxValue serves as a world id the sheet is expected not to hold. The case asserts
        // only that the build falls back, not what the fallback text is.
        badTab.TellTarget = new TellTarget("Testchar", uint.MaxValue, 0, TellReason.Direct);

        var (badText, badWasTell) = inputBar.TestBuildOutgoingForSelfTest(badTab, "ping");
        if (badWasTell)
        {
            ImGui.Text("Negative COMP-1: wasTell == true for a world id that does not resolve");
            return SelfTestStepResult.Fail;
        }

        if (badText.StartsWith("/tell ", StringComparison.Ordinal))
        {
            ImGui.Text($"Negative COMP-1: built a /tell for an unresolvable world: '{badText}'");
            return SelfTestStepResult.Fail;
        }

        // --- Negative: a promoted tab is no longer in reply mode ---
        // A pinned temp tab still carries its tell binding; the promote guard must
        // strip it *before* the next outgoing send.
        var promotedTab = new Tab();
        // A temp tab that is also pinned models a promoted tab. Both the tab binding and the live
        // CurrentChannel hold a tell, so any clearing has to come from the promote guard.
        promotedTab.IsTempTab = true;
        promotedTab.IsPinned = true;                       // ← promoted
        promotedTab.Channel = InputChannel.Tell;
        promotedTab.TellTarget = new TellTarget("Oldpartner", worldId, 0, TellReason.Direct);

        // Sync the live channel state with the tell binding so the guard is what
        // has to clear it, not a re-derive to Say.
        promotedTab.CurrentChannel.Channel = InputChannel.Tell;
        promotedTab.CurrentChannel.TellTarget = promotedTab.TellTarget.Clone();

        // The strip must run before the build, since TestBuildOutgoingForSelfTest sees the tab as
        // it stands at the call.
        TabLifecycleHelpers.StripTellBindingOnPromote(promotedTab);

        var (promotedText, promotedWasTell) = inputBar.TestBuildOutgoingForSelfTest(promotedTab, "ping");
        if (promotedWasTell)
        {
            ImGui.Text("Promote guard (CORR-1): a promoted tab still routes as /tell to the old partner");
            return SelfTestStepResult.Fail;
        }

        if (promotedText.StartsWith("/tell ", StringComparison.Ordinal))
        {
            ImGui.Text($"Promote guard (CORR-1): built a /tell to the old partner: '{promotedText}'");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp()
    {
    }
}
