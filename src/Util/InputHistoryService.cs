/*
 * Keeps the lines sent from any input bar, oldest first, as a ring of fixed size, for browsing with
 * Up and Down.
 */
namespace IxroTra.Util;

internal static class InputHistoryService
{
    private const int Capacity = 100;

    private static readonly List<string> Lines = [];

    internal static int Count => Lines.Count;

    /// <summary>Appends <paramref name="line"/> as the newest entry, dropping the oldest once the ring is full.</summary>
    internal static void Push(string line)
    {
        Lines.Add(line);
        if (Lines.Count > Capacity) Lines.RemoveAt(0);
    }

    /// <summary>The entry at <paramref name="cursor"/> (0 is the oldest); empty for -1, which leaves history.</summary>
    internal static string GetByCursor(int cursor) => cursor >= 0 && cursor < Lines.Count ? Lines[cursor] : string.Empty;
}
