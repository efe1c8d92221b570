/*
 * Writes stored messages to a file: a Markdown table, a JSON array or CSV rows, each message with
 * its time, channel, sender and text. The messages come already filtered by channel and time; the
 * sender filter is applied here, as a case-insensitive part of the sender's name.
 */
using System.Globalization;
using System.Text;
using Newtonsoft.Json;

namespace IxroTra.Export;

internal static class MessageExporter
{
    /// <summary>What the user asked to export.</summary>
    internal sealed record FilterDescription(List<int>? Types, DateTimeOffset? From, DateTimeOffset? To, string? Sender);

    /// <summary>
    /// Writes the messages that pass the sender filter to <paramref name="path"/>; returns how many.
    /// When none pass, the file is not touched.
    /// </summary>
    internal static int ExportToFile(string path, ExportFormat format, IEnumerable<Message> messages, FilterDescription filter)
    {
        using var passing = messages
            .Where(m => filter.Sender is null || m.SenderSource.TextValue.Contains(filter.Sender, StringComparison.OrdinalIgnoreCase))
            .Select(m => (Date: m.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), Channel: m.Code.Type.ToString(),
                Sender: m.SenderSource.TextValue, Text: m.ContentSource.TextValue))
            .GetEnumerator();
        if (!passing.MoveNext()) return 0;

        IEnumerable<(string Date, string Channel, string Sender, string Text)> Rows()
        {
            do yield return passing.Current;
            while (passing.MoveNext());
        }

        var rows = Rows();
        using var writer = new StreamWriter(path, false, new UTF8Encoding(false));
        var count = 0;
        switch (format)
        {
            case ExportFormat.Markdown:
                writer.WriteLine("| Date | Channel | Sender | Message |");
                writer.WriteLine("| --- | --- | --- | --- |");
                foreach (var row in rows)
                {
                    writer.WriteLine($"| {row.Date} | {row.Channel} | {Cell(row.Sender)} | {Cell(row.Text)} |");
                    count++;
                }
                break;
            case ExportFormat.Json:
                using (var json = new JsonTextWriter(writer) { Formatting = Formatting.Indented, CloseOutput = false })
                {
                    json.WriteStartArray();
                    foreach (var row in rows)
                    {
                        json.WriteStartObject();
                        json.WritePropertyName("date");
                        json.WriteValue(row.Date);
                        json.WritePropertyName("channel");
                        json.WriteValue(row.Channel);
                        json.WritePropertyName("sender");
                        json.WriteValue(row.Sender);
                        json.WritePropertyName("message");
                        json.WriteValue(row.Text);
                        json.WriteEndObject();
                        count++;
                    }
                    json.WriteEndArray();
                }
                break;
            default:
                writer.WriteLine("Date,Channel,Sender,Message");
                foreach (var row in rows)
                {
                    writer.WriteLine($"{row.Date},{row.Channel},{Quote(row.Sender)},{Quote(row.Text)}");
                    count++;
                }
                break;
        }

        return count;
    }

    /// <summary>A table cell: pipes escaped, line breaks as HTML breaks.</summary>
    private static string Cell(string text) => text.Replace("|", "\\|").Replace("\r", "").Replace("\n", "<br>");

    /// <summary>A CSV field, quoted with inner quotes doubled.</summary>
    private static string Quote(string text) => "\"" + text.Replace("\"", "\"\"") + "\"";
}
