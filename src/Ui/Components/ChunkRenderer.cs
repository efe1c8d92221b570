/*
 * Draws a message's chunks as one run of text, each chunk in its own colour and face, wrapping at
 * word ends when the line is full. Sender names are drawn in the form the settings ask for (and
 * masked in screenshot mode); the text last drawn for a sender is kept for the self-test. Links
 * are handed to the PayloadHandler for hover and clicks.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Code;
using IxroTra.Themes;
using IxroTra.Util;
using Microsoft.Extensions.Logging;

namespace IxroTra.Ui.Components;

internal sealed class ChunkRenderer
{
    private readonly ThemeRegistry _themes;
    private readonly FontManager _fonts;
    private readonly GameFunctions.GameFunctions _functions;

    public ChunkRenderer(ThemeRegistry themes, FontManager fonts, ILogger<ChunkRenderer> logger, GameFunctions.GameFunctions functions)
    {
        _themes = themes;
        _fonts = fonts;
        _functions = functions;
    }

    /// <summary>The sender text of the last draw that had a sender, as shown.</summary>
    internal string? LastRenderedSenderText { get; private set; }

    /// <summary>
    /// Draws the chunks on the current line. With <paramref name="wrap"/>, text that does not fit
    /// goes on to the next line, within <paramref name="lineWidth"/> when that is set.
    /// </summary>
    internal void DrawChunks(IReadOnlyList<Chunk> chunks, bool wrap = true, PayloadHandler? handler = null, float lineWidth = 0f)
    {
        string? senderText = null;
        var first = true;
        foreach (var chunk in SenderNameDisplay.ForDisplay(chunks))
        {
            // The game's icon glyphs have no face here.
            if (chunk is not TextChunk text || text.Content.Length == 0)
                continue;

            var content = text.Content;
            if (chunk.Source == ChunkSource.Sender)
            {
                content = TabDisplayName.Resolve(content, chunk.Link is PlayerPayload, Plugin.Config.ScreenshotMode);
                senderText += content;
            }

            if (!first)
                ImGui.SameLine(0f, 0f);
            first = false;

            using (ImRaii.PushColor(ImGuiCol.Text, ColourUtil.RgbaToAbgr(ColourOf(text))))
            using (text.Italic && _fonts.FontsReady ? (_fonts.ItalicFont ?? _fonts.AxisItalic).Push() : null)
                DrawText(content, chunk, wrap, handler, lineWidth);
        }

        if (senderText is not null)
            LastRenderedSenderText = senderText;
    }

    /// <summary>The chunk's own colour, else its channel's (the user's, the game's, the default), else the theme's text colour.</summary>
    private uint ColourOf(TextChunk chunk)
    {
        if (chunk.Foreground is { } foreground)
            return foreground;
        if (chunk.FallbackColour is { } type)
        {
            if (Plugin.Config.ChatColours.TryGetValue(type, out var colour))
                return colour;
            if ((_functions.Chat.GetChannelColor(type) ?? type.DefaultColor()) is { } channel)
                return channel;
        }
        return _themes.Active.Colors.TextPrimary;
    }

    /// <summary>Draws the text's lines one below the other; an empty line still takes its height.</summary>
    private static void DrawText(string text, Chunk chunk, bool wrap, PayloadHandler? handler, float lineWidth)
    {
        foreach (var line in text.Split('\n'))
        {
            if (line.Length == 0)
                ImGui.TextUnformatted(string.Empty);
            else
                DrawLine(line, chunk, wrap, handler, lineWidth);
        }
    }

    private static void DrawLine(string text, Chunk chunk, bool wrap, PayloadHandler? handler, float lineWidth)
    {
        var atLineStart = false;
        while (true)
        {
            var width = ImGui.GetContentRegionAvail().X;
            if (lineWidth > 0f)
                width = MathF.Min(width, lineWidth);
            var length = wrap ? FitLength(text, width) : text.Length;
            if (length == 0)
            {
                // Not even a word fits: start a new line, or on a new line break inside the word.
                if (!atLineStart)
                {
                    ImGui.NewLine();
                    atLineStart = true;
                    continue;
                }
                length = FitChars(text, width);
            }

            ImGui.TextUnformatted(text[..length]);
            handler?.HandleItem(chunk);
            text = text[length..].TrimStart(' ');
            if (text.Length == 0)
                return;
            atLineStart = true;
        }
    }

    /// <summary>The longest start of the text, ending at a word end, that fits the width.</summary>
    private static int FitLength(string text, float width)
    {
        if (ImGui.CalcTextSize(text).X <= width)
            return text.Length;
        var fit = 0;
        for (var end = text.IndexOf(' ', 1); end > 0; end = text.IndexOf(' ', end + 1))
        {
            if (ImGui.CalcTextSize(text[..end]).X > width)
                break;
            fit = end;
        }
        return fit;
    }

    /// <summary>How many characters fit the width; at least one.</summary>
    private static int FitChars(string text, float width)
    {
        var count = 1;
        while (count < text.Length && ImGui.CalcTextSize(text[..(count + 1)]).X <= width)
            count++;
        return count;
    }
}
