/*
 * Captures every setting that affects cached message heights as one value-equal record and decides
 * when a change to it should rebuild the cache. The caller passes the current fingerprint and a
 * monotonic millisecond stamp on each call. The gate compares that fingerprint with the last
 * committed one: discrete toggles commit at once, while Width and UiScale are staged until they
 * settle or the cap runs out. Settle is the one place that commits and clears the staging state.
 */
using System;

namespace IxroTra.Util;

/// Every setting that affects cached message measurements, captured as one comparable value.
/// A change in any field means the cached layout may be stale.
internal readonly record struct LayoutFingerprint(
    float FontGlobal,
    float FontSymbols,
    float FontSender,
    float FontMeta,
    float FontItalic,
    bool Compact,
    bool FontsEnabled,
    bool UseTelrotroFont,
    bool ItalicEnabled,
    bool Use24Hour,
    bool ShowTimestamp,
    int NameForm,
    int WorldSuffix,
    float Width,
    float UiScale)
{
    // Width and UiScale are continuous values. Every other field is a discrete toggle, and those
    // are compared separately so a toggle is never held back by the settle window.
    internal (bool Compact, bool FontsEnabled, bool UseTelrotroFont, bool ItalicEnabled, bool Use24Hour, bool ShowTimestamp, int NameForm, int WorldSuffix) Discrete =>
        (Compact, FontsEnabled, UseTelrotroFont, ItalicEnabled, Use24Hour, ShowTimestamp, NameForm, WorldSuffix);
}

/// Decides WHEN a layout-fingerprint change invalidates the message-height cache.
///
/// Pure and time-injected: ShouldInvalidate takes a monotonic ms stamp and owns no clock.
/// A change to any discrete field commits at once; a change to only Width and/or UiScale is
/// staged and commits once it has stayed unchanged for SettleMs, or once MaxWaitMs has passed
/// since the run of changes began.
internal sealed class LayoutFingerprintGate
{
    // Settle window: how long a staged continuous value must stay unchanged before it commits.
    internal const long SettleMs = 200;

    // Cap on a continuous run, measured from its FIRST divergence, so a value that keeps moving
    // cannot defer the rebuild indefinitely.
    internal const long MaxWaitMs = 1000;

    /// <summary>
    /// The first call only records a baseline and returns false.
    /// </summary>
    internal bool ShouldInvalidate(LayoutFingerprint current, long nowMs)
    {
        if (_applied is not { } applied)
        {
            Settle(current, nowMs);
            return false;
        }

        // A match with the committed value drops any staged run, so resizing away and back before
        // settling never rebuilds.
        if (current.Equals(applied))
        {
            Settle(current, nowMs);
            return false;
        }

        // Any discrete axis differs from its committed value: commit immediately, which also
        // drops whatever was staged.
        if (!current.Discrete.Equals(applied.Discrete))
        {
            Settle(current, nowMs);
            return true;
        }

        // Only the staged values differ (Width and/or UiScale).
        var elapsedMs = nowMs - _pendingSinceMs;

        // elapsedMs was read from the previous stamp before anything below overwrites it.
        if (!IsPending)
        {
            // First divergence of a run: stage it and stamp both the run start and the last change.
            _divergedSinceMs = nowMs;
            _pending = current;
            _pendingSinceMs = nowMs;
            IsPending = true;
            return false;
        }

        // The cap wins over the settle window.
        if (nowMs - _divergedSinceMs >= MaxWaitMs)
        {
            // The cap is checked before the still-moving test, so a value still changing at the
            // cap is committed as it stands. For example, a run that starts at 0 and changes every
            // 50 ms commits at 1000.
            Settle(current, nowMs);
            return true;
        }

        // Already staged: the value is still moving if this differs from what is staged.
        if (!current.Equals(_pending))
        {
            _pending = current;
            _pendingSinceMs = nowMs;
            return false;
        }

        // Staged, and this is the same value: wait until the settle window has run out.
        if (elapsedMs < SettleMs)
        {
            // For example, a value staged at 300 and seen again at 450 gives an elapsed time of
            // 150 and waits; seen again at 500 it reaches 200 and commits below.
            return false;
        }

        Settle(current, nowMs);
        return true;
    }

    /// <summary>
    /// Resets both stamps and IsPending, so the next divergence starts a fresh run and a fresh cap.
    /// </summary>
    private void Settle(LayoutFingerprint current, long nowMs)
    {
        _applied       = current;
        _pending       = current;
        _pendingSinceMs = nowMs;
        _divergedSinceMs = nowMs;
        IsPending      = false;
    }

    /// <summary>
    /// Null until the first call; after that, the fingerprint the cache was last built against.
    /// </summary>
    private LayoutFingerprint? _applied;

    private LayoutFingerprint _pending;
    /// <summary>
    /// The stamp of the last change to the staged value, which the settle window measures from.
    /// </summary>
    private long              _pendingSinceMs;

    // Stamp of when the first divergence of the current run was staged. Unlike _pendingSinceMs it
    // is not reset on every intermediate value, so it gives the cap a fixed reference.
    // Reset by Settle() so the next run gets a fresh one.
    private long              _divergedSinceMs;

    /// <summary>
    /// True from the first continuous divergence until a commit or a return to the committed value.
    /// </summary>
    internal bool IsPending { get; private set; }
}
