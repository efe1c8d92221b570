/*
 * Stateless rules for the chat tab list, which holds editable tabs alongside temporary tabs split
 * into a pinned and an unpinned pool. The predicates on IsTempTab and IsPinned feed every other
 * helper. Insertion, moves and deletion only touch editable tabs, while closing and config
 * stripping treat the two temp pools differently. The render order, counts, active-tab choice and
 * keybind cycling leave out tabs the caller reports as popped out. Activation and promotion
 * helpers mutate the given Tab's channel state in place; everything else only reads and returns
 * indices or decisions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxroTra.Code;
using IxroTra.GameFunctions.Types;

namespace IxroTra.Util;

/// <summary>
/// Pure helpers for tab lifecycle: pin/unpin promotion, edit/delete safety,
/// reorder direction, multi-tab keybind cycling.
/// </summary>
internal static class TabLifecycleHelpers
{
    /// <summary>
    /// Tab is in the temp pool and not pinned.
    /// </summary>
    public static bool IsInUnpinnedPool(Tab t) => t.IsTempTab && !t.IsPinned;

    /// <summary>
    /// Tab is in the pinned pool.
    /// Still an IsTempTab so the user can't manually rename/edit/delete it.
    /// </summary>
    public static bool IsInPinnedPool(Tab t) => t.IsTempTab && t.IsPinned;

    /// <summary>
    /// A tab the user can edit/move/delete. False for any temp tab — pinned
    /// or unpinned.
    /// </summary>
    public static bool IsEditable(Tab t) => !t.IsTempTab;

    /// <summary>
    /// Index where a newly created editable tab should be inserted — keeps
    /// "Add Tab" clicks from landing behind the auto-pool. Returns:
    /// <list type="bullet">
    /// <item>0 if no editable tab exists (so the first tab goes to the front)</item>
    /// <item>last-editable index + 1 if one does (so subsequent tabs go after it)</item>
    /// </list>
    /// </summary>
    public static int InsertIndexForNewTab(IReadOnlyList<Tab> tabs)
    {
        // Scanning from the end finds the last editable tab, so with [E, E, T, T] the new tab goes
        // at index 2, ahead of both temp tabs.
        for (int i = tabs.Count - 1; i >= 0; i--)
            if (IsEditable(tabs[i])) return i + 1;
        return 0;
    }

    /// <summary>
    /// Move the tab at <paramref name="index"/> by <paramref name="delta"/> (typically
    /// ±1), skipping over any temp tabs that would get swapped in. Returns
    /// the new index, or <paramref name="index"/> unchanged if the move
    /// isn't possible (no editable neighbour in that direction, source not editable).
    /// </summary>
    public static int MoveIndex(IReadOnlyList<Tab> tabs, int index, int delta)
    {
        if (index < 0 || index >= tabs.Count || delta == 0) return index;
        if (!IsEditable(tabs[index])) return index;

        // Only the sign of delta matters, so a move always goes to the nearest editable tab in
        // that direction: with [E, T, E], index 0 and delta +1 or +5 both return 2.
        int step = Math.Sign(delta);
        int target = index + step;
        while (target >= 0 && target < tabs.Count)
        {
            if (IsEditable(tabs[target])) return target;
            target += step;
        }
        // Reaching either end without finding an editable tab leaves the index as is, so moving
        // the first editable tab left does nothing.
        return index;
    }

    /// <summary>
    /// Whether the tab at <paramref name="index"/> can be deleted right now.
    /// Temp tabs aren't user-deletable; the final editable tab is protected
    /// so the user can't leave the chat UI in a tabless state.
    /// </summary>
    public static bool CanDelete(IReadOnlyList<Tab> tabs, int index)
    {
        if (index < 0 || index >= tabs.Count || !IsEditable(tabs[index])) return false;
        // The count includes the tab at index itself, so deletion is allowed only when at least
        // one other editable tab would remain.
        int editableCount = 0;
        foreach (var t in tabs) if (IsEditable(t)) editableCount++;
        return editableCount > 1;
    }

    internal enum TabCloseability
    {
        /// <summary>Tab may be closed.</summary>
        Allowed,
        /// <summary>Pinned temp tab — must unpin first.</summary>
        BlockedByPin,
        /// <summary>Editable tab and it's the last editable one — keep at least one alive.</summary>
        BlockedLastTab,
    }

    /// <summary>
    /// Decide what the user is allowed to do when they ask to close a tab.
    /// Unpinned temp tabs and editable tabs (while more than one editable tab
    /// exists) are allowed; the other cases let the caller explain why not.
    /// </summary>
    internal static TabCloseability GetCloseability(Tab tab, IReadOnlyList<Tab> tabs)
    {
        // Unlike CanDelete, this takes the tab itself and does not check that it is in the list; a
        // pinned temp tab is blocked whatever the count.
        if (tab.IsTempTab)
            return tab.IsPinned ? TabCloseability.BlockedByPin : TabCloseability.Allowed;

        int editableCount = 0;
        foreach (var t in tabs) if (IsEditable(t)) editableCount++;
        return editableCount > 1 ? TabCloseability.Allowed : TabCloseability.BlockedLastTab;
    }

    /// <summary>
    /// Whether this tab should be stripped when loading or saving the config.
    /// Only unpinned temp tabs are stripped; pinned tabs are kept.
    /// </summary>
    public static bool ShouldStripOnLoad(Tab t) => IsInUnpinnedPool(t);

    /// <summary>
    /// Saving and loading use the same rule, so an unpinned temp tab is dropped by both, while
    /// pinned temp tabs are kept by both.
    /// </summary>
    public static bool ShouldStripOnSave(Tab t) => IsInUnpinnedPool(t);

    /// <summary>
    /// Reset PopOut on every tab.
    /// </summary>
    internal static void ResetPopOutOnLoad(IEnumerable<Tab> tabs)
    {
        // Every tab starts inline after load, whatever PopOut was saved as.
        foreach (var t in tabs)
            t.PopOut = false;
    }

    /// <summary>
    /// Per-tab prep that runs when a tab becomes the active one. If the tab
    /// changed, its current channel is Tell and it has no tell target, the
    /// channel state is cleared; then a channel is picked from the tab's filters.
    /// </summary>
    internal static void OnTabActivated(Tab tab, Tab? previous)
    {
        // Clearing runs only on an actual switch to a tab left on Tell with no set tell target.
        // Reactivating the same tab, or switching to a tab bound to a tell, keeps its channel
        // state.
        if (!ReferenceEquals(tab, previous) && tab.CurrentChannel.Channel == InputChannel.Tell)
        {
            if (tab.TellTarget?.IsSet() != true)
            {
                tab.CurrentChannel.SetChannel(InputChannel.Invalid);
                tab.CurrentChannel.TellTarget = null;
                tab.CurrentChannel.ResetTempChannel();
                tab.CurrentChannel.Name = [];
            }
        }

        // This runs on every activation, so even an unchanged tab gets a channel if it had none.
        EnsureCurrentChannel(tab);
    }

    /// <summary>
    /// Fallback: walk the tab's SelectedChannels and pick the first ChatType
    /// that maps to a real input channel, when CurrentChannel is Invalid.
    /// </summary>
    internal static void EnsureCurrentChannel(Tab tab)
    {
        if (tab.CurrentChannel.Channel != InputChannel.Invalid) return;
        // The first key in SelectedChannels' enumeration order that maps to an input channel wins;
        // if none maps, the channel stays Invalid.
        foreach (var chatType in tab.SelectedChannels.Keys)
        {
            var mapped = chatType.ToInputChannel();
            if (mapped is { } ch)
            {
                tab.CurrentChannel.SetChannel(ch);
                return;
            }
        }
    }

    /// <summary>
    /// Promote a temp tab into a permanent editable tab: clear the IsTempTab flag
    /// (and IsPinned) and drop the tell target binding and channel.
    /// Caller is responsible for saving the config.
    /// </summary>
    internal static void StripTellBindingOnPromote(Tab tab)
    {
        // Clearing the temp flags makes IsEditable true, so the tab joins the editable group in
        // BuildRenderOrder and falls under the move and delete rules.
        tab.IsTempTab = false;
        tab.IsPinned = false;
        tab.TellTarget = TellTarget.Empty();
        tab.Channel = null;
        tab.CurrentChannel.SetChannel(InputChannel.Invalid);
        tab.CurrentChannel.TellTarget = null;
        tab.CurrentChannel.ResetTempChannel();
    }

    /// <summary>
    /// Cycle current tab index by <paramref name="delta"/> with proper wrap (handles
    /// negatives in C# % correctly). Returns 0 for an empty list.
    /// </summary>
    internal static int WrapTabIndex(int current, int delta, int count)
    {
        if (count <= 0) return 0;
        // C# % keeps the dividend's sign, so the count is added before a second modulo. For
        // current 0, delta -1 and count 3, -1 % 3 gives -1, and then 2 % 3 gives 2.
        return ((current + delta) % count + count) % count;
    }

    /// <summary>
    /// Counts unpinned/pinned temp tabs that aren't currently popped-out.
    /// Popped-out tabs live in their own window, so they don't count
    /// toward the inline chat UI's pools.
    /// </summary>
    internal static int CountUnpinnedPool(IReadOnlyList<Tab> tabs, Func<Tab, bool> isPoppedOut)
    {
        int count = 0;
        for (int i = 0; i < tabs.Count; i++)
            if (IsInUnpinnedPool(tabs[i]) && !isPoppedOut(tabs[i])) count++;
        return count;
    }

    internal static int CountPinnedPool(IReadOnlyList<Tab> tabs, Func<Tab, bool> isPoppedOut)
    {
        int count = 0;
        for (int i = 0; i < tabs.Count; i++)
            if (IsInPinnedPool(tabs[i]) && !isPoppedOut(tabs[i])) count++;
        return count;
    }

    /// <summary>
    /// Builds the tab-strip render order: non-temp tabs first, then pinned-temp,
    /// then unpinned-temp at the rightmost spots. Popped-out tabs are excluded so the
    /// strip doesn't show them inline while their pop-out window is open.
    /// </summary>
    internal static List<int> BuildRenderOrder(IReadOnlyList<Tab> tabs, Func<Tab, bool> isPoppedOut)
    {
        // The lists hold indices into tabs rather than tabs, and each group keeps the list's
        // original order, so callers can map positions back to the same list.
        var nonTemp = new List<int>(tabs.Count);
        var pinned = new List<int>();
        var unpinned = new List<int>();

        for (int i = 0; i < tabs.Count; i++)
        {
            if (isPoppedOut(tabs[i])) continue;
            if (IsInPinnedPool(tabs[i])) pinned.Add(i);
            else if (IsInUnpinnedPool(tabs[i])) unpinned.Add(i);
            else nonTemp.Add(i);
        }

        nonTemp.AddRange(pinned);
        nonTemp.AddRange(unpinned);
        return nonTemp;
    }

    /// <summary>
    /// Pick a sensible active tab when the current tab is popped-out or null.
    /// Falls back to the first non-popped tab, or null if there is none.
    /// </summary>
    internal static Tab? PickMainActiveTab(Tab? current, IReadOnlyList<Tab> tabs, Func<Tab, bool> isPoppedOut)
    {
        // A current tab that is still inline wins even if earlier tabs are also inline; otherwise
        // the first inline tab in list order is chosen.
        if (current != null && !isPoppedOut(current)) return current;
        foreach (var t in tabs)
            if (!isPoppedOut(t)) return t;
        return null;
    }

    internal enum TellReveal { None, MainWindow, Popout }

    /// <summary>
    /// Decides what auto-reveal action a tell should trigger given the
    /// current mode, the input-busy state, and whether the tell's tab is
    /// already in the popped-out state.
    /// </summary>
    internal static TellReveal PlanTellReveal(
        TellAutoOpenMode mode, bool switchAlways, bool alreadyPopped, bool inputBusy)
    {
        // A busy input suppresses every reveal before the mode is looked at, and Popout mode
        // ignores switchAlways.
        if (inputBusy) return TellReveal.None;
        return mode switch
        {
            TellAutoOpenMode.Off      => TellReveal.None,
            TellAutoOpenMode.Popout   => alreadyPopped ? TellReveal.None : TellReveal.Popout,
            // Other modes switch the main window only when switchAlways is set and the tab isn't popped out.
            _                         => (switchAlways && !alreadyPopped) ? TellReveal.MainWindow : TellReveal.None,
        };
    }

    /// <summary>
    /// Next non-popped-out tab in <paramref name="delta"/> direction (typically
    /// ±1), wrapping around. Returns <paramref name="current"/> unchanged if
    /// it's the only non-popped-out tab.
    /// </summary>
    internal static int NextMainTabIndex(
        int current, int delta, IList<Tab> tabs, Func<Tab, bool> isPoppedOut)
    {
        if (tabs.Count == 0) return current;
        // A delta of zero steps forward like +1, and larger deltas still move one inline tab at a
        // time. With [A, B popped, C] and current 0, delta +1 skips B and returns 2, and delta -1
        // wraps to 2 as well.
        int step = delta >= 0 ? 1 : -1;
        int idx = current;
        for (int i = 0; i < tabs.Count; i++)
        {
            idx = ((idx + step) % tabs.Count + tabs.Count) % tabs.Count;
            // The loop runs at most Count steps and stops when the walk returns to current, so a
            // list whose other tabs are all popped out returns current.
            if (idx == current) break; // wrapped back; nothing else
            if (!isPoppedOut(tabs[idx])) return idx;
        }
        return current;
    }
}
