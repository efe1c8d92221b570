/*
 * Developer window for the payloads behind a message. It picks one of the current tab's messages,
 * counted back from the newest, and lists every sender and content chunk with its source, its text
 * or icon and the payload it links to. Nothing in the plug-in opens it.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Windowing;

namespace IxroTra.Ui.Windows;

/// <summary>Lists the chunks of one of the current tab's messages with the payload each links to.</summary>
internal sealed class SeStringDebugger : Window
{
    private readonly Plugin _plugin;
    private int _fromNewest;

    internal SeStringDebugger(Plugin plugin) : base("SeString Debugger###telrotro-sestring-debugger")
    {
        _plugin = plugin;
    }

    public override void Draw()
    {
        var tab = _plugin.CurrentTab;
        using var messages = tab.Messages.GetReadOnly(3);
        ImGui.TextUnformatted($"Tab: {tab.Name} ({messages.Count} messages)");
        if (messages.Count == 0)
            return;

        _fromNewest = Math.Clamp(_fromNewest, 0, messages.Count - 1);
        ImGui.SliderInt("Messages back from the newest", ref _fromNewest, 0, messages.Count - 1);
        var message = messages[messages.Count - 1 - _fromNewest];
        ImGui.TextUnformatted($"{message.Date.LocalDateTime:G} · {message.Code.Type}");
        ImGui.Separator();

        foreach (var chunk in message.Sender.Concat(message.Content))
        {
            var shown = chunk switch
            {
                TextChunk text => $"\"{text.Content}\"",
                IconChunk icon => $"icon {icon.Icon}",
                _ => chunk.GetType().Name,
            };
            ImGui.TextUnformatted($"[{chunk.Source}] {shown}");
            ImGui.TextDisabled($"    {chunk.Link?.ToString() ?? "no payload"}");
        }
    }
}
