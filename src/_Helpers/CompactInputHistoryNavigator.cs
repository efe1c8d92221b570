/*
 * Moves a history cursor up or down over a message list that the caller owns, and returns the text
 * to put in the input box. The caller supplies the count, append and lookup delegates, and keeps
 * the cursor between calls. A cursor of -1 means history is not being browsed. A null replacement
 * means the cursor did not move, so the buffer should be left alone.
 */
namespace IxroTra._Helpers;

public static class CompactInputHistoryNavigator
{
    public enum Direction { Up, Down }

    public static (int newCursor, string? replacement) Navigate(
        Direction              direction,
        int                    currentCursor,
        string                 currentBuffer,
        Func<int>              getCount,
        Action<string>         push,
        Func<int, string>      getByCursor)
    {
        ArgumentNullException.ThrowIfNull(getCount);
        ArgumentNullException.ThrowIfNull(push);
        ArgumentNullException.ThrowIfNull(getByCursor);

        var newCursor = currentCursor;
        switch (direction)
        {
            case Direction.Up when currentCursor == -1:
            {
                // Enter history on the newest entry; if there's unsent
                // text, capture it as the newest history entry first so
                // it can be traversed back to with Down.
                var captureBias = 0;
                if (!string.IsNullOrWhiteSpace(currentBuffer))
                {
                    push(currentBuffer);
                    captureBias = 1;
                }
                // With 3 stored entries and unsent text, the push makes 4, so the cursor lands on
                // 2, the newest older entry. Down then reaches the captured text at 3. With empty
                // history, the result stays -1 and nothing is replaced.
                newCursor = getCount() - 1 - captureBias;
                break;
            }
            case Direction.Up when currentCursor > 0:
                newCursor--;
                break;
            case Direction.Down when currentCursor != -1:
                newCursor++;
                // Past the newest entry exits history mode.
                if (newCursor >= getCount()) newCursor = -1;
                break;
        }

        if (newCursor == currentCursor)
            return (newCursor, null);
        return (newCursor, getByCursor(newCursor) ?? string.Empty);
    }
}
