/*
 * The pieces a message is drawn from: runs of styled text and game icons, each remembering which
 * part of the message it came from and the payload it links to.
 */
using Dalamud.Game.Text.SeStringHandling;
using IxroTra.Code;

namespace IxroTra;

internal abstract class Chunk(ChunkSource source, Payload? link)
{
    internal ChunkSource Source { get; } = source;
    internal Payload? Link { get; } = link;
}

internal sealed class TextChunk(ChunkSource source, Payload? link, string content) : Chunk(source, link)
{
    internal string Content { get; set; } = content;
    /// <summary>The channel whose colour is used when the text sets none.</summary>
    internal ChatType? FallbackColour { get; set; }
    internal uint? Foreground { get; set; }
    internal uint? Glow { get; set; }
    internal bool Italic { get; set; }

    /// <summary>A chunk with other text and link, styled like this one.</summary>
    internal TextChunk NewWithStyle(ChunkSource source, Payload? link, string content) => new(source, link, content)
    {
        FallbackColour = FallbackColour,
        Foreground = Foreground,
        Glow = Glow,
        Italic = Italic,
    };
}

internal sealed class IconChunk(ChunkSource source, Payload? link, BitmapFontIcon icon) : Chunk(source, link)
{
    internal BitmapFontIcon Icon { get; } = icon;
}
