// Stand-in for Dalamud (the plug-in host): the chat service. A chat line raises ChatMessage on the
// framework thread, as the game adds it to its log; a log message (such as a tell that could not be
// delivered) raises LogMessage the same way.
using Dalamud.Game.Chat;
using Dalamud.Game.Text;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Plugin.Services;
using Lumina.Text.ReadOnly;

namespace IxroTra.Host;

/// <summary>The game's chat log.</summary>
public sealed class ChatGui(Framework framework) : IChatGui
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

    /// <summary>Has the game report a log message by its id, with a player's name as its first string, if any.</summary>
    public Task AddLogMessage(uint id, string? name)
        => framework.RunOnFrameworkThread(() => LogMessage?.Invoke(new GameLogMessage(id, name)));

    private sealed record GameLogMessage(uint LogMessageId, string? Name) : ILogMessage
    {
        public bool TryGetStringParameter(int index, out ReadOnlySeString value)
        {
            value = new ReadOnlySeString(Name ?? string.Empty);
            return index == 0 && Name != null;
        }
    }
}
