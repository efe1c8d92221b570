/*
 * Hands one finished chat line to the game, which handles it as if it had been typed into its own
 * chat box: slash commands run, plain text goes to the game's current channel.
 */
using FFXIVClientStructs.FFXIV.Client.System.String;
using FFXIVClientStructs.FFXIV.Client.UI;

namespace IxroTra.GameFunctions.Logic;

internal static class ChatBox
{
    /// <summary>
    /// Sends <paramref name="message"/> (UTF-8, no terminator) through the game's UI module without
    /// any check: the caller keeps it within the game's 500-byte limit and free of line breaks.
    /// </summary>
    internal static unsafe void SendMessageUnsafe(byte[] message)
    {
        var line = Utf8String.FromSequence(message);
        UIModule.Instance()->ProcessChatBoxEntry(line);
        line->Dtor(true);
    }
}
