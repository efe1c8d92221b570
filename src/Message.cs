/*
 * One chat line: who sent it, what it says (as parsed chunks and as the game's own strings), its
 * channel code and time, and per-tab layout state the message list caches on it.
 */
using Dalamud.Game.Text.SeStringHandling;
using IxroTra.Code;

namespace IxroTra;

internal sealed class Message
{
    internal Guid Id { get; init; } = Guid.NewGuid();
    internal DateTimeOffset Date { get; init; } = DateTimeOffset.Now;
    internal ChatCode Code { get; init; }
    internal List<Chunk> Sender { get; init; } = [];
    internal List<Chunk> Content { get; init; } = [];
    internal SeString SenderSource { get; init; } = new();
    internal SeString ContentSource { get; init; } = new();

    /// <summary>Measured row height per tab; null until measured.</summary>
    internal Dictionary<Guid, float?> Height { get; } = [];
    internal Dictionary<Guid, bool> IsVisible { get; } = [];

    /// <summary>A message with no sender, made here rather than received.</summary>
    internal static Message FakeMessage(List<Chunk> content, ChatCode code) => new()
    {
        Code = code,
        Content = content,
    };
}
