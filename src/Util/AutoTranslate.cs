/*
 * Builds the auto-translate phrase list once from the Completion sheet, expanding the rows that look
 * up another sheet through their selector, answers text searches over it, and turns the
 * "<at:group,row>" markers the input bar inserts into auto-translate payloads before a line is sent.
 */
using System.Text;
using System.Text.RegularExpressions;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using IxroTra.Chat;
using Lumina.Excel;

namespace IxroTra.Util;

internal static class AutoTranslate
{
    private static readonly Regex Marker = new(@"<at:(\d+),(\d+)>", RegexOptions.Compiled);

    /// <summary>A lookup table is "Sheet[part,part,…]"; without brackets it selects the whole sheet.</summary>
    private static readonly Regex Lookup = new(@"^(\w+)(?:\[([^\]]*)\])?$", RegexOptions.Compiled);

    private static readonly Lazy<List<AutoTranslateEntry>> Entries = new(BuildEntries);

    /// <summary>
    /// Entries whose text contains <paramref name="query"/>, ignoring case: in sheet order, or by
    /// text when <paramref name="sort"/> is set.
    /// </summary>
    internal static List<AutoTranslateEntry> Matching(string query, bool sort)
    {
        var matches = Entries.Value.Where(e => e.Text.Contains(query, StringComparison.OrdinalIgnoreCase));
        if (sort)
            matches = matches.OrderBy(e => e.Text, StringComparer.OrdinalIgnoreCase);
        return matches.ToList();
    }

    /// <summary>
    /// Replaces every <c>&lt;at:group,row&gt;</c> marker in the UTF-8 line with the encoded
    /// auto-translate payload. A line without markers is left as it is.
    /// </summary>
    internal static void ReplaceWithPayload(ref byte[] utf8)
    {
        var text = Encoding.UTF8.GetString(utf8);
        var markers = Marker.Matches(text);
        if (markers.Count == 0) return;

        var output = new List<byte>(utf8.Length);
        var last = 0;
        foreach (Match m in markers)
        {
            output.AddRange(Encoding.UTF8.GetBytes(text[last..m.Index]));
            output.AddRange(new AutoTranslatePayload(uint.Parse(m.Groups[1].Value), uint.Parse(m.Groups[2].Value)).Encode());
            last = m.Index + m.Length;
        }
        output.AddRange(Encoding.UTF8.GetBytes(text[last..]));
        utf8 = output.ToArray();
    }

    private static List<AutoTranslateEntry> BuildEntries()
    {
        var entries = new List<AutoTranslateEntry>();
        foreach (var row in Sheets.CompletionSheet)
        {
            var lookup = row.LookupTable.ExtractText();
            if (lookup.Length == 0)
            {
                var text = row.Text.ExtractText();
                if (text.Length > 0) entries.Add(new AutoTranslateEntry(row.Group, row.Key, text, null));
                continue;
            }

            // A lookup with no sheet name ("@") heads a group and is no phrase of its own.
            var match = Lookup.Match(lookup);
            if (!match.Success) continue;
            var parts = match.Groups[2].Success ? ParseSelector(match.Groups[2].Value) : [];
            ExpandLookup(entries, row.Group, match.Groups[1].Value, parts);
        }
        return entries;
    }

    private static List<ISelectorPart> ParseSelector(string selector)
    {
        var parts = new List<ISelectorPart>();
        foreach (var part in selector.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries))
        {
            if (part == "@")
                parts.Add(new NounMarker());
            else if (part.StartsWith("col-", StringComparison.Ordinal))
                parts.Add(new ColumnSpecifier(uint.Parse(part[4..])));
            else if (part.Split('-') is [var start, var end])
                parts.Add(new IndexRange(uint.Parse(start), uint.Parse(end)));
            else
                parts.Add(new SingleRow(uint.Parse(part)));
        }
        return parts;
    }

    private static void ExpandLookup(List<AutoTranslateEntry> entries, uint group, string sheetName, List<ISelectorPart> parts)
    {
        var sheet = Plugin.DataManager.GetExcelSheet<RawRow>(name: sheetName);

        // The text is in the first column unless a column is named; the noun marker keeps that column.
        var column = parts.OfType<ColumnSpecifier>().Select(c => (int)c.Column).FirstOrDefault();
        var rows = new List<uint>();
        foreach (var part in parts)
        {
            if (part is SingleRow single)
                rows.Add(single.Row);
            else if (part is IndexRange range)
                for (var id = range.Start; id <= range.End; id++) rows.Add(id);
        }
        if (rows.Count == 0) rows.AddRange(sheet.Select(r => r.RowId));

        foreach (var id in rows)
        {
            if (sheet.GetRowOrDefault(id) is not { } row) continue;
            var text = row.ReadStringColumn(column).ExtractText();
            if (text.Length > 0) entries.Add(new AutoTranslateEntry(group, id, text, null));
        }
    }
}
