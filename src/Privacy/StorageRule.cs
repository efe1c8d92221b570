/*
 * The rules of the privacy filter's storage: which stored channels a cleanup keeps, when the
 * cleanup can be offered at all, and which old configurations the v24 migration switches off.
 */
namespace IxroTra.Privacy;

internal static class StorageRule
{
    /// <summary>Whether the cleanup can run against the current filter settings.</summary>
    internal enum CleanupAvailability
    {
        Available,
        FilterDisabled,
        NothingListed,
    }

    /// <summary>
    /// The cleanup deletes what the filter would not store, so it needs the filter on and at
    /// least one listed channel; with none listed it would delete every row.
    /// </summary>
    internal static CleanupAvailability CleanupState(bool filterEnabled, int listedCount)
    {
        if (!filterEnabled)
            return CleanupAvailability.FilterDisabled;
        return listedCount == 0 ? CleanupAvailability.NothingListed : CleanupAvailability.Available;
    }

    /// <summary>
    /// A listed channel is stored; a channel the plug-in does not know is stored only while
    /// unknown channels are persisted.
    /// </summary>
    internal static bool Allows(bool isListed, bool isKnownType, bool persistUnknown)
        => isListed || (!isKnownType && persistUnknown);

    /// <summary>
    /// A filter that is on with no channel listed and unknown channels dropped stores nothing;
    /// the v24 migration turns such a filter off.
    /// </summary>
    internal static bool ShouldDisableFilterOnV24(bool filterEnabled, bool persistUnknown, int listedCount)
        => filterEnabled && !persistUnknown && listedCount == 0;
}
