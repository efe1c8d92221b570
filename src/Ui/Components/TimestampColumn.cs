/*
 * The sample text that sizes the timestamp column of a message list.
 */
namespace IxroTra.Ui.Components;

internal static class TimestampColumn
{
    /// <summary>
    /// The widest stamp the clock format prints ("HH:mm" or "h:mm tt"), so the column never
    /// clips a time.
    /// </summary>
    internal static string SampleFor(bool use24h) => use24h ? "00:00" : "12:00 AM";
}
