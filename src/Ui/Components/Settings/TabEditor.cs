/*
 * Draws an ImGui settings pane that lists every editable chat tab as a collapsible node, with
 * controls to add, delete, reorder, duplicate, rename, restyle and choose channels for each tab.
 * Each frame, Draw copies the tab list under the lock, draws the toolbar and one node per tab,
 * then saves if edits have gone quiet. Name, icon and display edits change the tab directly and
 * only mark the config dirty. Channel edits go into working copies held for one tab at a time and
 * are written back later. Inserts, deletes and channel write-backs that change something save at
 * once and queue a full refilter.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.Utility.Raii;
using Dalamud.Interface.Utility;
using IxroTra.Code;
using IxroTra.Resources;
using IxroTra.Util;

namespace IxroTra.Ui.Components.Settings;

internal sealed class TabEditor
{
    private readonly Plugin _plugin;

    // Channel edits for the tab whose channel section is open go into working copies, which
    // are written back to the tab once that section closes or another tab starts editing.
    private Guid _editing = Guid.Empty;
    /// <summary>
    /// Working copy of the channel map being edited. It is null whenever no tab is being edited.
    /// </summary>
    private Dictionary<ChatType, (ChatSource Source, ChatSource Target)>? _workingChannels;
    private HashSet<Guid>? _workingExtraChat;
    private bool _workingExtraChatAll;

    // Throttled config save: idle for 600ms after the last numeric edit before writing to disk.
    private bool _dirty;
    /// <summary>
    /// Tick count of the most recent edit. Each new edit pushes the save deadline back, so steady
    /// typing delays the save until 600ms after the last keystroke.
    /// </summary>
    private long _dirtyAt;
    private const long SaveIdleMs = 600;

    public TabEditor(Plugin plugin) => _plugin = plugin;

    public void Draw()
    {
        // Each frame iterates a copy of the list. Inserts, deletes and moves during the frame
        // change Plugin.Config.Tabs, not the list being drawn.
        List<Tab> tabs;
        lock (Plugin.Instance.TabsListLock)
            tabs = Plugin.Config.Tabs.ToList();

        DrawToolbar(tabs);
        ImGui.Spacing();

        for (var i = 0; i < tabs.Count; i++)
            DrawTabNode(tabs, i);

        // Runs after drawing, so any edit made this frame has already restarted the idle timer.
        FlushIfIdle();
    }

    /// <summary>
    /// Names are lambdas so the localized string is read each time the menu is drawn.
    /// </summary>
    private static readonly (Func<string> Name, Func<Tab> Preset)[] Presets =
    [
        (() => TelrotroStrings.Tabs_Presets_Party, () => TabsUtil.TelrotroParty),
        (() => TelrotroStrings.Tabs_Presets_FreeCompany, () => TabsUtil.TelrotroFreeCompany),
        (() => TelrotroStrings.Tabs_Presets_Linkshell, () => TabsUtil.TelrotroLinkshell),
        (() => TelrotroStrings.Tabs_Presets_System, () => TabsUtil.TelrotroSystem),
        (() => TelrotroStrings.Tabs_Presets_Beginner, () => TabsUtil.TelrotroBeginner),
    ];

    // FontAwesome glyph names for the per-tab icon dropdown. Selector labels are the names as-is.
    private static readonly string[] IconNames =
    [
        "comment", "comments", "cog", "users", "user-friends", "link", "envelope", "clock",
        "hashtag", "star", "heart", "bell", "bookmark", "flag", "fire",
    ];

    private void DrawToolbar(List<Tab> tabs)
    {
        if (ImGuiUtil.IconButton(FontAwesomeIcon.Plus, null, Language.Options_Tabs_Add))
            ImGui.OpenPopup("##hc-add-tab", ImGuiPopupFlags.None);

        // The popup is only drawn while open; otherwise Success is false and the toolbar ends
        // here.
        using var popup = ImRaii.Popup("##hc-add-tab");
        if (!popup.Success) return;

        if (ImGui.Selectable(Language.Options_Tabs_NewTab))
            Insert(new Tab());

        ImGui.Separator();

        foreach (var (name, preset) in Presets)
            if (ImGui.Selectable(string.Format(Language.Options_Tabs_Preset, name())))
                Insert(preset());
    }

    private void Insert(Tab tab)
    {
        lock (Plugin.Instance.TabsListLock)
            Plugin.Config.Tabs.Insert(Util.TabLifecycleHelpers.InsertIndexForNewTab(Plugin.Config.Tabs), tab);
        _plugin.SaveConfig();
        RequestRefilter();
    }

    private void DrawTabNode(List<Tab> tabs, int index)
    {
        var tab = tabs[index];

        // Tabs that fail this check get no node and no controls.
        if (!TabLifecycleHelpers.IsEditable(tab))
            return;

        // The tab's GUID scopes the fixed ### IDs below, so each tab keeps its own open/closed
        // state. Because the node ID ignores the visible name, renaming a tab does not collapse
        // it.
        using var idScope = ImRaii.PushId(tab.Identifier.ToString());

        using var node = ImRaii.TreeNode($"{tab.Name}###hc-tab-node");
        if (!node.Success)
        {
            // A collapsed node never reaches DrawChannels, so pending channel edits for this tab
            // are committed here.
            if (_editing == tab.Identifier) CommitChannels(tab);
            return;
        }

        DrawRowButtons(tabs, index, tab);
        ImGui.Spacing();

        var name = tab.Name;
        ImGui.SetNextItemWidth(240f * ImGuiHelpers.GlobalScale);
        if (ImGui.InputText(Language.Options_Tabs_Name, ref name, 512))
        {
            tab.Name = name;
            // A manually renamed tab no longer takes its name from its partner.
            tab.NameCameFromPartner = false;
            MarkDirty();
        }

        DrawIconPicker(tab);
        DrawDisplay(tab);
        DrawChannels(tab);
    }

    private void DrawRowButtons(List<Tab> tabs, int index, Tab tab)
    {
        // The delete click is checked against canDelete as well as disabled in the UI.
        var canDelete = TabLifecycleHelpers.CanDelete(tabs, index);
        using (ImRaii.Disabled(!canDelete))
            if (ImGuiUtil.IconButton(FontAwesomeIcon.TrashAlt, null, Language.Options_Tabs_Delete) && canDelete)
            {
                Delete(tab, tabs, index);
                // Returning skips the move and duplicate buttons for the deleted row this frame.
                return;
            }

        ImGui.SameLine();
        if (ImGuiUtil.IconButton(FontAwesomeIcon.ArrowUp, null, Language.Options_Tabs_MoveUp))
            Move(index, -1);

        ImGui.SameLine();
        if (ImGuiUtil.IconButton(FontAwesomeIcon.ArrowDown, null, Language.Options_Tabs_MoveDown))
            Move(index, 1);

        ImGui.SameLine();
        if (ImGuiUtil.IconButton(FontAwesomeIcon.Copy, null, TelrotroStrings.Settings_Tabs_Duplicate))
        {
            var duplicate = tab.Clone();
            // A fresh Identifier keeps the copy separate from the original. Otherwise it would
            // share its ImGui ID scope and be removed with it by Delete's RemoveAll.
            duplicate.Identifier = Guid.NewGuid();
            Insert(duplicate);
        }
    }

    private void Delete(Tab tab, List<Tab> tabs, int index)
    {
        // Any popout window for the tab is closed before the tab leaves the list.
        _plugin.ChannelPopoutPool.TryClose(tab.Identifier);

        lock (Plugin.Instance.TabsListLock)
            Plugin.Config.Tabs.RemoveAll(t => t.Identifier == tab.Identifier);

        // Working copies for a deleted tab are dropped rather than committed.
        if (_editing == tab.Identifier) ClearWorking();
        _plugin.SaveConfig();
        RequestRefilter();
    }

    private void Move(int index, int delta)
    {
        lock (Plugin.Instance.TabsListLock)
        {
            var tabs = Plugin.Config.Tabs;
            // If MoveIndex returns the same index, nothing changes and nothing is saved. If it
            // gives index 1 for index 2 with delta -1, the tab is removed at 2 and reinserted at
            // 1.
            var target = TabLifecycleHelpers.MoveIndex(tabs, index, delta);
            if (target == index) return;

            var moved = tabs[index];
            tabs.RemoveAt(index);
            tabs.Insert(target, moved);
        }
        _plugin.SaveConfig();
    }

    private void DrawIconPicker(Tab tab)
    {
        // A null Icon means the default, which is shown under the default option's label.
        var current = tab.Icon ?? TelrotroStrings.Tabs_Icon_DefaultOption;
        using (var combo = ImGuiUtil.BeginComboVertical(TelrotroStrings.Tabs_Icon_Label, current))
        {
            if (combo.Success)
            {
                if (ImGui.Selectable(TelrotroStrings.Tabs_Icon_DefaultOption, tab.Icon == null))
                {
                    tab.Icon = null;
                    MarkDirty();
                }

                foreach (var icon in IconNames)
                    if (ImGui.Selectable(icon, tab.Icon == icon))
                    {
                        tab.Icon = icon;
                        MarkDirty();
                    }
            }
        }
        ImGuiUtil.HelpMarker(TelrotroStrings.Tabs_Icon_HelpMarker);
    }

    private void DrawDisplay(Tab tab)
    {
        using var display = ImRaii.TreeNode($"{TelrotroStrings.Settings_Section_Tab_Display}###hc-tab-display");
        if (!display.Success) return;
        // Child nodes get one manual indent of the style's indent spacing.
        using var indent = ImRaii.PushIndent(ImGui.GetStyle().IndentSpacing, scaled: false);

        // The checkbox writes straight into the tab's field by ref.
        if (ImGui.Checkbox(Language.Options_Tabs_ShowTimestamps, ref tab.DisplayTimestamp))
            MarkDirty();

        using (var combo = ImGuiUtil.BeginComboVertical(Language.Options_Tabs_UnreadMode,
                   UnreadModeExt.Name(tab.UnreadMode)))
        {
            if (combo.Success)
                foreach (var mode in EnumValues<UnreadMode>.All)
                {
                    if (ImGui.Selectable(UnreadModeExt.Name(mode), tab.UnreadMode == mode))
                    {
                        tab.UnreadMode = mode;
                        MarkDirty();
                    }

                    // The tooltip belongs to the selectable just drawn and shows only for modes
                    // that have one.
                    var tooltip = UnreadModeExt.Tooltip(mode);
                    if (tooltip != null && ImGui.IsItemHovered())
                        ImGuiUtil.Tooltip(tooltip);
                }
        }

        if (ImGui.Checkbox(Language.Options_Tabs_SenderMessages, ref tab.AllSenderMessages))
            MarkDirty();
    }

    private void DrawChannels(Tab tab)
    {
        using var channels = ImRaii.TreeNode($"{TelrotroStrings.Settings_Section_Tab_Channels}###hc-tab-channels");
        if (!channels.Success)
        {
            if (_editing == tab.Identifier) CommitChannels(tab);
            return;
        }

        // This is the first frame this tab's channel section is open. Another tab's pending edits
        // are committed before this tab's values are copied.
        if (_editing != tab.Identifier)
        {
            CommitPending();
            SeedWorking(tab);
        }

        using var indent = ImRaii.PushIndent(ImGui.GetStyle().IndentSpacing, scaled: false);

        // The selectors edit the working copies rather than the tab itself; the changes are
        // written back in CommitChannels.
        ImGuiUtil.ChannelSelector(Language.Options_Tabs_Channels, _workingChannels!);
        ImGuiUtil.ExtraChatSelector(Language.Options_Tabs_ExtraChatChannels, ref _workingExtraChatAll,
            _workingExtraChat!);
    }

    private void SeedWorking(Tab tab)
    {
        _editing = tab.Identifier;
        // Fresh copies let the selectors change freely without touching the tab until commit.
        _workingChannels = new Dictionary<ChatType, (ChatSource Source, ChatSource Target)>(tab.SelectedChannels);
        _workingExtraChat = new HashSet<Guid>(tab.ExtraChatChannels);
        _workingExtraChatAll = tab.ExtraChatAll;
    }

    // Commits the working copies of the tab currently being edited before another tab takes
    // them over; if that tab no longer exists, the copies are discarded.
    private void CommitPending()
    {
        // Guid.Empty means no tab holds the working copies.
        if (_editing == Guid.Empty) return;

        Tab? pending;
        lock (Plugin.Instance.TabsListLock)
            pending = Plugin.Config.Tabs.FirstOrDefault(t => t.Identifier == _editing);

        if (pending != null) CommitChannels(pending);
        else ClearWorking();
    }

    private void CommitChannels(Tab tab)
    {
        // With no working copies there is nothing to write, so only the state is reset.
        if (_workingChannels == null || _workingExtraChat == null)
        {
            ClearWorking();
            return;
        }

        // Only write back, save and refilter when the working copies differ from the tab.
        if (_workingExtraChatAll != tab.ExtraChatAll
            || !_workingExtraChat.SetEquals(tab.ExtraChatChannels)
            || _workingChannels.Count != tab.SelectedChannels.Count
            || _workingChannels.Any(p => !tab.SelectedChannels.TryGetValue(p.Key, out var cur)
                || cur != p.Value))
        {
            // Equal counts plus a matching value for every key mean the maps are equal. For
            // example, tab {Say, Party} and working {Say, Shout} both have 2 entries, but Shout is
            // missing from the tab, so the filter is replaced.
            tab.ReplaceChannelFilter(_workingChannels, _workingExtraChatAll, _workingExtraChat);
            _plugin.SaveConfig();
            RequestRefilter();
        }

        // Copies are cleared even when unchanged, so the next time the section opens it reseeds
        // from the tab.
        ClearWorking();
    }

    private void ClearWorking()
    {
        _editing = Guid.Empty;
        _workingChannels = null;
        _workingExtraChat = null;
        _workingExtraChatAll = false;
    }

    private void MarkDirty()
    {
        _dirty = true;
        // TickCount64 counts milliseconds in 64 bits, so it does not wrap like TickCount.
        _dirtyAt = Environment.TickCount64;
    }

    /// <summary>Writes back the channel edits in progress and saves an edit still waiting for its
    /// save; called when the editor's pane is left or the settings window closes.</summary>
    public void CommitEdits()
    {
        CommitPending();
        // Unlike FlushIfIdle, a dirty config is saved here without waiting for the idle period.
        if (!_dirty) return;
        _dirty = false;
        _plugin.SaveConfig();
    }

    private void FlushIfIdle()
    {
        // With _dirtyAt at 10000, a frame at 10500 waits because 10600 > 10500. The first frame at
        // or after 10600 saves.
        if (!_dirty || _dirtyAt + SaveIdleMs > Environment.TickCount64) return;
        _dirty = false;
        _plugin.SaveConfig();
    }

    // Clears all tabs and refilters them on the next framework tick.
    private void RequestRefilter()
    {
        // The work is deferred to the next framework tick. Every tab is emptied before filtering
        // starts, so messages are refiltered from scratch.
        Plugin.Framework.RunOnTick(() =>
        {
            _plugin.MessageManager.ClearAllTabs();
            _plugin.MessageManager.FilterAllTabsAsync();
        });
    }
}
