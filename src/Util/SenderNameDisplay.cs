/*
 * Rewrites the run of sender chunks in a parsed message into a single chunk. Its text comes from
 * SenderNameFormatter, using the player payload linked in that run and the current name-form and
 * world-suffix settings. The list passed in is never modified. A new list is built, or the input
 * is returned unchanged when the settings match the stored form or no linked sender is found.
 */
using System.Collections.Generic;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using IxroTra.Code;
using IxroTra._Helpers;
using Lumina.Excel.Sheets;

namespace IxroTra.Util;

/// <summary>
/// Display-time renaming of the leading sender name chunk. Lives between the
/// parser (which yields ChunkSource.Sender with the as-written text) and the
/// renderer, so user preferences for name form and world suffixes can be
/// toggled live without rewriting what was stored.
/// </summary>
internal static class SenderNameDisplay
{
    internal static IReadOnlyList<Chunk> ForDisplay(IReadOnlyList<Chunk> chunks)
    {
        var worldMode = Plugin.Config.WorldSuffixMode;
        var nameMode = Plugin.Config.NameFormMode;
        // This setting pair is treated as matching the stored text, so the same list instance is
        // returned with no copy.
        if (worldMode == WorldSuffixMode.OtherWorldOnly && nameMode == NameFormMode.Full)
            return chunks;

        // first and last bound all Sender chunks, so any non-sender chunk lying between them is
        // dropped along with them when the span is replaced.
        int first = -1;
        int last = -1;
        for (int i = 0; i < chunks.Count; i++)
        {
            if (chunks[i].Source == ChunkSource.Sender)
            {
                if (first < 0) first = i;
                last = i;
            }
        }
        if (first < 0) return chunks;

        PlayerPayload? payload = null;
        for (int i = first; i <= last; i++)
        {
            if (chunks[i].Link is PlayerPayload pp)
            {
                payload = pp;
                break;
            }
        }
        if (payload is null) return chunks;

        // A missing world row yields an empty server name, and sameWorld compares row IDs with the
        // local player's home world.
        var serverName = payload.World.ValueNullable?.Name.ExtractText() ?? string.Empty;
        var sameWorld = payload.World.RowId == Plugin.PlayerState.HomeWorld.RowId;
        var replacement = SenderNameFormatter.Format(payload.PlayerName, serverName, sameWorld, nameMode, worldMode);

        var newChunks = new List<Chunk>(chunks.Count);
        for (int i = 0; i < first; i++)
            newChunks.Add(chunks[i]);

        TextChunk? textTemplate = null;
        for (int i = first; i <= last; i++)
        {
            if (chunks[i] is TextChunk tc)
            {
                textTemplate = tc;
                break;
            }
        }

        var replacementChunk = textTemplate is not null
            ? textTemplate.NewWithStyle(ChunkSource.Sender, payload, replacement)
            : new TextChunk(ChunkSource.Sender, payload, replacement);
        newChunks.Add(replacementChunk);

        for (int i = last + 1; i < chunks.Count; i++)
            newChunks.Add(chunks[i]);

        return newChunks;
    }
}
