using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Ui.Components;

namespace IxroTra.SelfTests;

/// <summary>
/// Scroll snap decision: the message list snaps to its real bottom when pinned to the bottom OR when a
/// scroll-to-bottom request is pending, even while scrolled up. Pins the decision contract on
/// <see cref="MessageList"/> itself, plus the one-shot reset invariant.
/// </summary>
internal sealed class ScrollSnapDecisionStep : ISelfTestStep {
    private readonly Plugin plugin;

    public ScrollSnapDecisionStep(Plugin plugin) {
        this.plugin = plugin;
    }

    /// <summary>No loc key — developer-machine diagnostic.</summary>
    public string Name => "IxroTra - Scroll snap decision";

    public SelfTestStepResult RunStep() {
        var list = plugin.MainWindow.GetMessageListForSelfTest();
        if (list is null) {
            ImGui.Text("MessageList null");
            return SelfTestStepResult.Fail;
        }

        list.ResolveSnapToBottom(false); // consume anything pending
        if (!list.ResolveSnapToBottom(true)) {
            ImGui.Text("pinnedToBottom=true must snap");
            return SelfTestStepResult.Fail;
        }

        list.RequestScrollToBottomForSelfTest();
        if (!list.ResolveSnapToBottom(false)) {
            ImGui.Text("pending request must snap even when not pinned");
            return SelfTestStepResult.Fail;
        }

        // One-shot: the request is consumed; a second predraw without a request must not snap.
        if (list.ResolveSnapToBottom(false)) {
            ImGui.Text("request must be consumed by one snap (reset invariant)");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() {
    }
}
