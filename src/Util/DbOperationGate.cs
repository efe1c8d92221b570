/*
 * Lets at most one database maintenance operation run at a time and counts finished mutating
 * operations so readers can tell when cached chat views are stale. Callers pair TryBegin with End
 * for the same operation, and Revision rises only when a sweep, a cleanup or a clear ends.
 */
using System.Threading;

namespace IxroTra.Util;

/// <summary>
/// SSOT for chat database maintenance state. The monotonic revision invalidates cached
/// chat views after retention, cleanup or clear deletes persisted data.
/// </summary>
/// <remarks>
/// Current and Revision may be read from any thread: the field is volatile, the counter is
/// an Interlocked only ever written under the lock.
///
/// End only clears the state when the ending operation is the one that is still current,
/// so ending an operation that does not hold the gate leaves the gate untouched.
/// </remarks>
internal sealed class DbOperationGate
{
    private readonly object _lock = new();
    private volatile DbOperation _current;
    /// <summary>
    /// Only ever increases, by one per finished mutating operation; compare it with a saved value
    /// to detect a change.
    /// </summary>
    private long _revision;

    internal DbOperation Current => _current;

    internal long Revision => Interlocked.Read(ref _revision);

    private static bool Mutates(DbOperation operation) => operation is
        DbOperation.RetentionSweep or
        DbOperation.Cleanup or
        DbOperation.Clear;

    // True while a maintenance operation holds the gate.
    internal bool IsBusy => _current != DbOperation.None;

    // Returns false if another operation is in progress.
    internal bool TryBegin(DbOperation operation)
    {
        // None marks the idle gate, so beginning it would look the same as a free gate.
        if (operation == DbOperation.None)
            throw new System.ArgumentOutOfRangeException(nameof(operation), "None is the idle state, not an operation to begin.");

        lock (_lock)
        {
            // A second begin, even for the same operation, fails while any operation holds the
            // gate.
            if (_current != DbOperation.None)
                return false;
            _current = operation;
            return true;
        }
    }

    // Clears the gate only if this operation still owns it.
    internal void End(DbOperation operation)
    {
        lock (_lock)
        {
            if (_current != operation)
                return;

            _current = DbOperation.None;
            // Other operations end without invalidating cached views.
            if (Mutates(operation))
                Interlocked.Increment(ref _revision);
        }
    }
}
