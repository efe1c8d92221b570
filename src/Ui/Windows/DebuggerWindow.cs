/*
 * Developer window for the live state behind the chat window: the current tab, the channel its
 * input bar sends to (with any tell target), and the payload handler's state. It only reads.
 * Nothing in the plug-in opens it.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Windowing;
using IxroTra.GameFunctions.Types;

namespace IxroTra.Ui.Windows;

/// <summary>Shows the current tab, its input channel and the payload handler's state.</summary>
internal sealed class DebuggerWindow : Window
{
    private readonly Plugin _plugin;
    private readonly PayloadHandler _payloadHandler;

    internal DebuggerWindow(Plugin plugin, PayloadHandler payloadHandler) : base("Debugger###telrotro-debugger")
    {
        _plugin = plugin;
        _payloadHandler = payloadHandler;
    }

    public override void Draw()
    {
        var tab = _plugin.CurrentTab;
        ImGui.TextUnformatted("Current tab");
        ImGui.Separator();
        ImGui.TextUnformatted($"Name: {tab.Name}");
        ImGui.TextUnformatted($"Identifier: {tab.Identifier}");
        ImGui.TextUnformatted($"Temp: {tab.IsTempTab}, pinned: {tab.IsPinned}, popped out: {tab.PopOut}, unread: {tab.Unread}");
        ImGui.TextUnformatted($"Bound tell target: {Describe(tab.TellTarget)}");

        ImGui.Spacing();
        ImGui.TextUnformatted("Channel");
        ImGui.Separator();
        ImGui.TextUnformatted($"Tab channel: {tab.Channel?.ToString() ?? "none"}");
        ImGui.TextUnformatted($"Current channel: {tab.CurrentChannel.Channel}");
        ImGui.TextUnformatted($"Tell target: {Describe(tab.CurrentChannel.TellTarget)}");
        ImGui.TextUnformatted($"Temporary tell target: {Describe(tab.CurrentChannel.TempTellTarget)}");

        ImGui.Spacing();
        ImGui.TextUnformatted("Payload handler");
        ImGui.Separator();
        ImGui.TextUnformatted($"Active surface: {_payloadHandler.ActiveSurface?.GetType().Name ?? "none"}");
        ImGui.TextUnformatted($"Last draw: {_plugin.LastDrawMs:0.00} ms");
    }

    private static string Describe(TellTarget? target) =>
        target?.IsSet() == true ? $"{target.Name}@{target.ToWorldString()} ({target.Reason})" : "none";
}
