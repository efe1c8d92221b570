/*
 * Decides whether a log message should raise a failed-tell notice. It does so only when notifying
 * is enabled and the message ID is in the given set.
 */
using System.Collections.Generic;

namespace IxroTra._Helpers;

public static class FailedTellMatcher
{
    public static readonly IReadOnlySet<uint> FailedTellLogMessageIds = new HashSet<uint> { 50u, 3832u };

    public static bool ShouldNotify(uint logMessageId, bool notifyEnabled, IReadOnlySet<uint> failedTellIds)
        => notifyEnabled && failedTellIds.Contains(logMessageId);
}
