/*
 * The right-click menu of a main-window tab, shared by the sidebar and the top tab strip: pop out,
 * close as GetCloseability allows (or why not), and pin or unpin for a tell tab.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Resources;
using IxroTra.Ui.Windows;
using IxroTra.Util;

namespace IxroTra.Ui.Components;

internal static class TabContextMenu
{
    /// <summary>
    /// Draws the menu of the last item, an inline tab's. Closing removes the tab and saves the config;
    /// pinning and unpinning save it too. <paramref name="tabs"/> is every tab.
    /// </summary>
    internal static void Draw(string id, Tab tab, IReadOnlyList<Tab> tabs, ChannelPopoutPool pool)
    {
        using var popup = ImRaii.ContextPopupItem(id);
        if (!popup.Success) return;

        if (ImGui.Selectable(Language.ChatLog_Tabs_PopOut))
            pool.TryOpen(tab);

        var closeability = TabLifecycleHelpers.GetCloseability(tab, tabs);
        using (ImRaii.Disabled(closeability != TabLifecycleHelpers.TabCloseability.Allowed))
        {
            if (ImGui.Selectable(TelrotroStrings.Tabs_Close_MenuItem))
                Close(tab);
        }

        if (closeability == TabLifecycleHelpers.TabCloseability.BlockedByPin)
            ImGui.TextDisabled(TelrotroStrings.Tabs_Close_UnpinFirst);
        else if (closeability == TabLifecycleHelpers.TabCloseability.BlockedLastTab)
            ImGui.TextDisabled(TelrotroStrings.Tabs_Close_LastTab);

        if (!tab.IsTempTab) return;
        if (ImGui.Selectable(tab.IsPinned ? TelrotroStrings.PinTab_MenuUnpin : TelrotroStrings.PinTab_MenuPin))
        {
            tab.IsPinned = !tab.IsPinned;
            Plugin.Instance.SaveConfig();
        }

        if (ImGui.IsItemHovered())
            ImGui.SetTooltip(tab.IsPinned ? TelrotroStrings.PinTab_PinnedTooltip : TelrotroStrings.PinTab_PinTooltip);
    }

    private static void Close(Tab tab)
    {
        lock (Plugin.Instance.TabsListLock)
            Plugin.Config.Tabs.Remove(tab);
        Plugin.Instance.MainWindow.ResetActiveTabIfRemoved(tab);
        Plugin.Instance.SaveConfig();
    }
}
