/*
 * The game sheets the plug-in reads, taken from the host's data manager in the client's language.
 */
using Lumina.Excel;
using Lumina.Excel.Sheets;

namespace IxroTra;

internal static class Sheets
{
    internal static ExcelSheet<TextCommand> TextCommandSheet => Plugin.DataManager.GetExcelSheet<TextCommand>();

    internal static ExcelSheet<World> WorldSheet => Plugin.DataManager.GetExcelSheet<World>();

    /// <summary>The auto-translate dictionary: one row per phrase, or per lookup into another sheet.</summary>
    internal static ExcelSheet<Completion> CompletionSheet => Plugin.DataManager.GetExcelSheet<Completion>();
}
