// Stand-in for Dalamud (the plug-in host): the chat service. A chat line raises ChatMessage on the
// framework thread, as the game adds it to its log; Print adds a line of the host's own.
using Dalamud.Game.Text;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Plugin.Services;

namespace IxroTra.Host;

/// <summary>The game's chat log.</summary>
public sealed class ChatGui(Framework framework, TextWriter output) : IChatGui
{
    public event IChatGui.OnMessageDelegate? ChatMessage;

    public event IChatGui.OnLogMessageDelegate? LogMessage;

    /// <summary>Adds a line to the game's chat, raising <see cref="ChatMessage"/> on the framework thread.</summary>
    public Task AddLine(XivChatType type, SeString sender, SeString message)
        => framework.RunOnFrameworkThread(() =>
        {
            var handled = false;
            var timestamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            ChatMessage?.Invoke(type, timestamp, ref sender, ref message, ref handled);
        });

    /// <summary>Adds a line of the plug-in's own to the game's chat, as the host's general channel (Debug).</summary>
    public void Print(SeString message, string? messageTag = null, ushort? tagColor = null)
    {
        if (messageTag != null)
            message.Payloads.Insert(0, new TextPayload($"[{messageTag}] "));
        output.WriteLine($"print: {message.TextValue}");
        AddLine(XivChatType.Debug, new SeString(), message);
    }
}
