/*
 * Turns a game string into the chunks a message is drawn from. Colour, glow and italics carry over
 * from the payloads that switch them until they are switched off; a link payload applies to the
 * text after it until the game's link terminator. Web addresses in plain text become links of
 * their own.
 */
using System.Text.RegularExpressions;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using IxroTra.Code;

namespace IxroTra.Util;

internal static partial class ChunkUtil
{
    [GeneratedRegex(@"\b(?:https?://|www\.)[^\s<>""]+[^\s<>"".,;:!?)\]]", RegexOptions.IgnoreCase)]
    private static partial Regex UrlRegex();

    /// <summary>
    /// The chunks of <paramref name="msg"/>, each tagged with <paramref name="source"/> and drawn in
    /// <paramref name="chatType"/>'s colour where the string sets none.
    /// </summary>
    internal static List<Chunk> ToChunks(SeString msg, ChunkSource source, ChatType? chatType)
    {
        var chunks = new List<Chunk>();
        uint? foreground = null;
        uint? glow = null;
        var italic = false;
        Payload? link = null;

        void Append(string text, Payload? textLink) => chunks.Add(new TextChunk(source, textLink, text)
        {
            FallbackColour = chatType,
            Foreground = foreground,
            Glow = glow,
            Italic = italic,
        });

        foreach (var payload in msg.Payloads)
        {
            switch (payload)
            {
                case EmphasisItalicPayload emphasis:
                    italic = emphasis.IsEnabled;
                    break;
                case UIForegroundPayload colour:
                    foreground = colour.IsEnabled ? colour.RGBA : null;
                    break;
                case UIGlowPayload colour:
                    glow = colour.IsEnabled ? colour.RGBA : null;
                    break;
                case IconPayload icon:
                    chunks.Add(new IconChunk(source, link, icon.Icon));
                    break;
                // The game ends every link with a payload the host does not read.
                case RawPayload:
                    link = null;
                    break;
                case ITextProvider { Text: var text } when link is null:
                    var at = 0;
                    foreach (Match url in UrlRegex().Matches(text))
                    {
                        if (url.Index > at)
                            Append(text[at..url.Index], null);
                        var address = url.Value.StartsWith("www.", StringComparison.OrdinalIgnoreCase) ? "https://" + url.Value : url.Value;
                        Append(url.Value, Uri.TryCreate(address, UriKind.Absolute, out var uri) ? new UriPayload(uri) : null);
                        at = url.Index + url.Length;
                    }
                    if (at < text.Length)
                        Append(text[at..], null);
                    break;
                case ITextProvider { Text: var text }:
                    Append(text, link);
                    break;
                default:
                    link = payload;
                    break;
            }
        }

        return chunks;
    }

    /// <summary>The first player linked in <paramref name="chunks"/>.</summary>
    internal static PlayerPayload? TryGetPlayerPayload(IEnumerable<Chunk> chunks) =>
        chunks.Select(chunk => chunk.Link).OfType<PlayerPayload>().FirstOrDefault();

    /// <summary>The first player linked in <paramref name="str"/>.</summary>
    internal static PlayerPayload? TryGetPlayerPayload(SeString str) =>
        str.Payloads.OfType<PlayerPayload>().FirstOrDefault();

    /// <summary>The player linked in the message's sender chunks, else in its sender as received.</summary>
    internal static PlayerPayload? TryGetPlayerPayload(Message message) =>
        TryGetPlayerPayload(message.Sender) ?? TryGetPlayerPayload(message.SenderSource);
}
