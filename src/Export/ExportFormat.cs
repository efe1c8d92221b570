/*
 * Names the three file layouts a chat log export can take.
 */
namespace IxroTra.Export;

/// <summary>Container framing for an exported log.</summary>
internal enum ExportFormat
{
    Markdown,
    Json,
    Csv,
}
