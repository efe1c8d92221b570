/*
 * A message's channel and the relation of its sender (source) and of whom it is about (target) to
 * the local player, as ChatSource bits.
 */
using Dalamud.Game.Text;

namespace IxroTra.Code;

internal readonly record struct ChatCode(ChatType Type, ChatSource Source, ChatSource Target)
{
    /// <summary>From the host's chat event. Relation kind n is bit n of ChatSource; None is no bit.</summary>
    internal ChatCode(XivChatType type, XivChatRelationKind source, XivChatRelationKind target)
        : this((ChatType)(ushort)type, ToSource(source), ToSource(target))
    {
    }

    private static ChatSource ToSource(XivChatRelationKind kind) =>
        kind == XivChatRelationKind.None ? ChatSource.None : (ChatSource)(1 << (int)kind);
}
