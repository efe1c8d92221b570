/*
 * The save dialog's filter and the file extension of each export format.
 */
namespace IxroTra.Export;

internal static class ExportFormatExt
{
    /// <summary>The file dialog's filter for the format.</summary>
    internal static string Filter(this ExportFormat format) => format switch
    {
        ExportFormat.Markdown => "Markdown{.md}",
        ExportFormat.Json => "JSON{.json}",
        _ => "CSV{.csv}",
    };

    internal static string Extension(this ExportFormat format) => format switch
    {
        ExportFormat.Markdown => ".md",
        ExportFormat.Json => ".json",
        _ => ".csv",
    };
}
